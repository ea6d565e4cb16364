/*
 * Deletion contract: a CanDelete property plus an AllowDelete check and a Delete action.
 */
namespace RubiconConfigurator.UI.Models.Interfaces
{
    internal interface IDeletable
    {
        bool CanDelete { get; }
        void Delete();
        bool AllowDelete();
    }
}

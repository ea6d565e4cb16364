/*
 * Exposes one read-only flag, AllowMultiSelect, for objects that support multiple selection.
 */
namespace RubiconConfigurator.UI.Models.Interfaces
{
    internal interface IMultiSelect
    {
        bool AllowMultiSelect { get; }
    }
}

/*
 * Declares SaveChanges, returning a string, for objects that save their changes.
 */
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Helpers;
using SolsaRio;

namespace RubiconConfigurator.UI.Models.Interfaces
{
    internal interface ISaveConfiguration
    {
        string SaveChanges();
    }
}

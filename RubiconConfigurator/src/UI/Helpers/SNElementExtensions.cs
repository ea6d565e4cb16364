using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolsaRio.Configurations.AddressWires;

namespace RubiconConfigurator.UI.Helpers
{
    /// <summary>
    /// Address-device list helpers for the wire view models and validators.
    /// </summary>
    static class SNElementExtensions
    {
        /// <summary>
        /// The devices that share their address with another device on the loop (the library's rule).
        /// </summary>
        public static IEnumerable<SNElement> GetDublicates(this ObservableCollection<SNElement> elements)
            => SolsaRio.Utils.Utils.GetDublicates(elements);
    }
}

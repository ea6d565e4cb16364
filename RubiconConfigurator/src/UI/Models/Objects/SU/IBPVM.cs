/*
 * Wraps an IBP configuration for a PPK id and calls UpdateNameInDictionary during construction. It
 * does not override GetHelp, so the base behaviour applies.
 */
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс ИБП
    /// </summary>
    internal class IBPVM : NetDeviceVM
    {
        public IBPVM(IBP cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }
    }
}

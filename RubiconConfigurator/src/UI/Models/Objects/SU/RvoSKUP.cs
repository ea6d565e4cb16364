/*
 * Wraps a SKUP configuration for a PPK id. Construction calls UpdateNameInDictionary, and GetHelp
 * opens the SKUP help target through Process.Start.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Описывает интерфейс блока СКУП
    /// </summary>
    internal sealed class RvoSKUP : NetDeviceVM
    {
        public RvoSKUP(SKUP cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpSKUP);
        }
    }
}

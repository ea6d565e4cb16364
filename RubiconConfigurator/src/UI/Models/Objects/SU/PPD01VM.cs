/*
 * Wraps a PPD configuration, calls UpdateNameInDictionary during construction, and opens the PPD
 * help target from GetHelp.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс модуля ППД-01
    /// </summary>
    internal class PPD01VM : NetDeviceVM
    {
        public PPD01VM(PPD cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpPPD);
        }
    }
}

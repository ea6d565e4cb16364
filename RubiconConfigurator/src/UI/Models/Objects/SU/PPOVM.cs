/*
 * Wraps a PPO configuration for a PPK id. Construction calls UpdateNameInDictionary, and GetHelp
 * opens the PPO help target through Process.Start.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс ППО
    /// </summary>
    internal sealed class PPOVM : NetDeviceVM
    {
        public PPOVM(PPO cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpPPO);
        }
    }
}

/*
 * Wraps a KD2 configuration for a PPK id. Construction runs InitVersion and then
 * UpdateNameInDictionary. GetHelp opens the KD2 help target.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс КД2
    /// </summary>
    internal class NetKD2VM : NetDeviceVM
    {
        public NetKD2VM(KD2 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpKD2);
        }

        private void init()
        {
            InitVersion();
            UpdateNameInDictionary();
        }
    }
}

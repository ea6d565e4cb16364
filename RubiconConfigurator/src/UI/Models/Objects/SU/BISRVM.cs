/*
 * Wraps a BISR configuration for a PPK id. The constructor runs InitVersion first and then
 * UpdateNameInDictionary. GetHelp opens the BISR help target through Process.Start.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Описывает интерфейс БИС-Р
    /// </summary>
    internal class BISRVM : NetDeviceVM
    {
        public BISRVM(BISR cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
            UpdateNameInDictionary();
        }

        private void init()
        {
            InitVersion();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpBISR);
        }
    }
}

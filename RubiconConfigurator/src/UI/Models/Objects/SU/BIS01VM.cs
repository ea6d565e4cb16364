/*
 * Wraps a BIS01 configuration for a given PPK id in a NetDeviceVM. The constructor calls
 * UpdateNameInDictionary once the base constructor has run, and GetHelp passes the BIS01 help
 * target to Process.Start.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Configurations.Devices.NetDevices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс БИС-01
    /// </summary>
    internal class BIS01VM : NetDeviceVM
    {
        public BIS01VM(BIS01 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            UpdateNameInDictionary();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpBIS01);
        }
    }
}

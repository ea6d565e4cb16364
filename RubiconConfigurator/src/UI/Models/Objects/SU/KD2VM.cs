/*
 * View model for a KD2 net device on an RS485 line. It is built from its config and the parent's
 * PPKId, sets up its version and name entry, and opens the help target from a resource string.
 */
using RubiconConfigurator.UI.Helpers;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    internal class KD2VM : NetDeviceVM
    {
        public KD2VM(KD2 cfg, RS485VM parent) : base(cfg, parent.PPKId)
        {
            init();
        }

        void init()
        {
            InitVersion();
            UpdateNameInDictionary();

        }
        public override void GetHelp()
        {
            System.Diagnostics.Process.Start(ResourceLibrary.Properties.Notifications.HelpKD2);
        }
        

    }

}

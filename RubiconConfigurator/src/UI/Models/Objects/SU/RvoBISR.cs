/*
 * Wraps a BISR configuration as a node under an RvoRS485 parent. Init keeps the given BISR, or
 * creates a new one when the argument is null or another type, and then calls InitVersion. The
 * constructor registers the node name only after that.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;

    internal class RvoBISR : RvoSU
    {
        private SolsaRio.Devices.BISR _cfg;
        public override NetDevice CFG => _cfg;

        public RvoBISR(BISR cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg)
        {
            _cfg = cfg as SolsaRio.Devices.BISR ?? new SolsaRio.Devices.BISR();
            InitVersion();
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpBISR);
    }
}

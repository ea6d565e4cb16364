/*
 * Wraps an SKSHS04 configuration under an RvoRS485 parent. The constructor runs Init, which keeps
 * the given config or a default one, then InitVersion and name registration. GetHelp opens the
 * Device_SKSHS04 entry.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using SolsaRio.Configurations;
    using SolsaRio.Devices;
    using Shared.Properties;

    internal sealed class RvoSKSHS04 : RvoSU
    {
        private SolsaRio.Devices.SKSHS04 _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoSKSHS04(SolsaRio.Devices.SKSHS04 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            InitVersion();
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.SKSHS04 ?? new SolsaRio.Devices.SKSHS04();
        }

        protected override void GetHelp() => System.Diagnostics.Process.Start(Notifications.Device_SKSHS04);
    }
}

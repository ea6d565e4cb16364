/*
 * Wraps an SKSHS02 configuration under an RvoRS485 parent. The constructor runs Init, which keeps
 * the given config or a default one, then InitVersion and name registration. GetHelp opens the
 * Device_SKSHS02 entry.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using SolsaRio.Configurations;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;

    internal sealed class RvoSKSHS02 : RvoSU
    {
        private SolsaRio.Devices.SKSHS02 _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoSKSHS02(SolsaRio.Devices.SKSHS02 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            InitVersion();
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.SKSHS02 ?? new SolsaRio.Devices.SKSHS02();
        }

        protected override void GetHelp() => Process.Start(Notifications.Device_SKSHS02);
    }
}

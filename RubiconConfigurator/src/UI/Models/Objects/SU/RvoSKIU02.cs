/*
 * Wraps an SKIU02 configuration under an RvoRS485 parent. Init, which the constructor calls, keeps
 * the given config or a default one and then runs InitVersion. Apply passes the relay settings
 * back through SaveRelays, and GetHelp opens the SKIU02 help entry.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using Shared.Properties;
    using System.Diagnostics;

    internal class RvoSKIU02 : RvoSU
    {
        private SolsaRio.Devices.SKIU02 _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoSKIU02(SolsaRio.Devices.SKIU02 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.SKIU02 ?? new SolsaRio.Devices.SKIU02();
            InitVersion();
        }

        internal override void Apply() => _cfg.SaveRelays();

        protected override void GetHelp() => Process.Start(Notifications.HelpSKIU02);
    }
}

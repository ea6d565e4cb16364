/*
 * Wraps an SKIU01 configuration under an RvoRS485 parent. Init keeps the given config or a default
 * one and then calls InitVersion. Apply hands the relay settings back through SaveRelays on the
 * config.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using SolsaRio.Configurations;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;

    internal sealed class RvoSKIU01 : RvoSU
    {
        private SKIU01 _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoSKIU01(SKIU01 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.SKIU01 ?? new SolsaRio.Devices.SKIU01();
            InitVersion();
        }

        internal override void Apply() => _cfg.SaveRelays();

        protected override void GetHelp() => Process.Start(Notifications.HelpSKIU01);
    }
}

/*
 * Wraps an SKIU06 configuration under an RvoRS485 parent. Init chooses the config and calls
 * LoadRelays on it before InitVersion. Apply writes the relays back with SaveRelays, so the two
 * calls form a load and save pair around editing.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using SolsaRio.Configurations;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;

    internal sealed class RvoSKIU06 : RvoSU
    {
        private SolsaRio.Devices.SKIU06 _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoSKIU06(SKIU06 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SKIU06 ?? new SKIU06();
            _cfg.LoadRelays();
            InitVersion();
        }

        internal override void Apply() => _cfg.SaveRelays();

        protected override void GetHelp() => Process.Start(Notifications.HelpSKIU06);
    }
}

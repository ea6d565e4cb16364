/*
 * Wraps a BIS01 configuration as a tree node under an RvoRS485 parent. The constructor stores the
 * config through Init and only then calls UpdateNameInDictionary. GetHelp passes the BIS01 help
 * entry to Process.Start.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using Shared.Properties;
    using System.Diagnostics;

    internal class RvoBIS01 : RvoSU
    {
        private BIS01 _cfg;
        public override NetDevice CFG => _cfg;

        public RvoBIS01(BIS01 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg)
        {
            // A null or non-BIS01 argument is replaced by a fresh default BIS01, so CFG is set
            // after construction.
            _cfg = cfg as BIS01 ?? new BIS01();
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpBIS01);
    }
}

/*
 * Wraps a PPO configuration under an RvoRS485 parent and opens the PPO help entry on request.
 * Because the class is sealed, the virtual Init call made from the constructor cannot reach any
 * further override.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;

    internal sealed class RvoPPO : RvoSU
    {
        private SolsaRio.Devices.PPO _cfg;
        public override NetDevice CFG => _cfg;

        public RvoPPO(SolsaRio.Devices.PPO cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.PPO ?? new SolsaRio.Devices.PPO();
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpPPO);
    }
}

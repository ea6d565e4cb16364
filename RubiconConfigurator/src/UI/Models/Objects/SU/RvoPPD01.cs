/*
 * Wraps a PPD configuration under an RvoRS485 parent. Init keeps the given PPD, or creates a
 * default one when the argument is null or another type. The constructor then registers the node
 * name, and GetHelp opens the PPD help entry.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using Shared.Properties;
    using System.Diagnostics;

    internal class RvoPPD01 : RvoSU
    {
        private SolsaRio.Devices.PPD _cfg;
        public override NetDevice CFG => _cfg;

        public RvoPPD01(SolsaRio.Devices.PPD cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.PPD ?? new SolsaRio.Devices.PPD();
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpPPD);
    }
}

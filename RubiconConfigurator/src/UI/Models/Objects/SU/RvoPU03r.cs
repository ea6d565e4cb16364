/*
 * Wraps a PUO03r configuration under an RvoRS485 parent. Init keeps the given PUO03r or
 * substitutes a default one, and the constructor then registers the node name.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using SolsaRio.Configurations;
    using SolsaRio.Devices;

    internal sealed class RvoPU03r : RvoSU
    {
        private SolsaRio.Devices.PUO03r _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoPU03r(PUO03r cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as PUO03r ?? new PUO03r();
        }
    }
}

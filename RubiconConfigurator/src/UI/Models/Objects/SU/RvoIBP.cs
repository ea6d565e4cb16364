/*
 * Wraps an IBP configuration under an RvoRS485 parent. Init keeps the given IBP, or creates a
 * default one when the argument is null or another type, and the constructor then registers the
 * node name.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using SolsaRio.Devices;

    internal class RvoIBP : RvoSU
    {
        private SolsaRio.Devices.IBP _cfg;
        public override NetDevice CFG => _cfg;

        public RvoIBP(IBP cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg)
        {
            _cfg = cfg as IBP ?? new IBP();
        }
    }
}

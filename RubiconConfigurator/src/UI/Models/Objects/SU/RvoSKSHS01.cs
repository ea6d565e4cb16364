/*
 * Maps the four wire-type settings of an SKSHS01 onto the shared Wires list from RvoSKSHSBase.
 * Init creates four wires and copies WireType1 to WireType4 into Wires[0] to Wires[3]. Apply
 * copies them back in the same order. The constructor runs InitVersion after Init.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using SolsaRio.Devices;

    internal sealed class RvoSKSHS01 : RvoSKSHSBase
    {
        private SolsaRio.Devices.SKSHS01 _cfg;

        public override NetDevice CFG => _cfg;

        public RvoSKSHS01(SolsaRio.Devices.SKSHS01 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            InitVersion();
            UpdateNameInDictionary();
        }

        internal override void Apply()
        {
            _cfg.WireType1 = Wires[0].WireType;
            _cfg.WireType2 = Wires[1].WireType;
            _cfg.WireType3 = Wires[2].WireType;
            _cfg.WireType4 = Wires[3].WireType;
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            // The wires must exist before the copy below indexes into them.
            InitWires(4);

            _cfg = cfg as SolsaRio.Devices.SKSHS01 ?? new SolsaRio.Devices.SKSHS01();
            Wires[0].WireType = _cfg.WireType1;
            Wires[1].WireType = _cfg.WireType2;
            Wires[2].WireType = _cfg.WireType3;
            Wires[3].WireType = _cfg.WireType4;
        }
    }
}

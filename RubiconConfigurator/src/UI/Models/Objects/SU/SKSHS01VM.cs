/*
 * Wraps an SKSHS01 configuration as four SKSHSWire items. init falls back to a new SKSHS01 when
 * CFG is null, builds four wires and copies WireType1 to WireType4 into them. ApplyChanges copies
 * the four types back before the base apply. The constructor then runs InitVersion and
 * UpdateNameInDictionary.
 */
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    internal sealed class SKSHS01VM : RvoSKSHSBase<SKSHS01>
    {
        private SKSHS01 _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            protected set => SetProperty(ref _cfg, (SKSHS01)value);
        }

        public SKSHS01VM(SKSHS01 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
            InitVersion();
            UpdateNameInDictionary();
        }

        public override void ApplyChanges()
        {
            // The mapping is positional: Wires[0] is WireType1 through Wires[3], which is
            // WireType4. The list must therefore still hold at least four items.
            _cfg.WireType1 = Wires[0].WireType;
            _cfg.WireType2 = Wires[1].WireType;
            _cfg.WireType3 = Wires[2].WireType;
            _cfg.WireType4 = Wires[3].WireType;
            base.ApplyChanges();
        }

        private void init()
        {
            if (CFG == null)
            {
                CFG = new SKSHS01();
            }
            // The list must exist before the indexed assignments below; InitWires(4) makes indexes
            // 0 to 3 valid.
            InitWires(4);
            Wires[0].WireType = _cfg.WireType1;
            Wires[1].WireType = _cfg.WireType2;
            Wires[2].WireType = _cfg.WireType3;
            Wires[3].WireType = _cfg.WireType4;
        }
    }
}

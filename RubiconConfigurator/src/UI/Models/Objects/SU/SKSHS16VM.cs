/*
 * Wraps an SKSHS16 configuration as sixteen SKSHSWire items. init builds the sixteen wires, falls
 * back to a new SKSHS16 when CFG is null, and copies WireType1 to WireType16 into the list by
 * position. ApplyChanges copies them back in the same order and then calls base.ApplyChanges. The
 * help target comes from the base class, which recognises SKSHS16VM.
 */
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    internal sealed class SKSHS16VM : RvoSKSHSBase<SKSHS16>
    {
        private SKSHS16 _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            protected set => SetProperty(ref _cfg, (SKSHS16)value);
        }

        public SKSHS16VM(SKSHS16 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
            InitVersion();
            UpdateNameInDictionary();
        }

        private void init()
        {
            // Here the wires are built before the null check on CFG, the reverse of SKSHS01VM. The
            // list does not depend on the configuration.
            InitWires(16);

            if (CFG == null)
            {
                CFG = new SKSHS16();
            }

            // c runs from 0 to 15. The last assignment uses c without incrementing it, so
            // Wires[15] receives WireType16.
            var c = 0;
            Wires[c++].WireType = _cfg.WireType1;
            Wires[c++].WireType = _cfg.WireType2;
            Wires[c++].WireType = _cfg.WireType3;
            Wires[c++].WireType = _cfg.WireType4;
            Wires[c++].WireType = _cfg.WireType5;
            Wires[c++].WireType = _cfg.WireType6;
            Wires[c++].WireType = _cfg.WireType7;
            Wires[c++].WireType = _cfg.WireType8;
            Wires[c++].WireType = _cfg.WireType9;
            Wires[c++].WireType = _cfg.WireType10;
            Wires[c++].WireType = _cfg.WireType11;
            Wires[c++].WireType = _cfg.WireType12;
            Wires[c++].WireType = _cfg.WireType13;
            Wires[c++].WireType = _cfg.WireType14;
            Wires[c++].WireType = _cfg.WireType15;
            Wires[c].WireType = _cfg.WireType16;
        }

        public override void ApplyChanges()
        {
            // Uses the same positional order as init: Wires[0] goes to WireType1 and Wires[15] to
            // WireType16.
            int i = 0;
            _cfg.WireType1 = Wires[i++].WireType;
            _cfg.WireType2 = Wires[i++].WireType;
            _cfg.WireType3 = Wires[i++].WireType;
            _cfg.WireType4 = Wires[i++].WireType;
            _cfg.WireType5 = Wires[i++].WireType;
            _cfg.WireType6 = Wires[i++].WireType;
            _cfg.WireType7 = Wires[i++].WireType;
            _cfg.WireType8 = Wires[i++].WireType;
            _cfg.WireType9 = Wires[i++].WireType;
            _cfg.WireType10 = Wires[i++].WireType;
            _cfg.WireType11 = Wires[i++].WireType;
            _cfg.WireType12 = Wires[i++].WireType;
            _cfg.WireType13 = Wires[i++].WireType;
            _cfg.WireType14 = Wires[i++].WireType;
            _cfg.WireType15 = Wires[i++].WireType;
            _cfg.WireType16 = Wires[i].WireType;
            base.ApplyChanges();
        }
    }
}

/*
 * Maps the sixteen WireType properties of an SKSHS16 onto the Wires list from RvoSKSHSBase: Init
 * reads config values into the wires, and Apply writes the wires back to the config. Both walk a
 * running index, so WireTypeN always pairs with Wires[N-1]. The last line of each uses the index
 * without incrementing it, ending at 15. The constructor calls InitVersion after Init.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using SolsaRio.Devices;

    internal sealed class RvoSKSHS16 : RvoSKSHSBase
    {
        #region Props

        private SolsaRio.Devices.SKSHS16 _cfg;

        public override NetDevice CFG => _cfg;

        #endregion

        #region Constructors

        public RvoSKSHS16(SolsaRio.Devices.SKSHS16 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            InitVersion();
            UpdateNameInDictionary();
        }

        #endregion

        #region Overrides

        protected override void Init(ConfigObjectBase cfg = null)
        {
            // Creates exactly 16 wires to match the 16 indexes read below; a smaller count would
            // make those reads fail with an index error.
            InitWires(16);

            _cfg = cfg as SolsaRio.Devices.SKSHS16 ?? new SolsaRio.Devices.SKSHS16();

            int count = 0;
            // count runs from 0 to 15 across these sixteen assignments.
            Wires[count++].WireType = _cfg.WireType1;
            Wires[count++].WireType = _cfg.WireType2;
            Wires[count++].WireType = _cfg.WireType3;
            Wires[count++].WireType = _cfg.WireType4;
            Wires[count++].WireType = _cfg.WireType5;
            Wires[count++].WireType = _cfg.WireType6;
            Wires[count++].WireType = _cfg.WireType7;
            Wires[count++].WireType = _cfg.WireType8;

            Wires[count++].WireType = _cfg.WireType9;
            Wires[count++].WireType = _cfg.WireType10;
            Wires[count++].WireType = _cfg.WireType11;
            Wires[count++].WireType = _cfg.WireType12;
            Wires[count++].WireType = _cfg.WireType13;
            Wires[count++].WireType = _cfg.WireType14;
            Wires[count++].WireType = _cfg.WireType15;
            Wires[count].WireType = _cfg.WireType16;
        }

        /// <summary>
        /// The index order must match Init so each wire returns to the property it was loaded from;
        /// for example, Wires[8] goes back to WireType9.
        /// </summary>
        internal override void Apply()
        {
            int count = 0;
            _cfg.WireType1 = Wires[count++].WireType;
            _cfg.WireType2 = Wires[count++].WireType;
            _cfg.WireType3 = Wires[count++].WireType;
            _cfg.WireType4 = Wires[count++].WireType;
            _cfg.WireType5 = Wires[count++].WireType;
            _cfg.WireType6 = Wires[count++].WireType;
            _cfg.WireType7 = Wires[count++].WireType;
            _cfg.WireType8 = Wires[count++].WireType;

            _cfg.WireType9 = Wires[count++].WireType;
            _cfg.WireType10 = Wires[count++].WireType;
            _cfg.WireType11 = Wires[count++].WireType;
            _cfg.WireType12 = Wires[count++].WireType;
            _cfg.WireType13 = Wires[count++].WireType;
            _cfg.WireType14 = Wires[count++].WireType;
            _cfg.WireType15 = Wires[count++].WireType;
            _cfg.WireType16 = Wires[count].WireType;
        }
        #endregion
    }
}

/*
 * Presents a KA2 device whose two address wires appear as child nodes. Init builds an
 * RvoAddressWires wrapper over the config's AISettings, attaches RvoWire objects for WireSetting1
 * and WireSetting2, and adds both as children. Apply, SaveToSD and Update then push to or refresh
 * those same three objects. Property lookups made by the base class go by reflection through the
 * AISettings object, not through the device config itself.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using SolsaRio;
    using SolsaRio.Configurations;
    using System.Diagnostics;
    using Shared.Properties;

    internal class RvoKA2 : RvoSU
    {
        private RvoAddressWires _addressWires;
        private SolsaRio.Devices.KA2 _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoAddressWires AddressWires
        {
            get => _addressWires;
            set => SetProperty(ref _addressWires, value);
        }

        public RvoKA2(SolsaRio.Devices.KA2 ka2, RvoRS485 parent) : base(parent)
        {
            Init(ka2);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            HasChildren = true;
            AllowMultiSelect = true;

            SolsaRio.Devices.KA2 config = cfg as SolsaRio.Devices.KA2 ?? new SolsaRio.Devices.KA2();
            _cfg = config;
            // The wrapper must exist before the wires are built, because each RvoWire receives it
            // as its owner.
            AddressWires = new RvoAddressWires(this) { CFG = config.AISettings };
            AddressWires.Wire1 = new RvoWire(1, config.WireSetting1, AddressWires);
            AddressWires.Wire2 = new RvoWire(2, config.WireSetting2, AddressWires);

            AddChild(AddressWires.Wire1);
            AddChild(AddressWires.Wire2);
            InitVersion();
        }

        internal override void Apply()
        {
            // Both wires are applied unconditionally here, unlike in SaveToSD.
            AddressWires.Wire1.Apply();
            AddressWires.Wire2.Apply();
        }

        internal override async void ReadConfiguration() => await PPK.ReadCfgAsync(this);

        protected override object GetValueFromCFG(string propName)
        {
            // Looks the name up on AISettings; an unknown property name yields null instead of
            // throwing.
            return AddressWires.CFG.GetType().GetProperty(propName)?.GetValue(AddressWires.CFG);
        }

        public override void Update(ConfigObjectBase cfg)
        {
            base.Update(cfg);

            // If CFG is not a KA2, all three children are updated with null.
            SolsaRio.Devices.KA2 ka2 = CFG as SolsaRio.Devices.KA2;

            AddressWires.Update(ka2?.AISettings);
            AddressWires.Wire1.Update(ka2?.WireSetting1);
            AddressWires.Wire2.Update(ka2?.WireSetting2);
        }

        internal override void SaveToSD()
        {
            AddressWires.Wire1.Apply();
            // The first wire is always applied, but the second only in RADIAL topology; both
            // happen before base.SaveToSD runs.
            if (AddressWires.Topology == TOPOLOGY.RADIAL)
                AddressWires.Wire2.Apply();

            base.SaveToSD();
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpKA2);
    }
}

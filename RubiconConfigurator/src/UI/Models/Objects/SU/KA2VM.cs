/*
 * Wraps a KA2 concentrator configuration and exposes its two address wires, both as an
 * AddressWiresVM tab and as a Children list. Construction numbers the wire settings and builds the
 * AddressWiresVM from them. It subscribes each wire to the PPK and collects both wires as
 * children. ApplyChanges pushes each wire's edits before the base apply. OnUpdate refreshes the
 * tab and both wires from the current configuration. GetValueFromCFG reads values by property name
 * from the address-wire configuration rather than from the device itself.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using SolsaRio.Devices;
using SolsaRio.Enums;
using static ResourceLibrary.Properties.Notifications;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс концентратора КА2
    /// </summary>
    internal class KA2VM : NetDeviceVM
    {
        private AddressWiresVM _addressWires;
        private KA2 _cfg;
        private List<WireVM> _children;

        public IEnumerable<WireVM> Children => _children;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            // The cast throws InvalidCastException for any NetDevice that is not a KA2. This
            // setter is the only place _cfg is assigned, so init depends on it having run.
            protected set => _cfg = (KA2)value;
        }

        /// <summary>
        /// Интерфейс вкладки Адрес-Аварии
        /// </summary>
        public AddressWiresVM AddressWires
        {
            get => _addressWires;
            set => SetProperty(ref _addressWires, value);
        }

        /// <summary>
        /// Создает экземпляр интерфейса концентратора
        /// </summary>
        /// <param name="ka2"></param>
        /// <param name="ppkid"></param>
        public KA2VM(KA2 ka2, System.Guid ppkid) : base(ka2, ppkid)
        {
            init();
            UpdateNameInDictionary();
        }

        private void init()
        {
            // Numbers 1 and 2 are set before the settings go into AddressWiresVM, so Wire1 and
            // Wire2 see their numbers when they are built.
            _cfg.WireSetting1.WireNumber = 1;
            _cfg.WireSetting2.WireNumber = 2;
            AddressWires = new AddressWiresVM(_cfg.AISettings, _cfg.WireSetting1, _cfg.WireSetting2, PPKId, NetDevType.KA2);
            // The value returned by SubscribeToPPK is kept in UnSubscriber, one for each wire.
            AddressWires.Wire1.UnSubscriber = TreeHelper.SubscribeToPPK(PPKId, AddressWires.Wire1);
            AddressWires.Wire2.UnSubscriber = TreeHelper.SubscribeToPPK(PPKId, AddressWires.Wire2);
            _children = new List<WireVM>
            {
                AddressWires.Wire1,
                AddressWires.Wire2
            };
            InitVersion();
        }

        public override void ApplyChanges()
        {
            // Both wires apply their own changes before base.ApplyChanges runs.
            AddressWires.Wire1.ApplyChanges();
            AddressWires.Wire2.ApplyChanges();
            base.ApplyChanges();
        }

        protected override object GetValueFromCFG(string propName)
        {
            // Uses reflection on AddressWires.CFG's runtime type. A property name that does not
            // exist there yields null instead of throwing.
            return AddressWires.CFG.GetType().GetProperty(propName)?.GetValue(AddressWires.CFG);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // If _cfg is null, the null-conditional operator passes null to each Update call.
            AddressWires.Update(_cfg?.AISettings);
            AddressWires.Wire1.Update(_cfg?.WireSetting1);
            AddressWires.Wire2.Update(_cfg?.WireSetting2);
        }

        public override bool ContainsChild(System.Guid id)
        {
            // Only the two wires in Children are checked; the device's own ID is not.
            return Children.Any(ch => ch.ID.Equals(id));
        }

        public override void GetHelp()
        {
            Process.Start(HelpKA2);
        }
    }
}

/*
 * Tree node that holds a panel's RS485 settings and the network devices attached to that bus. Each
 * device is kept in step in three places: as a NetDeviceVM child, and as its NetDevice config in
 * both CFG.Devices and the inherited Configs list. OnAddChild and OnRemoveChild therefore update
 * both lists, and the saved files in ConfigManager, together. Devices come in two ways: from
 * loaded settings, wrapped by the NetDevice overload of addDevice, or from the add command, which
 * builds a fresh config with a free FileID. Writing sends the device configs to the panel over
 * RubiconConnection first and the RS485 settings after them.
 */
using Prism.Commands;
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Configurations.RS485;
using SolsaRio.ConfigFiles;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class RS485VM : RubiconObject<RS485Settings, NetDevice, NetDeviceVM>, Interfaces.IStatus
    {
        #region Constants
        private const string _defaultUri = "Rs485.png";

        #endregion Constants


        #region Command Fields

        private DelegateCommand<object> _addDevice;

        private DelegateCommand _wtiteNetDevices;

        #endregion Command Fields

        #region Fields

        private Visibility _speedInfoVisibility;

        #endregion Fields

        #region Properties

        #region Overrided Properties

        public override FileIDS FileID => FileIDS.RS485_CONF;

        #endregion Overrided Properties


        /// <summary>
        /// Counts the child view models; code that changes the children raises PropertyChanged for
        /// this property by hand.
        /// </summary>
        public int DeviceCount => InternalChildren.Count;

        /// <summary>
        /// The base DeleteCommand reads this as its can-execute check, so this node can never be
        /// deleted.
        /// </summary>
        public override bool CanDelete => false;

        public IEnumerable<ComboBoxItem<ushort>> Speeds
        {
            get
            {
                // Reading Speeds also sets SpeedInfoVisibility, so the speed info follows the
                // panel type whenever the speed list is bound.
                var type = TreeHelper.GetPPKType(this.PPKId);
                SpeedInfoVisibility = type == PPKType.PPK_E_9 ? Visibility.Visible : Visibility.Collapsed;
                // PPK_E_9 panels get the full speed list; every other panel type gets only the first
                // two entries of ItemSources.Speeds.
                return TreeHelper.GetPPKType(PPKId) == PPKType.PPK_E_9 ? ItemSources.Speeds : ItemSources.Speeds.Take(2);
            }
        }

        public Visibility SpeedInfoVisibility
        {
            get => _speedInfoVisibility;
            set => SetProperty(ref _speedInfoVisibility, value);
        }

        public DelegateCommand<object> AddNetDevice => _addDevice ??= new DelegateCommand<object>(addDevice);

        public DelegateCommand WriteNetDevices => _wtiteNetDevices ??= new DelegateCommand(writeNetDevices);
        #endregion Properties

        #region Constructors

        public RS485VM(Guid ppkid) : base(new RubiconObject<RS485Settings>(new RS485Settings(), ppkid), ppkid)
        {
            init();
        }

        #endregion Constructors

        #region Индексаторы

        /// <summary>
        /// Looks up a device by serial number and returns null when no child has that number.
        /// </summary>
        internal NetDeviceVM this[ushort sn] => Children.FirstOrDefault(su => su.SerialNumber == sn);

        #endregion

        #region Methods

        #region Overrided Methods

        protected override void OnUpdate()
        {
            // Children are rebuilt from scratch, so a repeated Update leaves no duplicates; when
            // the settings hold no devices the node stays empty and DeviceCount is not re-raised.
            ClearChildren();

            if (CFG.Devices == null || CFG.Devices.Count == 0)
                return;
            foreach (var d in CFG.Devices)
                addDevice(d);
            RaisePropertyChanged(nameof(DeviceCount));
        }

        public override IFilepackable GetFile() => new RS485SettingsFile(CFG);

        public override void UpdateNameInDictionary()
        {
            // The key ORs a fixed constant into the panel's complex ID from TreeHelper; the shared
            // AllDevicesNames map gets the node name with a Russian "Settings" prefix.
            AllDevicesNames[0x1800000000000000UL | TreeHelper.GetPPKComplexID(PPKId)] = "Настройки " + Name;
        }
        #endregion Overrided Methods

        public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
        {
            // The caller's sequence is materialised once, so every child scans the same list
            // instead of enumerating the sequence again.
            var statused = statusesCollection.ToList();
            foreach (var su in Children)
                su.ShowStatuses(statused);
        }

        public void ResetStatuses()
        {
            foreach (var su in Children)
                su.ResetStatuses();
        }


        #region Методы

        protected override void OnAddChild(NetDeviceVM child)
        {
            base.OnAddChild(child);
            // CFG.Devices is written as RS485_CONF and Configs as NET_DEVICES, so both must hold
            // the new device.
            CFG.Devices.Add(child.CFG);
            Configs.Add(child.CFG);
            RaisePropertyChanged(nameof(DeviceCount));
        }

        protected override void OnRemoveChild(NetDeviceVM child)
        {
            CFG.Devices.Remove(child.CFG);
            Configs.Remove(child.CFG);
            // Also deletes the device's locally saved file, found by its FileID.
            ConfigManager.Delete(PPKId, new[] { child.CFG.FileID });
            RaisePropertyChanged(nameof(DeviceCount));
        }

        /// <summary>
        /// Fetches the RS485 settings from the connected panel.
        /// </summary>
        protected override Task<ICmdResponce<RS485Settings>>readConfiguration() =>
            RubiconConnection.Read.RS485();

        /// <summary>
        /// After a read from the panel, the locally saved NET_DEVICES files for this panel are
        /// deleted.
        /// </summary>
        protected override void OnReadConfiguration() =>
            ConfigManager.Delete(PPKId, FileIDS.NET_DEVICES);

        private void init()
        {
            // A node built without settings gets an empty RS485Settings through Update before
            // CFG.Devices is walked below.
            if (CFG == null)
                Update(new RS485Settings());
            Img = _defaultUri;
            Name = Notifications.RS485Devices;
            ContextMenu = (ContextMenu)Application.Current.Resources["RS485Menu"];
            foreach (var d in CFG.Devices)
                addDevice(d);
        }

        /// <summary>
        /// Handler for AddNetDevice: the command parameter must be a NetDevType, and a value with
        /// no case adds nothing.
        /// </summary>
        private void addDevice(object devType)
        {
            switch ((NetDevType)devType)
            {
                case NetDevType.SKSHS01:
                    createSU<SKSHS01VM, SKSHS01>();
                    break;

                case NetDevType.SKSHS02:
                    createSU<SKSHS02VM, SKSHS02>();
                    break;

                case NetDevType.SKSHS04:
                    createSU<SKSHS04VM, SKSHS04>();
                    break;

                case NetDevType.SKSHS16:
                    createSU<SKSHS16VM, SKSHS16>();
                    break;

                case NetDevType.SKIU01:
                    createSU<SKIU01VM, SKIU01>();
                    break;

                case NetDevType.PPD01:
                    createSU<PPD01VM, PPD>();
                    break;

                case NetDevType.SKIU02:
                    createSU<SKIU02VM, SKIU02>();
                    break;

                case NetDevType.PUO3R:
                    createSU<PU03rVM, PUO03r>();
                    break;

                case NetDevType.PUO3:
                    createSU<PUO03VM, PU03>();
                    break;

                case NetDevType.BIS_01:
                    createSU<BIS01VM, BIS01>();
                    break;

                case NetDevType.BIS:
                    createSU<BISRVM, BISR>();
                    break;

                case NetDevType.KA2:
                    createSU<KA2VM, KA2>();
                    break;

                case NetDevType.KD2:
                    createSU<NetKD2VM, KD2>();
                    break;

                case NetDevType.SKIU06:
                    createSU<SKIU06VM, SKIU06>();
                    break;

                case NetDevType.TI:
                    createSU<TIVM, TI>();
                    break;

                case NetDevType.RK:
                    createSU<RkLadogaVM, RkLadoga>();
                    break;

                case NetDevType.IBP12:
                    createSU<IBPVM, IBP>();
                    break;

                case NetDevType.SKUP:
                    createSU<RvoSKUP, SKUP>();
                    break;

                case NetDevType.PPO01:
                    createSU<PPOVM, PPO>();
                    break;
            }
        }

        private void createSU<TView, TCfg>()
            where TView : NetDeviceVM
            where TCfg : NetDevice
        {
            // A free index from getEmptyId becomes FileID = index + 0x5000, so index 3 gives
            // 0x5003.
            var id = getEmptyId();
            var cfg = (TCfg)Activator.CreateInstance(typeof(TCfg));
            cfg.FileID = (ushort)(id + 0x5000);
            // The view model type needs a constructor taking (config, Guid); without one,
            // Activator throws MissingMethodException.
            var su = (TView)Activator.CreateInstance(typeof(TView), cfg, PPKId);
            AddChild(su);
            // The config is saved after AddChild, once it is already in CFG.Devices and Configs.
            ConfigManager.Save(PPKId, su.CFG);
        }

        private ushort getEmptyId()
        {
            // Keeps only the low 12 bits of each FileID, which undoes createSU's offset: 0x5003
            // becomes 3.
            var id = Children.Select(ch => (ushort)(ch.CFG.FileID & 0xFFF));
            return Helper.FindEmptyId(id);
        }

        private async void writeNetDevices()
        {
            // The steps run in this order: pending child edits are saved, the panel's NET_DEVICES
            // set is removed, all device configs are written, then the RS485 settings are written.
            // Only after that are the unwritten children marked SAVED_WRITED.
            App.ChangedObjects.SaveChanges<NetDeviceVM>(PPKId);
            await RubiconConnection.RemoveConfiguration(FileIDS.NET_DEVICES);
            await RubiconConnection.WriteConfiguration(FileIDS.NET_DEVICES, Configs);
            await RubiconConnection.WriteConfiguration(FileIDS.RS485_CONF, CFG);
            foreach (var netDevice in Children.Where(c => c.StateContext.NotWrited))
                netDevice.StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        /// <summary>
        /// Wraps an existing config from loaded settings in the matching view model; a config of
        /// any other type is skipped.
        /// </summary>
        private void addDevice(NetDevice device)
        {
            NetDeviceVM? vm = device switch
            {
                KD2 dev => new NetKD2VM(dev, PPKId),
                KA2 dev => new KA2VM(dev, PPKId),
                BIS01 dev => new BIS01VM(dev, PPKId),
                BISR dev => new BISRVM(dev, PPKId),
                PPO dev => new PPOVM(dev, PPKId),
                PU03 dev => new PUO03VM(dev, PPKId),
                PUO03r dev => new PU03rVM(dev, PPKId),
                SKSHS01 dev => new SKSHS01VM(dev, PPKId),
                SKSHS02 dev => new SKSHS02VM(dev, PPKId),
                SKSHS04 dev => new SKSHS04VM(dev, PPKId),
                SKSHS16 dev => new SKSHS16VM(dev, PPKId),
                PPD dev => new PPD01VM(dev, PPKId),
                SKIU01 dev => new SKIU01VM(dev, PPKId),
                SKIU02 dev => new SKIU02VM(dev, PPKId),
                SKIU06 dev => new SKIU06VM(dev, PPKId),
                TI dev => new TIVM(dev, PPKId),
                IBP dev => new IBPVM(dev, PPKId),
                SKUP dev => new RvoSKUP(dev, PPKId),
                RkLadoga dev => new RkLadogaVM(dev, PPKId),
                _ => null
            };
            if (vm == null) return;
            // The device goes straight into InternalChildren and Configs; unlike OnAddChild, this
            // does not touch CFG.Devices, which already holds the config.
            InternalChildren.Add(vm);
            Configs.Add(vm.CFG);
            // Subscribes the device to the panel's connection state, so the base OnNext sets
            // Connected; the returned handle is kept for unsubscribing.
            vm.UnSubscriber = TreeHelper.SubscribeToPPK(PPKId, vm);
        }

        public async Task RemoveNetDevCfg(ushort id)
        {
            // Asks the panel to remove the net device with this id, passing the current RS485
            // settings along.
            await RubiconConnection.RemoveNetDevice(id, CFG);
        }

        #endregion Методы


        #endregion Methods
    }
}

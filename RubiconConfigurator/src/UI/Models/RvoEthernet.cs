/*
 * Models the Ethernet node of a controller: it holds the IPDeviceSettings block in CFG and owns
 * one RvoIpDevice child per IP device. UI commands can reset groups of network fields to fixed
 * defaults, add a child with an unused file id and save, or pass the reading and writing of the
 * IP-device list to the owning PPK. UpdateIpDevices rebuilds the children from a device
 * collection, and GetConfigs returns the node's own settings followed by each child's
 * configuration. Replacing CFG goes through SetProperty, while edits made inside CFG raise the CFG
 * notification by hand.
 */
using Prism.Commands;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.Children;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using Shared;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using static RubiconConfigurator.UI.Helpers.Utils;

namespace RubiconConfigurator.UI.Models
{
    /// <summary>
    /// Визуальный объект конфигурации Ethernet
    /// </summary>
    internal sealed class RvoEthernet : RubiconVisualObject, IConfig, IGetCFG
    {
        private DelegateCommand<string> _setDefaultProperties;

        private IPDeviceSettings _cfg;

        /// <summary>
        /// Команда чтения IP-устройств
        /// </summary>
        private DelegateCommand _readIpDevicesCommand;

        /// <summary>
        /// Команда добавления IP-устройства
        /// </summary>
        private DelegateCommand _addIpDeviceCommand;

        /// <summary>
        /// Команда записи IP-устройств
        /// </summary>
        private DelegateCommand _writeIpDevicesCommand;

        #region Commands

        /// <summary>
        /// Команда записи IP-устройств
        /// </summary>
        public DelegateCommand WriteIpDevicesCommand => _writeIpDevicesCommand ?? (_writeIpDevicesCommand = new DelegateCommand(writeIpDevices));

        /// <summary>
        /// Команда чтения IP-устройств
        /// </summary>
        public DelegateCommand ReadIpDevicesCommand => _readIpDevicesCommand ?? (_readIpDevicesCommand = new DelegateCommand(readIpDevices));

        /// <summary>
        /// Команда добавления IP-устройства
        /// </summary>
        public DelegateCommand AddIpDeviceCommand => _addIpDeviceCommand ?? (_addIpDeviceCommand = new DelegateCommand(addIpDevice));

        #endregion

        #region Properties

        public IPDeviceSettings CFG
        {
            get
            {
                return _cfg;
            }
            set
            {
                SetProperty(ref _cfg, value, nameof(CFG));
            }
        }

        public ushort FileID => (ushort)FilesID.EthernetID;

        /// <summary>
        /// Контекстное меню элемента Ethernet
        /// </summary>
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["EthernetMenu"];

        public override Request Request => Request.SET_PPK_PARAM_REQUEST;

        /// <summary>
        /// The command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand<string> SetDefaultPropertiesCommand => _setDefaultProperties ?? (_setDefaultProperties = new DelegateCommand<string>(setDefaultProperties));

        #endregion

        #region Constructors

        public RvoEthernet(RvoPPK parent) : this(new IPDeviceSettings(), parent)
        {
        }

        /// <summary>
        /// Создаёт объект ETHERNET по указанному объекту конфигурации
        /// </summary>
        /// <param name="cfg">Объект конфигурации ETHERNET</param>
        /// <param name="parent">Родительский визуальный объект</param>
        public RvoEthernet(IPDeviceSettings cfg, RvoPPK parent) : base(parent, ObjectState.NEW)
        {
            // A null settings object is replaced by a default IPDeviceSettings.
            CFG = cfg ?? new IPDeviceSettings();
            UpdateNameInDictionary();
            ImgUri = new Uri("..\\Images\\ethernet.png", UriKind.Relative);
            Name = Notifications.Ethernet;
            // The node holds RvoIpDevice children, which UpdateIpDevices and addIpDevice create.
            HasChildren = true;            
        }
        #endregion

        #region Methods

        public override object Clone()
        {
            // Builds a new IPDeviceSettings from CloneData's output for CFG; the child devices are
            // not part of the copy.
            return new IPDeviceSettings(CloneData(CFG));
        }

        /// <summary>
        /// Обновляет объект конфигурации ETHERNET
        /// </summary>
        /// <param name="cfg">Входной объект конфигурации</param>
        public void Update(ConfigObjectBase cfg)
        {
            CFG = (this as IGetCFG).GetInitCFG<IPDeviceSettings>(cfg);
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            // Gathers the CFG of each RvoIpDevice child. The node's own settings go first, so with
            // two devices the result holds three items: settings, first device, second device.
            var devices = (from ipDevice in GetChildren<RvoIpDevice>()
                          select ipDevice.CFG).ToList();
            
            var result = new List<ConfigObjectBase>()
            {
                CFG
            };
            result.AddRange(devices);
            return result;
        }

        internal override void Apply()
        {
            // The node applies nothing of its own here; each child's Apply runs in child order.
            foreach (var child in Children)
            {
                child.Apply();
            }
        }

        internal override IFilepackable GetFile()
        {
            return new SolsaRio.ConfigFiles.IPDeviceSettingsFile(CFG);
        }

        private void setDefaultProperties(string param)
        {
            // param names the group to reset. A value that matches no case changes nothing, but
            // the notification below is still raised.
            switch (param)
            {
                case "Ethernet":
                    // The Ethernet group sets the address, mask and gateway, each parsed from a
                    // fixed literal.
                    CFG.Ip = IPAddress.Parse("192.168.0.199");
                    CFG.Mask = IPAddress.Parse("255.255.255.0");
                    CFG.Gateway = IPAddress.Parse("0.0.0.0");
                    break;
                case "PCConnection":
                    CFG.Server.Timeout = (uint)10000;
                    CFG.Server.Port = (ushort)2000;
                    CFG.Server.Interval = (uint)100;
                    break;
                case "Web":
                    CFG.WebSettings.Port = (ushort)80;
                    break;
                // The case label is matched exactly as spelled, so the command parameter must be
                // this same string.
                case "RemoteSever":
                    CFG.Client.Port = (ushort)14000;
                    break;
                default:
                    break;
            }
            // Fields were changed inside CFG without replacing it, so the notification is raised
            // explicitly for views bound through CFG.
            RaisePropertyChanged(nameof(CFG));
        }

        public void UpdateIpDevices(IEnumerable<IpDeviceBase> ipDevices)
        {
            // Children are cleared before the null check, so a null collection leaves the node
            // with no devices at all, not with the old ones.
            ClearChilds();
            if (ipDevices == null)
            {
                return;
            }

            foreach (var iP4Devices in ipDevices)
            {
                var ipDevice = new RvoIpDevice(iP4Devices, this);
                // UpdateAreas runs before AddChild, so each device is prepared before it joins the
                // tree.
                ipDevice.UpdateAreas();
                AddChild(ipDevice);
            }
        }

        /// <summary>
        /// Обновляет имя объекта в глобальном словаре имён объектов
        /// </summary>
        internal override void UpdateNameInDictionary()
        {
            var id = PPK.ComplexID | (ulong)RequestContainers.Ethernet;
            // The key ORs the PPK's ComplexID with the Ethernet container code. The stored name
            // gets the "Настройки " prefix.
            AllDevicesNames[id] = $"Настройки {Name}";
        }

        private void addIpDevice()
        {
            // The new device's file id comes from FindEmptyId, applied to the file ids of the
            // existing children.
            var ipDevice = new RvoIpDevice(this.GetChildren<RvoIpDevice>().Select(ip => ip.CFG.FileID).ToList().FindEmptyId<ushort>(), this);
            ipDevice.UpdateAreas();
            this.AddChild(ipDevice);
            SaveToSD();
        }

        private async void readIpDevices()
        {
            // The whole read is handed to the owning PPK; this node does nothing with the result
            // itself.
            await PPK.ReadIpDevices();
        }

        private async void writeIpDevices()
        {
            // Select is deferred, so the child configurations are collected only when
            // WriteIpDevices enumerates them.
            await PPK.WriteIpDevices(this.GetChildren<RvoIpDevice>().Select(c => c.CFG));
        }

        #endregion
    }
}

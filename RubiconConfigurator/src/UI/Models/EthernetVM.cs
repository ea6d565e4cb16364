/*
 * View model for a PPK's Ethernet settings (IPDeviceSettings in CFG), which also owns a list of
 * IP-device child view models. Its commands are created lazily on first access. The Configs list
 * of child configurations is kept in step with the children through OnAddChild and OnRemoveChild.
 * Reading from the device replaces the children and the stored IP-device files. Writing first
 * saves pending child changes, then sends Configs to the device, then marks each child as written.
 * setDefaultProperties resets one group of settings at a time.
 */
using Prism.Unity;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Commands;
using RubiconConfigurator.UI;
using SolsaRio;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.ViewModels;
using RubiconConfigurator.UI.Models;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.ConfigFiles;
using RubiconConfigurator.UI.Models.Objects.Children;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using NLog;

namespace RubiconConfigurator.UI.Models
{
    sealed class EthernetVM : RubiconObject<IPDeviceSettings, SolsaRio.Configurations.Devices.IPDevices.IpPpk, IpDeviceVM>
    {
        public override FileIDS FileID { get { return FileIDS.IP_CONF; } }
        public override bool CanDelete { get { return false; } }

        DelegateCommand<string> _setDefaultProperties;
        DelegateCommand _readIpDevicesCommand;
        DelegateCommand _addIpDeviceCommand;
        DelegateCommand _writeIpDevicesCommand;

        public DelegateCommand WriteIpDevicesCommand => _writeIpDevicesCommand ?? (_writeIpDevicesCommand = new DelegateCommand(writeIpDevices));

        public DelegateCommand ReadIpDevicesCommand => _readIpDevicesCommand ?? (_readIpDevicesCommand = new DelegateCommand(readIpDevices));

        public DelegateCommand AddIpDeviceCommand => _addIpDeviceCommand ?? (_addIpDeviceCommand = new DelegateCommand(addIpDevice));

        public DelegateCommand<string> SetDefaultPropertiesCommand => _setDefaultProperties ?? (_setDefaultProperties = new DelegateCommand<string>(setDefaultProperties));
        public bool CanRemoveSelectedChild { get => true; }

        /// <summary>
        /// The base receives a new RubiconObject wrapping a fresh IPDeviceSettings, and init then
        /// sets the icon, name and menu.
        /// </summary>
        public EthernetVM(Guid ppkid) : base(new RubiconObject<IPDeviceSettings>(new IPDeviceSettings(), ppkid), ppkid)
        {
            init();
        }

        public object Clone()
        {
            // The result is a new IPDeviceSettings built from the byte array that Utils.CloneData
            // returns for CFG.
            byte[] arr = Utils.CloneData(CFG);
            return new IPDeviceSettings(arr);
        }

        /// <summary>
        /// Only the children's changes are applied, and the base implementation is not called.
        /// </summary>
        public override void ApplyChanges()
        {
            // Применяем изменение параметров для каждого дочернего объекта
            foreach (var ip in Children)
                ip.ApplyChanges();
        }

        public override IFilepackable GetFile() => new IPDeviceSettingsFile(CFG);

        public void UpdateIpDevices(IEnumerable<SolsaRio.Configurations.Devices.IPDevices.IpDeviceBase> ipDevices)
        {
            // Children are cleared before the null check, so passing null leaves the list empty.
            ClearChildren();
            if (ipDevices == null) return;
            // Only IpPpk devices become children, and other IpDeviceBase types are skipped.
            foreach (var ip in ipDevices.OfType<SolsaRio.Configurations.Devices.IPDevices.IpPpk>())
            {
                var d = new IpDeviceVM(ip, PPKId);
                d.Init();
                AddChild(d);
            }
        }

        public override void UpdateNameInDictionary()
        {
            RubiconVisualObjectBase.AllDevicesNames[(0x1600UL << 48) | TreeHelper.GetPPKComplexID(PPKId)] = $"Настройки {this.Name}";
        }

        protected override void OnAddChild(IpDeviceVM child)
        {
            base.OnAddChild(child);
            // The child's CFG is added to Configs so that writeIpDevices sends it to the device.
            Configs.Add(child.CFG);
        }

        protected override void OnRemoveChild(IpDeviceVM child)
        {
            // Besides dropping the child's CFG from Configs, its stored file is deleted by the
            // child's FileID.
            Configs.Remove(child.CFG);
            ConfigManager.Delete(PPKId, new ushort[] { child.CFG.FileID });
        }

        public override void CreateChild()
        {
            // Unlike addIpDevice, this child gets a fixed id of 1, is not initialized and is not
            // saved to ConfigManager.
            var ethernet = new SolsaRio.Configurations.Devices.IPDevices.IpPpk((ushort)1);
            var devvm = new IpDeviceVM(ethernet, PPKId);
            AddChild(devvm);
        }

        protected override System.Threading.Tasks.Task<ICmdResponce<IPDeviceSettings>> readConfiguration() => RubiconConnection.Read.EthernetSettings();

        private void setDefaultProperties(string param)
        {
            switch (param)
            {
                // The switch keys must match the command parameter exactly, including
                // "RemoteSever".
                case "Ethernet":
                    CFG.Ip = System.Net.IPAddress.Parse("192.168.0.199");
                    CFG.Mask = System.Net.IPAddress.Parse("255.255.255.0");
                    CFG.Gateway = System.Net.IPAddress.Parse("0.0.0.0");
                    break;
                case "PCConnection":
                    CFG.Server.Timeout = 10000;
                    CFG.Server.Port = 2000;
                    CFG.Server.Interval = 100;
                    break;
                case "Web":
                    CFG.WebSettings.Port = 80;
                    break;
                case "RemoteSever":
                    CFG.Client.Port = 14000;
                    break;
            }
            // One notification for CFG refreshes every bound field, whichever group was reset; an
            // unknown key changes nothing but still raises it. The reset values are unsaved changes.
            RaisePropertyChanged(nameof(CFG));
            RaiseChanges();
        }

        async void readIpDevices()
        {
            // The whole device list is read before anything changes locally; the children are then
            // rebuilt, and the stored IP_DEVICES files are replaced by the list just read.
            var ipDevices = (await RubiconConnection.Read.IPDevices()).ToList();
            UpdateIpDevices(ipDevices);
            ConfigManager.Delete(PPKId, FileIDS.IP_DEVICES);
            ConfigManager.Save(PPKId, ipDevices);
            // The object is marked as both saved and written because the stored data now matches
            // the device.
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        void addIpDevice()
        {
            byte minid;
            // Each child's id is the low 12 bits of its FileID, cast to a byte, so a FileID of
            // 0x7003 gives 3.
            var ids = Children.Select(ip => (byte)(ip.CFG.FileID & 0xFFF)).ToList();
            // The new id is whatever Helper.FindEmptyId returns for the ids currently in use.
            minid = Helper.FindEmptyId<byte>(ids);
            var ipvm = new IpDeviceVM((ushort)minid, PPKId);
            // The offset reverses the masking at the ids step: id 3 becomes FileID 0x7003, and
            // 0x7003 & 0xFFF gives 3 again.
            ipvm.CFG.FileID = (ushort)(minid + 0x7000);
            ipvm.Init();
            AddChild(ipvm);
            // The new device is saved at once, so it persists even if it is never written to the
            // device.
            ConfigManager.Save(PPKId, ipvm.CFG);
        }

        private void init()
        {
            // This guard gives CFG a default configuration if the base left it null.
            if (CFG == null)
                Update(new IPDeviceSettings());
            Img = "ethernet.png";
            Name = Notifications.Ethernet;
            ContextMenu = (System.Windows.Controls.ContextMenu)System.Windows.Application.Current.Resources["EthernetMenu"];
        }

        async void writeIpDevices()
        {
            // Pending child edits are saved before the write, so that Configs holds the current
            // values when it is sent.
            App.ChangedObjects.SaveChanges<IpDeviceVM>(PPKId);
            await RubiconConnection.WriteConfiguration(FileIDS.IP_DEVICES, Configs);
            // Children are marked written only after the awaited write returns.
            foreach (var child in this.Children)
                child.StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }
    }
}

/*
 * Edits the device list of an RkLadoga configuration. RkDevices mirrors the configuration's
 * devices, and RkAddresses holds the addresses 1 to 31 that are still free. Adding and removing go
 * through the configuration first, then update both collections so they stay consistent. Bind and
 * erase open the binding dialog in Binding or ResetRequest mode, and ReadConfiguration runs only
 * when the dialog returns OK with BindingState true. OnUpdate rebuilds both collections from the
 * configuration, and RaiseChanges follows each edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Prism.Commands;
using Prism.Services.Dialogs;
using ResourceLibrary.Properties;
using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Helpers;
using SolsaRio;
using SolsaRio.Configurations.RkLadoga;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
	/// <summary>
	/// Интерфейс РК-Ладога
	/// </summary>
	internal sealed class RkLadogaVM : NetDeviceVM
    {
        private DelegateCommand _eraseCommand;
        private RkDeviceData _rkDeviceData;
        private RkDevice _selectedDevice;
        private bool _addingDevicePopupIsOpen;
        private DelegateCommand _showAddingDevicePopup;
        private DelegateCommand _addDeviceCommand;
        private DelegateCommand<IList> _removeDeviceCommand;
        private DelegateCommand _bindCommand;
        /// <summary>
        /// This field is assigned only through the CFG setter, which casts to RkLadoga.
        /// </summary>
        private SolsaRio.Configurations.RkLadoga.RkLadoga _cfg;

        public ObservableCollection<RkDevice> RkDevices { get; private set; }

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get { return _cfg; }
            protected set { _cfg = (SolsaRio.Configurations.RkLadoga.RkLadoga) value; }
        }

        public SortedObservableCollection<byte> RkAddresses { get; set; }

        public RkDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set { SetProperty(ref _selectedDevice, value); }
        }

        public bool AddingDevicePopupIsOpen
        {
            get { return _addingDevicePopupIsOpen; }
            set { SetProperty(ref _addingDevicePopupIsOpen, value); }
        }

        /// <summary>
        /// A single RkDeviceData is created on first access and reused, so the popup keeps its last
        /// address, type, interval, retry and count between openings.
        /// </summary>
        public RkDeviceData RkDeviceData => _rkDeviceData ?? (_rkDeviceData = new RkDeviceData());

        /// <summary>
        /// Each command is created once, on first access, and the same instance is returned on
        /// every later read.
        /// </summary>
        public DelegateCommand EraseCommand => _eraseCommand ?? (_eraseCommand = new DelegateCommand(erase));

        public DelegateCommand BindCommand => _bindCommand ?? (_bindCommand = new DelegateCommand(bind));

        public DelegateCommand AddDeviceCommand => _addDeviceCommand ?? (_addDeviceCommand = new DelegateCommand(addDevice));

        public DelegateCommand ShowAddingDevicePopup => _showAddingDevicePopup ?? (_showAddingDevicePopup = new DelegateCommand(showAddingDevicePopup));

        public DelegateCommand<IList> RemoveDeviceCommand => _removeDeviceCommand ?? (_removeDeviceCommand = new DelegateCommand<IList>(removeDevice));

        public RkLadogaVM(SolsaRio.Configurations.RkLadoga.RkLadoga cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            // RkDevices must be filled before freeAddresses runs, because freeAddresses excludes
            // the addresses found in RkDevices.
            RkDevices = new ObservableCollection<RkDevice>(_cfg.Devices);
            RkAddresses = freeAddresses();
            UpdateNameInDictionary();
        }

        /// <summary>
        /// Only addresses 1 to 31 are offered, minus those already taken by devices in the
        /// configuration; with all 31 taken the list is empty.
        /// </summary>
        private SortedObservableCollection<byte> freeAddresses()
        {
            // Except also removes duplicates, so each free address appears once even if two
            // devices share an address.
            var range = Enumerable.Range(1, 31).Select(d=>(byte)d).Except(RkDevices.Select(d => d.Address));
            return new SortedObservableCollection<byte>(range);
        }

        private void showAddingDevicePopup()
        {
            // Each call toggles the popup, so it both opens and closes it, and the address is
            // reset either way.
            AddingDevicePopupIsOpen = !AddingDevicePopupIsOpen;
            // With every address 1 to 31 in use the list is empty and the address becomes 0, which
            // AddDevice refuses.
            RkDeviceData.Address = RkAddresses.FirstOrDefault();
        }

        private void addDevice()
        {
            bool success = true;
            // Adds up to Count devices at consecutive addresses. With Count 3 and Address 5, it
            // tries 5, 6 and 7. It stops at the first null from AddDevice, and only a failure on
            // the very first try skips the refresh below.
            for (int i = 0; i < RkDeviceData.Count; i++)
            {
                var device = _cfg.AddDevice(RkDeviceData.Address, RkDeviceData.Type, RkDeviceData.Interval, RkDeviceData.Retry);
                if (device == null)
                {
                    if (i == 0)
                    {
                        success = false;
                    }
                    break;
                }
                // Each added device's address leaves the free list before the next address is
                // tried.
                RkAddresses.Remove(device.Address);
                RkDeviceData.Address++;
                RkDevices.Add(device);
            }

            // When nothing was added, the address, the change notification and the list refresh
            // are all left untouched.
            if (!success) return;
            // After adding, the next address may already be taken or past 31, so it falls back to
            // the lowest free address, or 0 if none is left.
            if (!RkAddresses.Contains(RkDeviceData.Address))
            {
                RkDeviceData.Address = RkAddresses.FirstOrDefault();
            }
            RaiseChanges();
            RaisePropertyChanged(nameof(RkAddresses));
        }

        private void removeDevice(IList selectedDevices)
        {
            // A null selection is ignored; any other item that is not an RkDevice makes Cast
            // throw.
            if (selectedDevices == null) return;
            var rkDevices = selectedDevices.Cast<RkDevice>().ToList();
            // All selected addresses are deleted from the configuration in one call before the
            // view collections change.
            _cfg.DeleteDevice(rkDevices.Select(d => d.Address).ToArray());
            foreach (var rkDevice in rkDevices)
            {
                RkDevices.Remove(rkDevice);
                // Each removed device's address becomes free again and can be offered for the next
                // add.
                RkAddresses.Add(rkDevice.Address);
            }
            RaiseChanges();
        }

        private void bind()
        {
            // Only a device that is not yet bound opens the dialog; a bound one gets an error
            // message instead.
            if (!SelectedDevice.Binded)
            {
                DialogWindowService.ShowRkBindingDialog(SelectedDevice, _cfg, RubiconConnection, RkBindingCmdType.Binding, res =>
                {
                    if (res.Result != ButtonResult.OK) return;
                    // The dialog reports its outcome through the BindingState parameter, and only
                    // true triggers a reread of the configuration.
                    bool bindingState = res.Parameters.GetValue<bool>("BindingState");
                    if (bindingState)
                    {
                        ReadConfiguration();
                    }
                });
            }
            else
            {
                MessageBox.Show(Notifications.DeviceAlreadyBinded, Notifications.Error, MessageBoxButton.OK);
            }
        }

        private void erase()
        {
            try
            {
                // Nothing is sent unless the user answers Yes.
                if (MessageBox.Show("Внимание! Конфигурация устройств в приборе бедет удалена. Продолжить?", "Title", 
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }

                // Uses the same dialog as bind, but with ResetRequest, and likewise rereads the
                // configuration on OK with BindingState true.
                DialogWindowService.ShowRkBindingDialog(SelectedDevice, _cfg, RubiconConnection, RkBindingCmdType.ResetRequest, res =>
                {
                    if (res.Result != ButtonResult.OK) return;
                    bool bindingState = res.Parameters.GetValue<bool>("BindingState");
                    if (bindingState)
                    {
                        ReadConfiguration();
                    }
                });

                // BindError is cleared once the dialog call returns without throwing.
                BindError = string.Empty;
            }
            catch (Exception ex)
            {
                // Any exception from the confirmation or the dialog call is shown to the user
                // instead of propagating.
                MessageBox.Show(ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpLadoga);
        }

        /// <summary>
        /// A plain auto-property: setting it raises no change notification.
        /// </summary>
        public string BindError { get; set; }

        /// <summary>
        /// The view list and the free addresses are rebuilt from the configuration.
        /// </summary>
        protected override void OnUpdate()
        {
            // RkDevices is refilled in place, so views bound to that instance keep working.
            // RkAddresses is replaced by a new instance, and its setter does not notify, so
            // RaisePropertyChanged follows.
            RkDevices.Clear();
            RkDevices.AddRange(_cfg.Devices);
            RkAddresses = freeAddresses();
            RaisePropertyChanged(nameof(RkAddresses));
        }
    }
}

/*
 * Models an RkLadoga configuration on an RvoRS485 line and exposes its RkDevice entries, with
 * commands to add, remove, bind and erase them. RkDevices is an observable copy of _cfg.Devices:
 * addDevice extends it in step with the config, and Update rebuilds it from a new config. Remove,
 * bind and erase all go through DialogWindowService.ShowRkBindingDialog, passing the PPK
 * connection device and a command type. When that dialog returns OK with BindingState true, the
 * configuration is read again so the list shows the result.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using UI.Helpers;
    using RubiconConfigurator.Helpers;
    using Prism.Commands;
    using Prism.Services.Dialogs;
    using SolsaRio.Configurations.RkLadoga;
    using Shared.Properties;
    using System.Windows;
    using RubiconConfigurator;
    using SolsaRio.Enums;
    using Children;
    using SolsaRio.Configurations;

    internal sealed class RvoRk : RvoSU
    {
        private DelegateCommand _eraseCommand;
        private RkDeviceData _rkDeviceData;
        private RkDevice _selectedDevice;
        private bool _addingDevicePopupIsOpen;
        private DelegateCommand _showAddingDevicePopup;
        private DelegateCommand _addDeviceCommand;
        private DelegateCommand _removeDeviceCommand;
        private DelegateCommand _bindCommand;

        private SolsaRio.Configurations.RkLadoga.RkLadoga _cfg;
        /// <summary>
        /// Backing collection for RkAddresses; it is replaced with a new collection on every read
        /// of that property.
        /// </summary>
        private ObservableCollection<byte> _rkDevices;
        public ObservableCollection<RkDevice> RkDevices { get; private set; }
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        /// <summary>
        /// Lists the addresses from 1 to 31 that no configured device uses, in ascending order.
        /// Each read also sets RkDeviceData.Address to the first free address, or to 0 when all 31
        /// are taken. Example: with devices at 1 and 3, the list starts 2, 4, 5 and Address becomes
        /// 2.
        /// </summary>
        public ObservableCollection<byte> RkAddresses
        {
            get
            {
                _rkDevices = new ObservableCollection<byte>(Enumerable.Range(1, 31).Select(a => (byte)a).Except(_cfg.Devices.Select(d => d.Address)));

                RkDeviceData.Address = _rkDevices.FirstOrDefault();

                return _rkDevices;
            }
        }

        public RkDevice SelectedDevice
        {
            get => _selectedDevice;
            set => SetProperty(ref _selectedDevice, value);
        }

        public bool AddingDevicePopupIsOpen
        {
            get => _addingDevicePopupIsOpen;
            set => SetProperty(ref _addingDevicePopupIsOpen, value);
        }

        /// <summary>
        /// Form data for the add-device popup, created on first access; addDevice reads its
        /// address, type, interval, retry and count from here.
        /// </summary>
        public RkDeviceData RkDeviceData => _rkDeviceData ?? (_rkDeviceData = new RkDeviceData());

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public DelegateCommand EraseCommand => _eraseCommand ?? (_eraseCommand = new DelegateCommand(erase));

        public DelegateCommand BindCommand => _bindCommand ?? (_bindCommand = new DelegateCommand(bind));

        public DelegateCommand AddDeviceCommand => _addDeviceCommand ?? (_addDeviceCommand = new DelegateCommand(addDevice));

        public DelegateCommand ShowAddingDevicePopup => _showAddingDevicePopup ?? (_showAddingDevicePopup = new DelegateCommand(showAddingDevicePopup));

        public DelegateCommand RemoveDeviceCommand => _removeDeviceCommand ?? (_removeDeviceCommand = new DelegateCommand(removeDevice));

        public RvoRk(SolsaRio.Configurations.RkLadoga.RkLadoga cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Configurations.RkLadoga.RkLadoga ?? new SolsaRio.Configurations.RkLadoga.RkLadoga();
            // Copies the device list as it is now; later changes stay in step only through
            // addDevice or Update.
            RkDevices = new ObservableCollection<RkDevice>(_cfg.Devices);
        }

        private void showAddingDevicePopup()
        {
            // Toggles the popup. On opening, the RkAddresses notification makes the view re-read
            // that property, which also resets the proposed address to the first free one.
            AddingDevicePopupIsOpen = !AddingDevicePopupIsOpen;

            if (AddingDevicePopupIsOpen)
                RaisePropertyChanged(nameof(RkAddresses));
        }

        private void addDevice()
        {
            // Adds Count devices at consecutive addresses starting from Address and stops at the
            // first one that _cfg.AddDevice rejects. Example: Address 5 and Count 3 first add 5;
            // Count then becomes 2 and the loop adds 6 and 7. If 6 were rejected, only 5 would be
            // added. Address and Count are left changed afterwards.
            if (_cfg.AddDevice(RkDeviceData.Address, RkDeviceData.Type, RkDeviceData.Interval, RkDeviceData.Retry))
            {
                // Relies on AddDevice having appended the new device to the end of _cfg.Devices.
                RkDevices.Add(_cfg.Devices.Last());
                if (RkDeviceData.Count <= 1) return;
                RkDeviceData.Count--;
                for (int c = 0; c < RkDeviceData.Count; c++)
                {
                    RkDeviceData.Address++;
                    if (!_cfg.AddDevice(RkDeviceData.Address, RkDeviceData.Type, RkDeviceData.Interval, RkDeviceData.Retry))
                        break;

                    RkDevices.Add(_cfg.Devices.Last());
                }
            }
        }

        private void removeDevice()
        {
            // Does nothing unless the selected device is still part of the config.
            if (SelectedDevice == null || !_cfg.Devices.Contains(SelectedDevice)) return;

            // The local list is not edited here; a successful delete shows up by reading the
            // configuration again.
            DialogWindowService.ShowRkBindingDialog(SelectedDevice, _cfg, PPK.RubiconConnection.Device, RkBindingCmdType.Delete, res =>
            {
                if (res.Result != ButtonResult.OK) return;

                if (res.Parameters.GetValue<bool>("BindingState"))
                    ReadConfiguration();
            });
        }

        private void bind()
        {
            if (SelectedDevice == null) return;

            // A device that is already bound gets an error message instead of the dialog.
            if (!SelectedDevice.Binded)
            {
                DialogWindowService.ShowRkBindingDialog(SelectedDevice, _cfg, PPK.RubiconConnection.Device, RkBindingCmdType.Bind, res =>
                {
                    if (res.Result != ButtonResult.OK) return;

                    if (res.Parameters.GetValue<bool>("BindingState"))
                        ReadConfiguration();
                });
            }
            else
                MessageBox.Show(Notifications.DeviceAlreadyBinded, Notifications.Error, MessageBoxButton.OK);
        }

        private void erase()
        {
            try
            {
                MessageBoxResult messageBoxResult = MessageBox.Show("Внимание! Конфигурация устройств в приборе бедет удалена. Продолжить?", "Title",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                // Any answer other than Yes cancels before the dialog opens.
                if (messageBoxResult != MessageBoxResult.Yes) return;

                DialogWindowService.ShowRkBindingDialog(SelectedDevice, _cfg, PPK.RubiconConnection.Device, RkBindingCmdType.Clear, res =>
                {
                    if (res.Result != ButtonResult.OK) return;

                    if (res.Parameters.GetValue<bool>("BindingState"))
                        ReadConfiguration();
                });

                // Cleared as soon as ShowRkBindingDialog returns, independent of what its callback
                // receives.
                BindError = string.Empty;
            }
            catch (Exception ex)
            {
                // Exceptions from the prompt or from the dialog call are shown in an error box
                // instead of being passed on.
                MessageBox.Show(ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public string BindError { get; set; }

        protected override void GetHelp() => Process.Start(Notifications.HelpLadoga);

        public override void Update(ConfigObjectBase cfg)
        {
            // An input that is not RkLadoga is ignored, and the current config and list stay as
            // they are; base.Update is not called here.
            SolsaRio.Configurations.RkLadoga.RkLadoga config = cfg as SolsaRio.Configurations.RkLadoga.RkLadoga;
            if (config == null) return;
            _cfg = config;

            // Clear followed by AddRange keeps the same RkDevices instance, so bindings to it stay
            // attached.
            RkDevices.Clear();
            RkDevices.AddRange(_cfg.Devices);
        }
    }
}

/*
 * Backs a Prism dialog that edits the settings of one addressable device. When the dialog opens,
 * OnDialogOpened reads the whole device configuration and the device type from the parameters. It
 * exposes only the matching settings section through AUSettings for the view to bind to.
 * AcceptCommand copies that section into a fresh AW2DeviceConfig and hands it back with an OK
 * result under the same "AUSettings" key. CloseCommand returns Cancel with no parameters, and both
 * commands close the dialog through RequestClose.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using SolsaRio.AUSettings;
using SolsaRio.Enums;

namespace RubiconConfigurator.ViewModels
{
    public class AUSettingsDialogViewModel : BindableBase, IDialogAware
    {
        #region IDialogAware members
        public string Title => "Настройки адресного устройства";
        #endregion

        #region private members

        /// <summary>
        /// Holds whichever per-type section of DeviceConfig was chosen on open; it is typed as
        /// object so it can hold any of them.
        /// </summary>
        private object _auSettings;
        private AUType _auType;
        private DelegateCommand _acceptCommand;
        private DelegateCommand _closeCommand;

        #endregion

        #region public members

        /// <summary>
        /// конфигурация адресного устройства
        /// </summary>
        public AW2DeviceConfig DeviceConfig { get; set; }

        /// <summary>
        /// Настройки адресного устройства
        /// </summary>
        public object AUSettings
        {
            // SetProperty raises PropertyChanged only when the value differs, so the view rebinds
            // when a different section is assigned.
            get => _auSettings; set => SetProperty(ref _auSettings, value);
        }
        
        /// <summary>
        /// Тип адресного устройства
        /// </summary>
        public AUType AUType
        {
            get => _auType; set => SetProperty(ref _auType, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public DelegateCommand AcceptCommand  =>
            _acceptCommand ?? (_acceptCommand = new DelegateCommand(accept));

        public DelegateCommand CloseCommand  => 
            _closeCommand ?? (_closeCommand = new DelegateCommand(closeCommand));
        #endregion

        public AUSettingsDialogViewModel()
        {
        }

        /// <summary>
        /// Closing is never vetoed.
        /// </summary>
        public bool CanCloseDialog()
        { 
            return true;
        }

        /// <summary>
        /// Nothing to release; the edited section leaves the dialog only through accept.
        /// </summary>
        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The caller must pass both keys, and DeviceConfig must be non-null for any listed
            // type, since the switch reads a section from it.
            DeviceConfig = parameters.GetValue<AW2DeviceConfig>("AUSettings");
            // Set before the switch, which reads the property rather than the parameter.
            AUType = parameters.GetValue<AUType>("AUType");
            // Selects the single settings section that matches the device type.
            switch (AUType)
            {
                case AUType.A2DPI:
                    AUSettings = DeviceConfig.A2DPI;
                    break;

                case AUType.MPT:
                    AUSettings = DeviceConfig.MPT;
                    break;

                case AUType.AVI:
                    AUSettings = DeviceConfig.AVI;
                    break;

                case AUType.AOPI:
                    AUSettings = DeviceConfig.AOPI;
                    break;

                case AUType.AR1:
                    AUSettings = DeviceConfig.AR1;
                    break;

                case AUType.AR5:
                    AUSettings = DeviceConfig.AR5;
                    break;

                case AUType.ARMINI:
                    AUSettings = DeviceConfig.ARMINI;
                    break;

                case AUType.ATI:
                    AUSettings = DeviceConfig.ATI;
                    break;

                case AUType.IRS:
                    AUSettings = DeviceConfig.IRS;
                    break;

                case AUType.A2RPI:
                    AUSettings = DeviceConfig.A2RPI;
                    break;

                case AUType.ISM1:
                    AUSettings = DeviceConfig.ISM1;
                    break;

                case AUType.ISM2:
                    AUSettings = DeviceConfig.ISM2;
                    break;

                case AUType.ISM220:
                    AUSettings = DeviceConfig.ISM220;
                    break;

                case AUType.A2ISM2:
                    AUSettings = DeviceConfig.A2ISM2;
                    break;

                case AUType.ISM4:
                    AUSettings = DeviceConfig.ISM4;
                    break;

                case AUType.MKZ:
                    AUSettings = DeviceConfig.MKZ;
                    break;

                case AUType.ISM5:
                    AUSettings = DeviceConfig.ISM5;
                    break;

                // For an unlisted type the property keeps what it already held, which is null on a
                // fresh instance.
                default:
                    AUSettings = AUSettings;
                    break;
            }
        }

        #region private methods

        /// <summary>
        /// Returns a new AW2DeviceConfig rather than DeviceConfig and lets SetValue take the edited
        /// section; the receiver reads it under "AUSettings", the key also used on open.
        /// </summary>
        private void accept()
        {
            AW2DeviceConfig temp = new AW2DeviceConfig();
            temp.SetValue(AUSettings);
            DialogParameters dp = new DialogParameters
            {
                { "AUSettings", temp }
            }; 
            // The null-conditional call means nothing happens if no dialog service has subscribed.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, dp));
        }

        private void closeCommand()
        {
            // A Cancel result carries no parameters, so there is no "AUSettings" entry to read.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
        #endregion

        /// <summary>
        /// Raised by both commands; the Prism dialog service closes the window when it fires.
        /// </summary>
        public event Action<IDialogResult> RequestClose;
    }
}

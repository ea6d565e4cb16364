/*
 * Wraps one TCO config as a leaf tree node and gives the UI its use case, additional-parameter
 * checkboxes, description, comment and device commands. Init sets up the config, the status
 * tracker and the use-case list, and builds the checkbox list from the current use case. Update
 * and SelectedUsecase rebuild that list. onChecked writes checkbox state into tmpAdditionalParams,
 * which Apply copies into CFG.AdditionParams, and GetConfigs calls Apply before returning the
 * config. DescriptionName and Comment are stored by CFG.ID through AdditionalParamsManager, and
 * incoming statuses are matched on both ID and serial number.
 */
using Prism.Commands;
using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.Models.Statuses;
using RubiconConfigurator.UI.Statuses;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Data;
using SolsaRio.Enums;
using Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Models
{
    internal class RvoTCO : RubiconVisualObject, IConfig, IGetCFG, IStatus
    {
        TCO cfgField;
        DelegateCommand<string> sendCommandField;
        DelegateCommand<UsecaseView> checkedCommand;
        IEnumerable<ComboBoxItem<TCUsecase>> useCases;
        DelegateCommand showAUSettingsCommand;
        string comment;
        string descriptionName;
        byte address;

        public StatusTrackerBase<RvoTCO> StatusTracker { get; set; }

        public TCO CFG { get => cfgField; set => SetProperty(ref cfgField, value); }

        public ObservableCollection<UsecaseView> AdditionalParams { get; set; }

        public DelegateCommand<string> SendCommand => sendCommandField ?? (sendCommandField = new DelegateCommand<string>(sendCommand));

        public TCUsecase SelectedUsecase
        {
            get { return CFG.Usecase; }
            // Changing the use case gives both CFG and the pending buffer one new zeroed 4-byte
            // array, then rebuilds the checkboxes for the new use case.
            set
            {
                CFG.Usecase = value;
                CFG.AdditionParams = tmpAdditionalParams = new byte[4];
                initAditionalParams();
                RaisePropertyChanged();
            }
        }

        public DelegateCommand<UsecaseView> CheckedCommand => checkedCommand ?? (checkedCommand = new DelegateCommand<UsecaseView>(onChecked));

        public IEnumerable<ComboBoxItem<TCUsecase>> Usecases { get => useCases; set => SetProperty(ref useCases, value); }

        public ushort FileID => CFG.ID;

        public DelegateCommand ShowAUSettingsCommand => showAUSettingsCommand ?? (showAUSettingsCommand = new DelegateCommand(showAUSettings));

        public override Request Request => Request.NONE;

        public string DescriptionName
        {
            // Lookup order is the cached field, then the value stored by AdditionalParamsManager,
            // then CFG.Name. Whichever one is found is cached, so later reads skip the lookups.
            get
            {
                if (string.IsNullOrEmpty(descriptionName))
                {
                    descriptionName = (string)AdditionalParamsManager.GetParam(CFG.ID, "DescriptionName");
                }
                if (string.IsNullOrEmpty(descriptionName))
                {
                    descriptionName = CFG.Name;
                }
                return descriptionName;
            }
            set
            {
                // Besides storing the text, the setter marks the node NOTSAVED.
                AdditionalParamsManager.SaveParam(CFG.ID, value, "DescriptionName");
                SetProperty(ref descriptionName, value);
                ChangeState(ObjectState.NOTSAVED);
            }
        }

        /// <summary>
        /// The getter always derives the address from CFG.ID; the value passed to the setter is
        /// kept only in the backing field.
        /// </summary>
        public byte Address { get => CFG.ID.GetAddressFromSNID(); set => SetProperty(ref address, value); }

        public string Comment
        {
            get
            {
                // Only a non-empty stored comment stays cached; an empty one is looked up again on
                // every read.
                if (string.IsNullOrEmpty(comment))
                {
                    comment = (string)AdditionalParamsManager.GetParam(CFG.ID, "Comment");
                }

                return comment;
            }
            set
            {
                AdditionalParamsManager.SaveParam(CFG.ID, value, "Comment");
                SetProperty(ref comment, value);
            }
        }

        public override ContextMenu ContextMenu
        {
            get
            {
                // The link subtypes are tested before the default case, so plain TCOs get the
                // generic menu.
                switch (CFG)
                {
                    case ScriptLink _:
                        return (ContextMenu)Application.Current.Resources["ScriptLinkMenu"];
                    case AreaLink _:
                        return (ContextMenu)Application.Current.Resources["AreaLinkMenu"];
                    default:
                        return (ContextMenu)Application.Current.Resources["TCOMenu"];
                }
            }
        }

        /// <summary>
        /// Pending additional-parameter bytes; onChecked writes to them and Apply copies them into
        /// CFG.AdditionParams.
        /// </summary>
        byte[] tmpAdditionalParams = new byte[4];

        public RvoTCO(TCO tco, RvoArea parent) : base(parent, ObjectState.NEW)
        {
            Init(tco);
            // Relies on Init having set Name, which is stored under this TCO's key.
            UpdateNameInDictionary();
        }

        /// <summary>
        /// Обновляет данные из базы
        /// </summary>
        public void Update(ConfigObjectBase cfg)
        {
            // A config that is not a TCO leaves CFG null; the parameter rebuild is then skipped,
            // but the use-case change is still raised.
            CFG = cfg as TCO;
            if (CFG != null)
            {
                tmpAdditionalParams = CFG.AdditionParams;
                initAditionalParams();
            }
            RaisePropertyChanged("SelectedUsecase");
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            Apply();
            return new ConfigObjectBase[] { CFG };
        }

        internal void RefreshView()
        {
            RaisePropertyChanged("CFG");
        }

        internal override void Apply()
        {
            CFG.AdditionParams = tmpAdditionalParams;
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            HasChildren = false;
            // A null or non-TCO argument falls back to a new default TCO, so CFG is never null
            // after Init.
            CFG = cfg as TCO ?? new TCO();
            StatusTracker = new TcoStatusTrackerBase(this);
            Usecases = CFG.AllowUseCases.Select(u => new ComboBoxItem<TCUsecase>(u, u.GetString()));

            AdditionalParams = new ObservableCollection<UsecaseView>();

            tmpAdditionalParams = CFG.AdditionParams;
            setDefaultProps();
            initAditionalParams();
        }

        void setDefaultProps()
        {
            // An area link takes its name and icon from the area it points to, not from its own
            // config.
            if (CFG is AreaLink link)
            {
                Name = link.Area.Name;
                ImgUri = new Uri("..\\Images\\AreaDefaultLink.png", UriKind.Relative);
            }
            else
            {
                Name = CFG.Name;
                ImgUri = new Uri("..\\Images\\TcoDefault.png", UriKind.Relative);
            }
        }

        void initAditionalParams()
        {
            // Use cases not listed below leave the list empty, so no checkboxes are shown.
            AdditionalParams.Clear();

            switch (CFG.Usecase)
            {
                case TCUsecase.IndicatorLine:
                    createChecks(0, "Отключить звук", "Выполнить сброс");
                    break;
                case TCUsecase.USO_ST2_PC:
                    createChecks(0, "Задержка взятия", "Задержка тревоги", "Устройство с 24 часовой охраной",
                    "Тихая тревога", "Выдавать неисправности на взятом", "Сигнал проникновение");
                    break;
                case TCUsecase.RELELAYOUTPUT:
                case TCUsecase.AC_PUMPS:
                case TCUsecase.AP1_PUMPS:
                case TCUsecase.EXTINGUISHING:
                case TCUsecase.EXTINGUISHING_PUMPS:
                case TCUsecase.COMBINED_ACTUATOR:
                    createChecks(0, "Звуковой выход", "Выход инвертирован");
                    break;
                case TCUsecase.RLTYPECOMMON:
                    createChecks(0, "Звуковой выход", "Выход инвертирован");
                    // The thirteen reaction flags start at byte 1; createChecks puts the first
                    // eight in bits 0–7 of byte 1 and the last five in bits 0–4 of byte 2.
                    createChecks(1, "Реагировать на \"Пожар 2 (Пожар)\"", "Реагировать на \"Пожар 1 (Внимание)\"",
                    "Реагировать на \"Проникновение\"", "Реагировать на \"Тревогу\"", "Реагировать на \"Задержку тревоги\"",
                      "Реагировать на \"Взятие с задержкой\"", "Реагировать на \"Не готов\"", "Реагировать на \"На охране/Автоматика вкл.\"",
                        "Реагировать на \"Эвакуация\"", "Реагировать на \"Пуск пожаротушения\"", "Реагировать на \"Пуск прошел\"",
                       "Реагировать на \"Неисправность\"", "Реагировать на \"Технологический сигнал\"");
                    break;
                case TCUsecase.KEEPHIM_INDICATOR:
                    createChecks(0, "Звуковой выход");
                    createChecks(1, "Реагировать на \"Пожар 2 (Пожар)\"", "Реагировать на \"Пожар 1 (Внимание)\"",
                    "Реагировать на \"Проникновение\"", "Реагировать на \"Тревогу\"", "Реагировать на \"Задержку тревоги\"",
                      "Реагировать на \"Взятие с задержкой\"", "Реагировать на \"Не готов\"", "Реагировать на \"На охране/Автоматика вкл.\"",
                        "Реагировать на \"Эвакуация\"", "Реагировать на \"Пуск пожаротушения\"", "Реагировать на \"Пуск прошел\"",
                       "Реагировать на \"Неисправность\"", "Реагировать на \"Технологический сигнал\"");
                    break;
                case TCUsecase.KEYREADER:
                    createChecks(0, "Взятие области под охрану", "Снятие области с охраны", "Взять/снять подобласти по уровню доступа");
                    break;
                case TCUsecase.KEYREADER_EXT:
                    // These eleven labels fill bits 0–7 of byte 0 and bits 0–2 of byte 1.
                    createChecks(0, "Взятие области под охрану", "Снятие области с охраны", "Вход в область", "Задержка взятия", "Задержка тревоги", "24ч при взломе",
                        "24ч при удержании", "Тихая тревога", "Режим запрос прохода", "Сигнал проникновение", "Взять/снять подобласти по уровню доступа");
                    break;
                case TCUsecase.KEYREADER_EXT_RL:
                    createChecks(0, "Взятие области под охрану", "Снятие области с охраны", "Режим переключения");
                    break;
                case TCUsecase.SENSOR_NDSC:
                    createChecks(0, "Принудительно", "Без задержки");
                    break;
                case TCUsecase.EVACUATION:
                    createChecks(0, "Только приостанавливать эвакуацию", "Сбрасывать таймер эвакуации", "Только предотвратить пуск");
                    break;
            }
        }

        void showAUSettings()
        {
            // Only addressable analog TCOs have a settings window, so other TCOs do nothing.
            if (!CFG.ID.IsAddrAnalogTCO())
            {
                return;
            }
            RvoAddressWires addrWires = null;

            // KA_200 uses the panel's own address wires, while KA_2 looks up the device on RS485
            // by serial number. Any other type leaves addrWires null, and the null-conditional
            // calls below then do nothing.
            NetDevType kaType = CFG.DeviceID.DeviceType;
            switch (kaType)
            {
                case NetDevType.KA_200:
                    addrWires = PPK.AddressWires;
                    break;
                case NetDevType.KA_2:
                    if (PPK.RS485[CFG.DeviceID.SerialNumber] is RvoKA2 ka2)
                    {
                        addrWires = ka2.AddressWires;
                    }
                    break;
            }

            byte line = CFG.ID.AddrGetLineNumber();
            byte addr = CFG.ID.GetAddressFromSNID();
            var wire = line == 1 ? addrWires?.Wire1 : addrWires?.Wire2;
            var currentAuDev = wire?.AUDevices.FirstOrDefault(w => w.Address == addr);
            wire?.ShowSettingsCommand.Execute(currentAuDev);
        }
        
        void usecaseCtrl_Checked()
        {
            Parent.RaisedChanges(null);
        }

        void createChecks(int byteNumber, params string[] paramsNames)
        {
            // Every checkbox is bound to the config's current AdditionParams array, with its byte
            // index and bit position.
            var outputs = CFG.AdditionParams;
            int bitNum = 0;
            for (int i = 0; i < paramsNames.Length; i++)
            {
                // From the ninth label on, bits continue from 0 in the next byte; for example,
                // label 9 with byteNumber 0 lands in byte 1, bit 0.
                if (i == 8)
                {
                    byteNumber++;
                    bitNum = 0;
                }
                AdditionalParams.Add(new UsecaseView(outputs, byteNumber, bitNum++, paramsNames[i]));
            }
        }

        void onChecked(UsecaseView usecase)
        {
            // Writes the checkbox state into the pending buffer, not directly into the config, and
            // then reports a change.
            usecase.SetValue(tmpAdditionalParams);
            RaisedChanges(null);
        }

        internal override void UpdateNameInDictionary()
        {
            // The key puts the 16-bit ID in the top bits and the serial number below. For example,
            // ID 0x0102 with serial 5 gives 0x0102000000000005.
            AllDevicesNames[(ulong)CFG.ID << 48 | ((ConfigObjectBase)CFG).ObjSNID.SerialNumber] = Name;
        }

        public void ResetStatuses()
        {
            StatusInfo = Hint = string.Empty;
            // Clears the status text and hint and puts back the default name and icon.
            setDefaultProps();
        }

        public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
        {
            foreach (var status in statusesCollection)
            {
                // Both ID and serial number must match. If several statuses match, the last one
                // wins.
                if (status.ObjSNID.ID == CFG.ID
                    && status.ObjSNID.SerialNumber == ((ConfigObjectBase)CFG).ObjSNID.SerialNumber)
                {
                    StatusTracker.ErrorCode = status.ErrorCode;
                    StatusTracker.Status = status.Status;
                }
            }
        }

        void sendCommand(string cmd)
        {
            var command = CMDCODE.NONE;
            // Maps command-parameter strings to command codes; any other string stays NONE and
            // nothing is sent.
            switch (cmd)
            {
                case "Reset":
                    command = CMDCODE.RESET;
                    break;
                case "On":
                    command = CMDCODE.ON;
                    break;
                case "Off":
                    command = CMDCODE.OFF;
                    break;
                case "Disable":
                    command = CMDCODE.DEACTIVATE;
                    break;
                case "Enable":
                    command = CMDCODE.ACTIVATE;
                    break;
                case "Open":
                    command = CMDCODE.OSTS_UPR_OPEN;
                    break;
                case "Block":
                    command = CMDCODE.OSTS_UPR_CLOSE;
                    break;
                case "Release":
                    command = CMDCODE.OSTS_UPR_DE_BLK;
                    break;
            }

            if (command == CMDCODE.NONE)
            {
                return;
            }

            // Manual start is refused for the AC_PUMPS use case; the user is warned and no command
            // goes to the device.
            if (CFG.Usecase == TCUsecase.AC_PUMPS && command == CMDCODE.ON)
            {
                System.Windows.MessageBox.Show("Запрещен запуск АСПТ в ручном режиме!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            PPK.RubiconConnection.Device.SendCommand(CFG, 0, command);
        }
    }
}

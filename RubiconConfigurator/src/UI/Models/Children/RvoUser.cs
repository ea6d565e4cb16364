/*
 * Wraps one user record (`UserDB`) as a node in the configurator tree and exposes its fields to
 * the UI. It exposes flags for each kind of identifier (phone, PIN, touch memory, Wiegand). It
 * keeps two access-level lists in step: `UserAccessLevels`, holding `AccessLevel` objects for
 * display, and `CFG.AccessLevels`, holding their `ushort` IDs. Reading, writing and deleting go
 * through `PPK.RubiconConnection.Device`. `Init` must run before `Update`, because `Update` clears
 * the `UserAccessLevels` collection that `Init` creates. `read` opens a reader dialog and stores
 * the scanned code into the record.
 */
using Prism.Commands;
using RubiconConfigurator.UI.Helpers;
using Shared.Helpers;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using RubiconConfigurator.ViewModels;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace RubiconConfigurator.UI.Models.Children
{
    internal sealed class RvoUser: RubiconVisualObject, IConfig, IGetCFG
    {
        private DelegateCommand _setDefaultPropertiesCommand;
        /// <summary>
        /// The getter returns true whenever a nonzero number is stored, so the backing flag only
        /// matters while the number is 0. For example, ticking the box before typing a number keeps
        /// the flag true with a value of 0. Setting it false also zeroes the number and raises
        /// `CFG` so bindings on its fields refresh.
        /// </summary>
        public bool HasPhoneNumber
        {
            get => CFG.PhoneNumber == 0? _hasPhoneNumber : true;
            set
            {
                if (!value)
                {
                    CFG.PhoneNumber = 0;
                    RaisePropertyChanged(nameof(CFG));
                }
                SetProperty(ref _hasPhoneNumber, value);
            }
        }
        private bool _hasPhoneNumber;


        /// <summary>
        /// Follows the same pattern as `HasPhoneNumber`: a nonzero PIN forces true, and clearing
        /// the flag writes 0 to the PIN.
        /// </summary>
        public bool HasPinCode
        {
            get => CFG.PinCode == 0 ? _hasPinCode : true;
            set
            {
                if (!value)
                {
                    CFG.PinCode = 0;
                    RaisePropertyChanged(nameof(CFG));
                }
                SetProperty(ref _hasPinCode, value);
            }
        }
        private bool _hasPinCode;


        /// <summary>
        /// Follows the same pattern for the touch-memory code.
        /// </summary>
        public bool HasTouchMemory
        {
            get => CFG.TouchMemory == 0 ? _hasTouchMemory : true;
            set
            {
                if (!value)
                {
                    CFG.TouchMemory = 0;
                    RaisePropertyChanged(nameof(CFG));
                }
                SetProperty(ref _hasTouchMemory, value);
            }
        }
        private bool _hasTouchMemory;


        /// <summary>
        /// The flag falls back to the backing field only when both the card code and the facility
        /// code are 0. Clearing it zeroes both.
        /// </summary>
        public bool HasWiegand
        {
            get => CFG.WiegandCardCode == 0 && CFG.WiegandFacilityCode == 0 ? _hasWiegand : true;
            set
            {
                if (!value)
                {
                    CFG.WiegandCardCode = 0;
                    CFG.WiegandFacilityCode = 0;
                    RaisePropertyChanged(nameof(CFG));
                }
                SetProperty(ref _hasWiegand, value);
            }
        }
        private bool _hasWiegand;


        public override bool CanDelete => true;


        /// <summary>
        /// Opening the menu makes `OnPropertyChanged` fill `AccessLevels` with every known level,
        /// and closing it clears that list.
        /// </summary>
        public bool MenuIsOpen
        {
            get => _menuIsOpen;
            set => SetProperty(ref _menuIsOpen, value);
        }
        private bool _menuIsOpen;


        public IEnumerable<AccessLevel> AccessLevels
        {
            get => _accessLevels;
            set => SetProperty(ref _accessLevels, value);
        }
        private IEnumerable<AccessLevel> _accessLevels;


        /// <summary>
        /// The setter also raises `Name` because `Name` is read straight from `CFG`.
        /// </summary>
        public UserDB CFG
        {
            get => _cfg;
            set { SetProperty(ref _cfg, value); RaisePropertyChanged(nameof(Name)); }
        }
        private UserDB _cfg;


        public override ContextMenu ContextMenu => (ContextMenu)System.Windows.Application.Current.Resources["UserMenu"];


        /// <summary>
        /// The getter tolerates a null `CFG`, but the setter writes through it. Each set also
        /// refreshes the entry in `AllUsersNames`.
        /// </summary>
        public override string Name
        {
            get => CFG?.Name;
            set
            {
                CFG.Name = value;
                RaisePropertyChanged(nameof(Name));

                UpdateNameInDictionary();
            }
        }

        public override Request Request => Request.GET_USERS;

        /// <summary>
        /// Built from `PPK.AccessLevels.CFGs` filtered by the IDs in `CFG.AccessLevels`, so it
        /// follows the order of the global list. An ID with no matching level object does not
        /// appear here.
        /// </summary>
        public ObservableCollection<AccessLevel> UserAccessLevels { get; set; }

        public ushort FileID => CFG.Number;

        public DelegateCommand SetDefaultPropertiesCommand => _setDefaultPropertiesCommand ?? (_setDefaultPropertiesCommand = new DelegateCommand(setDefaultProperties));

        public DelegateCommand<AccessLevel> AddAccessLevelForUserCommand => _addAccessLevelForUserCommand ?? (_addAccessLevelForUserCommand = new DelegateCommand<AccessLevel>(addAccessLevelForUser));
        private DelegateCommand<AccessLevel> _addAccessLevelForUserCommand;

        public DelegateCommand<string> ReadCommand => _readCommand ?? (_readCommand = new DelegateCommand<string>(read));
        private DelegateCommand<string> _readCommand;

        public DelegateCommand AddAccessLevel => _addAccessLevel ?? (_addAccessLevel = new DelegateCommand(addAccessLevel));
        private DelegateCommand _addAccessLevel;

        public DelegateCommand<AccessLevel> RemoveAccessLevel => _removeAccessLevel ?? (_removeAccessLevel = new DelegateCommand<AccessLevel>(removeAccessLevel));
        private DelegateCommand<AccessLevel> _removeAccessLevel;

        /// <summary>
        /// Starts in the `NEW` state. `Init` must set `CFG` before `UpdateNameInDictionary` reads
        /// its number.
        /// </summary>
        public RvoUser(UserDB cfg, RvoUsers parent) : base(parent, ObjectState.NEW)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        public RvoUser(ushort number, RvoUsers parent) : this(new UserDB(number, false), parent)
        { }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return new ConfigObjectBase[] { CFG };
        }

        /// <summary>
        /// A null argument leaves everything unchanged. Otherwise the record is replaced and
        /// `UserAccessLevels` is rebuilt in place, so existing bindings to the collection keep
        /// working.
        /// </summary>
        public void Update(ConfigObjectBase cfg)
        {
            if (cfg == null)
                return;

            CFG = cfg as UserDB;
            UserAccessLevels.Clear();

            var acl = PPK.AccessLevels.CFGs.Where(al => CFG.AccessLevels.Contains((ushort)al.ID));
            UserAccessLevels.AddRange(acl);
        }

        /// <summary>
        /// Fills the existing record from the device and saves it to SD. It then runs `Update` on
        /// the same record so the access-level list matches the freshly read IDs.
        /// </summary>
        internal override void ReadConfiguration()
        {
            CFG.DoRead(PPK.RubiconConnection.Device);
            SaveToSD();

            Update(CFG);
            RaisePropertyChanged(nameof(CFG));
            RaisePropertyChanged(nameof(Name));
        }

        /// <summary>
        /// The device delete runs on a background task, and success means `DoDelete` returned null
        /// or an empty string. `Delete()` runs at once without waiting, so the local removal does
        /// not depend on the device result.
        /// </summary>
        internal override Task<bool> RemoveConfiguration()
        {
            var task = Task.Run(() => string.IsNullOrEmpty(CFG.DoDelete(PPK.RubiconConnection.Device)));

            Delete();

            return task;
        }

        /// <summary>
        /// Saves to SD only when the state reports changes. The state becomes `SAVED_WRITED` only
        /// when `DoWrite` returns null or empty; otherwise the state is left as it was.
        /// </summary>
        internal override void WriteConfiguration()
        {
            if (State.HasChanges)
                SaveToSD();

            if (string.IsNullOrEmpty(CFG.DoWrite(PPK.RubiconConnection.Device)))
            {
                ChangeState(ObjectState.SAVED_WRITED);
            }
        }

        /// <summary>
        /// A null argument or a non-`UserDB` configuration produces a fresh `new UserDB(true)`.
        /// </summary>
        protected override void Init(ConfigObjectBase cfg = null)
        {
            CFG = cfg as UserDB ?? new UserDB(true);
            var acl = PPK.AccessLevels.CFGs.Where(al => CFG.AccessLevels.Contains((ushort)al.ID));
            UserAccessLevels = new ObservableCollection<AccessLevel>(acl);

            HasChildren = false;
            ImgUri = new Uri("..\\Images\\User.png", UriKind.Relative);
        }

        /// <summary>
        /// Loads the full level list only while the menu is open, so the list is rebuilt on each
        /// opening.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(MenuIsOpen))
                AccessLevels = MenuIsOpen ? PPK.AccessLevels.CFGs : null;

            base.OnPropertyChanged(args);
        }

        /// <summary>
        /// `result` starts true and is changed only by the callback, which sets it true only for
        /// the Yes button.
        /// </summary>
        protected override bool OnDelete()
        {
            bool result = true;
            DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteLocalPattern, Name), res => result = res.Result == Prism.Services.Dialogs.ButtonResult.Yes,
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);
            return result;
        }

        private void addAccessLevel() => MenuIsOpen = true;

        /// <summary>
        /// Removes the level from the display list and from the ID list. Changes are raised only
        /// when the ID was really present in the record.
        /// </summary>
        private void removeAccessLevel(AccessLevel al)
        {
            if (al == null)
                return;

            if (UserAccessLevels.Contains(al))
                UserAccessLevels.Remove(al);

            if (!CFG.AccessLevels.Contains((ushort)al.ID))
                return;

            CFG.AccessLevels.Remove((ushort)al.ID);

            RaisedChanges(null);
        }

        /// <summary>
        /// The menu closes even when nothing was chosen. A level whose ID is already assigned is
        /// ignored, which keeps both lists free of duplicates.
        /// </summary>
        private void addAccessLevelForUser(AccessLevel cfg)
        {
            MenuIsOpen = false;
            if (cfg == null)
                return;

            if (CFG.AccessLevels.Contains((ushort)cfg.ID))
                return;

            UserAccessLevels.Add(cfg);
            CFG.AccessLevels.Add((ushort)cfg.ID);

            RaisedChanges(null);
        }

        /// <summary>
        /// The command parameter is parsed as a byte and cast to `ReaderSettings`. Unparsable text,
        /// or any interface other than `WIEGAND` and `IBUTTON`, returns without showing a dialog.
        /// </summary>
        private void read(string val)
        {
            if (!byte.TryParse(val, out var rbyte))
                return;

            var readerInterface = (ReaderSettings)rbyte;

            SNID readerId;
            switch (readerInterface)
            {
                case ReaderSettings.WIEGAND:
                    readerId = PPK.CommonSettings.CFG.WiegandReader;
                    break;

                case ReaderSettings.IBUTTON:
                    readerId = PPK.CommonSettings.CFG.IButtonReader;
                    break;

                default:
                    return;
            }

            var comboRds = Utils.GetReaders(PPK);
            var users = PPK.Users.CFGs;
            
            // The current common-settings reader for this interface is passed in as the
            // preselected reader. Nothing changes unless the dialog closes with OK.
            DialogWindowService.ShowReaderDialog(comboRds, users, readerInterface, readerId, res =>
            {
                if (res.Result != Prism.Services.Dialogs.ButtonResult.OK)
                    return;

                var rParams = res.Parameters.GetValue<CardReaderDialogViewModel.SelectedReaderElement>("ReaderElement");

                // The chosen reader is stored as the reader for the interface being read.
                if (readerInterface == ReaderSettings.IBUTTON)
                    PPK.CommonSettings.CFG.IButtonReader = rParams.Reader;
                else
                    PPK.CommonSettings.CFG.WiegandReader = rParams.Reader;
                // The flag is set before the code is written. A true value does not clear
                // anything, and it keeps the field shown even if the scanned code is 0.
                switch (readerInterface)
                {
                    case ReaderSettings.WIEGAND:
                        HasWiegand = true;
                        CFG.Wiegand = (uint)rParams.Code.Value;
                        break;

                    case ReaderSettings.IBUTTON:
                        HasTouchMemory = true;
                        CFG.TouchMemory = rParams.Code.Value;
                        break;

                    default:
                        return;
                }
                // Raised once after the code is written so bindings on the record's fields pick up
                // the new value.
                RaisePropertyChanged(nameof(CFG));
            });
        }

        private void setDefaultProperties()
        {
            CFG.SetDefaultName();
            RaisePropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Key is the user number in the upper 32 bits OR-ed with `ComplexID`. For example, number
        /// 3 with `ComplexID` 7 gives key `0x0000000300000007`.
        /// </summary>
        internal override void UpdateNameInDictionary()
        {
            AllUsersNames[((ulong)CFG.Number << 32) | PPK.ComplexID] = Name;
        }
    }
}

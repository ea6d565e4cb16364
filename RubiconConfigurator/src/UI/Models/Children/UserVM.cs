/*
 * Wraps one User configuration as a node in the device tree, exposing credential flags,
 * access-level editing and card reading to the UI. Access-level membership is kept twice: as
 * ushort IDs in CFG.AccessLevels and as AccessLevel objects in UserAccessLevels for binding. The
 * constructor and OnUpdate rebuild the objects from the panel's access-level configs, and the add
 * and remove commands keep both in step. Each credential flag reports true whenever its code in
 * CFG is nonzero, and clearing a flag zeroes the code. Edits end in RaiseChanges, and name changes
 * also refresh the shared name dictionary keyed by user number and panel ID.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.ViewModels;
using SolsaRio;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Models.Children
{
	/// <summary>
	/// Класс пользователя в дереве
	/// </summary>
	internal sealed class UserVM : RubiconObject<User>, IMultiSelect
	{
		#region Свойства 

		/// <summary>
		/// These backing flags decide the Has* values only while the matching code is zero, so a
		/// field can show as enabled before any value is typed in.
		/// </summary>
		private bool _hasPhoneNumber;
		private bool _hasPinCode;
		private bool _hasTouchMemory;
		private bool _hasWiegand;
		private bool _menuIsOpen;
		private DelegateCommand<AccessLevel> _addAccessLevelForUserCommand;
		private DelegateCommand<AccessLevel> _removeAccessLevel;
		private DelegateCommand _addAccessLevel;
		private DelegateCommand<string> _readCommand;
		private IEnumerable<AccessLevel> _accessLevels;
		private DelegateCommand _setDefaultPropertiesCommand;

		/// <summary>
		/// Команда для установки параметров по умолчанию
		/// </summary>
		public DelegateCommand SetDefaultPropertiesCommand =>
			_setDefaultPropertiesCommand ??= new(setDefaultProperties);

		/// <summary>
		/// Команда для добавления уровня доступа пользователю
		/// </summary>
		public DelegateCommand<AccessLevel> AddAccessLevelForUserCommand =>
			_addAccessLevelForUserCommand ??= new(addAccessLevelForUser);

		/// <summary>
		/// Команда для чтения считывателя
		/// </summary>
		public DelegateCommand<string> ReadCommand =>
			_readCommand ??= new(read);


		/// <summary>
		/// Команда для добавления уровня доступа
		/// </summary>
		public DelegateCommand AddAccessLevel =>
			_addAccessLevel ??= new(this.addAccessLevel);

		/// <summary>
		/// Удаление уровня доступа
		/// </summary>
		public DelegateCommand<AccessLevel> RemoveAccessLevel =>
			_removeAccessLevel ??= new(this.removeAccessLevel);

		/// <summary>
		/// Идентификатор
		/// </summary>
		public override FileIDS FileID => throw new NotSupportedException("У пользователей отсутствуют идентификаторы");

		/// <summary>
		/// Флаг на наличие номера телефона
		/// </summary>
		public bool HasPhoneNumber
		{
			// A nonzero number forces true whatever the stored flag says. With PhoneNumber 0 and
			// _hasPhoneNumber true the result is true, so an empty field stays visible.
			get => CFG.PhoneNumber == 0 ? _hasPhoneNumber : true;
			set
			{
				// Turning the flag off erases the stored value, and raising CFG refreshes bindings
				// to its fields. Turning it on leaves CFG unchanged until a value is entered.
				if (!value)
				{
					CFG.PhoneNumber = 0;
					RaisePropertyChanged(nameof(CFG));
				}
				SetProperty(ref _hasPhoneNumber, value);
			}
		}
		/// <summary>
		/// Флаг на наличие пин кода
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
		/// <summary>
		/// Флаг на наличие ибутона
		/// </summary>
		public bool HasTouchMemory
		{
			get => CFG.TouchMemory == 0 ? _hasTouchMemory : true;
			set
			{
				if (!value)
				{
					CFG.TouchMemory = 0L;
					RaisePropertyChanged(nameof(CFG));
				}
				SetProperty(ref _hasTouchMemory, value);
			}
		}
		/// <summary>
		/// Флаг на наличие карты Wiegand
		/// </summary>
		public bool HasWiegand
		{
			// Wiegand counts as present if either the card code or the facility code is nonzero.
			// The stored flag decides only when both are zero.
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
		/// <summary>
		/// Состояние раскрытия меню контекста
		/// </summary>
		public bool MenuIsOpen
		{
			get => _menuIsOpen;
			set => SetProperty(ref _menuIsOpen, value);
		}

		/// <summary>
		/// Конфигурации уровней доступа
		/// </summary>
		public IEnumerable<AccessLevel> AccessLevels
		{
			get => _accessLevels;
			set => SetProperty(ref _accessLevels, value);
		}

		/// <summary>
		/// Меню
		/// </summary>
		public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["UserMenu"];

		/// <summary>
		/// Имя
		/// </summary>
		public override string Name 
		{
            // The null-conditional yields null instead of throwing while CFG is unset.
            get => CFG?.Name;
            set
            {
                CFG.Name = value;
                RaisePropertyChanged(nameof(Name));
                // Keeps this user's entry in AllUsersNames matching the edited name.
                UpdateNameInDictionary();
            }
		}

		/// <summary>
		/// Уровни доступа пользователя
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<AccessLevel> UserAccessLevels { get; set; }

        public bool AllowMultiSelect => true;

        #endregion

        /// <summary>
        /// UserAccessLevels must exist before init, because init adds to it.
        /// </summary>
        public UserVM(User cfg, Guid ppkid) : base(cfg, ppkid)
		{
			Img = "User.png";
			UserAccessLevels = new System.Collections.ObjectModel.ObservableCollection<AccessLevel>();
			init();
		}

		/// <summary>
		/// Builds a fresh User with the given number for this panel.
		/// </summary>
		public UserVM(ushort number, Guid ppkid) : this(new User(number), ppkid) { }

		/// <summary>
		/// Clears and refills the list so it matches CFG.AccessLevels after the configuration
		/// changes. Stored IDs with no matching config on the panel are simply left out.
		/// </summary>
		protected override void OnUpdate()
		{
			UserAccessLevels.Clear();
			// The ID is cast to ushort to compare with the stored IDs; for example, an access
			// level with ID 5 matches a stored 5.
			var accessLevels = TreeHelper.GetAccessLevelsConfigs(PPKId).Where(al => CFG.AccessLevels.Contains((ushort)al.ID));
			UserAccessLevels.AddRange(accessLevels);
			UpdateNameInDictionary();
		}

		#region Методы

		private void init()
		{
            // Falls back to an empty User so the filter below can read CFG.AccessLevels.
            CFG ??= new User();
            var accessLevels = TreeHelper.GetAccessLevelsConfigs(PPKId).Where(al => CFG.AccessLevels.Contains((ushort)al.ID));
            UserAccessLevels.AddRange(accessLevels);
			UpdateNameInDictionary();
		}


		/// <summary>
		/// Opening the menu loads the panel's access levels, and closing it sets AccessLevels to
		/// null, so the list is fetched fresh on each opening. It is assigned before base raises
		/// the MenuIsOpen change.
		/// </summary>
		protected override void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			if (args.PropertyName == nameof(MenuIsOpen))
			{
				AccessLevels = MenuIsOpen ? TreeHelper.GetAccessLevelsConfigs(PPKId) : null;
			}
			base.OnPropertyChanged(args);
		}

		/// <summary>
		/// Команда для добавления уровня доступа
		/// </summary>
		private void addAccessLevel()
		{
			// Only opens the menu; the chosen item then arrives through
			// AddAccessLevelForUserCommand.
			MenuIsOpen = true;
		}
		/// <summary>
		/// Команда для удаления уровня достуап
		/// </summary>
		/// <param name="al">Уровень доступа</param>
		private void removeAccessLevel(AccessLevel al)
		{
			// A null level is ignored. The display list is trimmed first, and RaiseChanges runs
			// only if CFG really held the ID, so removing an absent level marks nothing changed.
			if (al == null)
				return;

			if (UserAccessLevels.Contains(al))
				UserAccessLevels.Remove(al);

			if (!CFG.AccessLevels.Contains((ushort)al.ID))
				return;
			CFG.AccessLevels.Remove((ushort)al.ID);
			RaiseChanges();
		}
		/// <summary>
		/// Добавление уровня доступа для пользователя
		/// </summary>
		/// <param name="cfg">Уровень доступа</param>
		private void addAccessLevelForUser(AccessLevel cfg)
		{
			// The menu closes before the checks, so picking null or an already assigned level
			// still closes it.
			MenuIsOpen = false;
			if (cfg == null)
				return;

			// Duplicate IDs are rejected, so this path adds each ID to CFG.AccessLevels at most
			// once.
			if (CFG.AccessLevels.Contains((ushort)cfg.ID))
				return;
			UserAccessLevels.Add(cfg);
			CFG.AccessLevels.Add((ushort)cfg.ID);
			RaiseChanges();
		}
		/// <summary>
		/// Команда для чтения считывателя
		/// </summary>
		private void read(string val)
		{
			// The parameter carries the reader type as a number. Text that is not a byte, such as
			// "abc" or "300", does nothing.
			if (!byte.TryParse(val, out var _iter))
				return;
			ReaderType readerInterface = (ReaderType)_iter;
			// No dialog opens when the panel has no reader for this interface.
			var snid = TreeHelper.GetReaderSnid(PPKId, readerInterface);
			if (snid == null)
				return;
			var readers = TreeHelper.GetReaders(PPKId);
			var users = TreeHelper.GetUserConfigs(PPKId);
			// The callback runs when the dialog closes, and only an OK result applies the
			// selection.
			DialogWindowService.ShowReaderDialog(readers, users, readerInterface, snid, res =>
			{
				if (res.Result != ButtonResult.OK)
					return;
				var readerElement =
					res.Parameters.GetValue<CardReaderDialogViewModel.SelectedReaderElement>(
						"ReaderElement");
				// The chosen reader is stored for the panel before the switch, so even unhandled
				// reader types keep it.
				TreeHelper.SetReader(PPKId, readerInterface, readerElement.Reader);
				switch (readerInterface)
				{
					// The flag is set first. If Code is null, the flag stays on and the previous
					// TouchMemory value is kept.
					case ReaderType.IButton:
						HasTouchMemory = true;
						if (readerElement.Code != null)
							CFG.TouchMemory = readerElement.Code.Value;
						break;
					case ReaderType.Wiegand:
						HasWiegand = true;
						if (readerElement.Code != null)
							CFG.Wiegand = (uint)readerElement.Code;
						break;
					// Other reader types return without raising user changes.
					default:
						return;
				}
				RaisePropertyChanged(nameof(CFG));
				RaiseChanges();
			});
		}

		/// <summary>
		/// Lets CFG choose its default name, then refreshes the Name binding and marks the object
		/// changed.
		/// </summary>
		private void setDefaultProperties()
		{
			CFG.SetDefaultName();
			RaisePropertyChanged(nameof(Name));
			RaiseChanges();
		}

        /// <summary>
        /// Обновить имя в словаре
        /// </summary>
        public override void UpdateNameInDictionary()
        {
            // The key puts the user number in the high 32 bits and the panel's complex ID in the
            // low bits; number 3 with complex ID 7 gives 0x0000000300000007.
            AllUsersNames[(ulong)CFG.Number << 32 | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }

        protected override Task<ICmdResponce<User>> readConfiguration() => RubiconConnection.Read.OneUser(CFG.Number);

        protected override async void RemoveConfiguration() => await RubiconConnection.DeleteUser(CFG);

        /// <summary>
        /// The state becomes SAVED_WRITED only when the write succeeds; on failure the state is
        /// left as it was.
        /// </summary>
        public override async void WriteConfiguration()
        {
            var responce = await RubiconConnection.WriteUser(CFG);
            if (responce.IsSuccessful)
                StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        /// <summary>
        /// The node leaves the tree only if AllowDelete permits it.
        /// </summary>
        public override void Delete()
        {
            if (AllowDelete())
                TreeHelper.Remove(PPKId, ID);
        }

        #endregion

    }
}

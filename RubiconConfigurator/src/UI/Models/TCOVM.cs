/*
 * Wraps one TCO config for the configuration tree. It sets the node's name and icon from the
 * config kind, turns the usecase's additional parameter bytes into a list of check items, and
 * sends commands to the device. Check changes collect in a pending byte buffer and reach the
 * config only through ApplyChanges. An area link follows renames of its linked area through a
 * PropertyChanged handler that is attached in init and detached in Delete. Statuses are matched to
 * this object by ID and serial number and handed to its status tracker.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using Prism.Commands;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Annotations;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Statuses;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Models.Statuses;
using SolsaRio.Configurations.Areas;
using SolsaRio.Data;
using RequestStructs;

namespace RubiconConfigurator.UI.Models
{
	/// <summary>
	/// Класс, для представления устройства в дереве конфигурации
	/// </summary>
	internal class TCOVM : RubiconObject<TCO>, IStatus
	{
		/// <summary>
		/// Pending additional parameter bytes edited by the check items; ApplyChanges writes them
		/// into CFG.AdditionParams.
		/// </summary>
		private byte[] _tmpAdditionalParams = new byte[4];
		private DelegateCommand<string> _sendCommand;
		private DelegateCommand<UsecaseView> _checkedCommand;
		private IEnumerable<ComboBoxItem<TCUsecase>> _useCases;
		private DelegateCommand _showAUSettingsCommand;
		private string _comment;
		private string _descriptionName;
		private byte _address;

		/// <summary>
		/// TCOs have no file ID of their own, so any caller that reads this gets
		/// NotSupportedException.
		/// </summary>
		public override FileIDS FileID => throw new NotSupportedException("У ТС отсутствуют идентификаторы");

		public StatusTrackerBase<TCOVM> StatusTracker { get; set; }

		public ObservableCollection<UsecaseView> AdditionalParams { get; set; }

		public DelegateCommand<string> SendCommand => _sendCommand ?? (_sendCommand = new DelegateCommand<string>(sendCommand));

		public TCUsecase SelectedUsecase
		{
			get => CFG.Usecase;
			set
			{
				// A new usecase gives the bits new meanings. So the config and the pending buffer
				// are both set to one new zeroed 4-byte array, and the check list is rebuilt for
				// the new usecase.
				CFG.Usecase = value;
				CFG.AdditionParams = _tmpAdditionalParams = new byte[4];
				initAditionalParams();
				RaisePropertyChanged(nameof(SelectedUsecase));
			}
		}

		public DelegateCommand<UsecaseView> CheckedCommand => _checkedCommand ?? (_checkedCommand = new DelegateCommand<UsecaseView>(onChecked));

		public IEnumerable<ComboBoxItem<TCUsecase>> Usecases
		{
			get { return _useCases; }
			set { SetProperty(ref _useCases, value); }
		}

		public DelegateCommand ShowAUSettingsCommand
		{
			get { return _showAUSettingsCommand ?? (_showAUSettingsCommand = new DelegateCommand(showAUSettings)); }
		}

		public string DescriptionName
		{
			get
			{
				// Loaded from the stored parameters keyed by CFG.ID, falling back to the config
				// name. An empty cache is read again on every get.
				if (string.IsNullOrEmpty(_descriptionName))
					_descriptionName = (string)AdditionalParamsManager.GetParam(CFG.ID, nameof(DescriptionName)) ?? CFG.Name;
				return _descriptionName;
			}
			set
			{
				AdditionalParamsManager.SaveParam(CFG.ID, value, nameof(DescriptionName));
				SetProperty(ref _descriptionName, value);
			}
		}

		public byte Address
		{
			get => CFG.ID.GetAddressFromSNID();
			set { SetProperty(ref _address, value); }
		}

		public string Comment
		{
			get
			{
				if (string.IsNullOrEmpty(_comment))
					_comment = (string)AdditionalParamsManager.GetParam(CFG.ID, nameof(Comment));
				return _comment;
			}
			set
			{
				AdditionalParamsManager.SaveParam(CFG.ID, value, nameof(Comment));
				SetProperty(ref _comment, value);
			}
		}

		public override ContextMenu ContextMenu
		{
			get
			{
				ContextMenu menu;
				// Chosen on each read from the config's runtime kind: script link, area link, or
				// any other TCO.
				switch (CFG)
				{
					case ScriptLink _:
						menu = (ContextMenu)Application.Current.Resources["ScriptLinkMenu"];
						break;
					case AreaLink _:
						menu = (ContextMenu)Application.Current.Resources["AreaLinkMenu"];
						break;
					default:
						menu = (ContextMenu)Application.Current.Resources["TCOMenu"];
						break;
				}

				return menu;
			}
		}

		public TCOVM(TCO cfg, Guid ppkid)
			: base(cfg, ppkid)
		{
			init();
		}

		public sealed override void UpdateNameInDictionary()
		{
			// The key puts the ID in the top 16 bits and ORs in the serial number below. For
			// example, ID 0x0102 with serial 5 gives 0x0102000000000005.
			AllDevicesNames[(((ulong)CFG.ID << 48) | CFG.ObjSNID.SerialNumber)] = Name;
		}

		public void ResetStatuses()
		{
			// Clears the status texts, then setDefaultProps restores the name and icon.
			StatusInfo = Hint = string.Empty;
			setDefaultProps();
		}

		public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
		{
			foreach (var status in statusesCollection)
			{
				// Only statuses for this object's ID and serial number are applied. If several
				// match, the tracker keeps the last one in the sequence.
				if (status.ObjSNID.ID != CFG.ID || status.ObjSNID.SerialNumber != CFG.ObjSNID.SerialNumber)
					continue;

				StatusTracker.ErrorCode = status.ErrorCode;
				StatusTracker.Status = status.Status;
			}
		}

		[NotifyPropertyChangedInvocator]
		protected override void OnUpdate() => RaisePropertyChanged(nameof(SelectedUsecase));

		#region Private

		private void init()
		{
			StatusTracker = new TcoStatusTrackerBase(this);
			// Created here because initAditionalParams, called below, clears and fills it.
			AdditionalParams = new ObservableCollection<UsecaseView>();

			UpdateNameInDictionary();

			if (CFG is AreaLink linkArea)
			{
				// The panel is found by the linked device's serial number and the area by its ID.
				// If either is missing, no handler is attached and the link does not follow
				// renames.
				var ppk = TreeHelper.GetPPKBySerialNumber(linkArea.DeviceID.SerialNumber);
				var area = ppk?.AreasVm[linkArea.Area.AreaID];
				if (area != null)
					area.PropertyChanged += LinkArea_PropertyChanged; //слушаем когда изменится областть, к которой приметалось локальное ТС
			}
			else if (CFG == null)
				CFG = new TCO();

			Usecases = CFG.AllowUseCases.Select(u => new ComboBoxItem<TCUsecase>(u, u.GetString()));

			_tmpAdditionalParams = CFG.AdditionParams;
			initAditionalParams();
			setDefaultProps();
		}

		private void LinkArea_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a Name change of the linked area matters. The new name is copied into both this
			// node and its config, and CFG is raised so views bound to the config refresh.
			if (!e.PropertyName.Equals(nameof(Name)))
				return;

			var area = (AreaVM)sender;
			Name = CFG.Name = area.Name;
			RaisePropertyChanged(nameof(CFG));
		}

		public void RefreshView() => RaisePropertyChanged(nameof(CFG));

		public override void ApplyChanges()
		{
			// Commits the pending parameter bytes to the config and moves the object to the
			// SAVED_WRITED state.
			CFG.AdditionParams = _tmpAdditionalParams;
			StateContext.ChangeState(ObjectState.SAVED_WRITED);
		}

		private void setDefaultProps()
		{
			switch (CFG)
			{
				case AreaLink _:
					Name = CFG.Name;
					Img = "AreaDefaultLink.png";
					break;
				case ScriptLink _:
					Name = CFG.Name;
					Img = "ScriptLink.png";
					break;
				default:
					Name = CFG.Name;
					Img = "TcoDefault.png";
					break;
			}
		}

		private void initAditionalParams()
		{
			// The list is rebuilt from scratch; a usecase not handled below leaves it empty.
			AdditionalParams.Clear();
			switch (CFG.Usecase)
			{
				case TCUsecase.RESET_INPUT:
					createChecks(0, "Отключить звук", "Выполнить сброс");
					break;
				case TCUsecase.ALARM_INPUT:
					createChecks(0, "Задержка взятия", "Задержка тревоги", "Устройство с 24 часовой охраной", "Тихая тревога", "Выдавать неисправности на взятом", "Сигнал проникновение");
					break;
				case TCUsecase.FIRE1_OUTPUT:
				case TCUsecase.FIRE2_OUTPUT:
				case TCUsecase.EVACUATION_OUTPUT:
				case TCUsecase.ALARM_OUTPUT:
				case TCUsecase.FAILURE_OUTPUT:
				case TCUsecase.EXTINGUISH_OUTPUT:
				case TCUsecase.ARM_OUTPUT:
				case TCUsecase.UNIVERSAL_OUTPUT:
					createChecks(0, "Звуковой выход", "Выход инвертирован");
					// The universal output also gets the 13 reaction flags starting at byte 1,
					// which createChecks spreads over bytes 1 and 2.
					if (CFG.Usecase == TCUsecase.UNIVERSAL_OUTPUT)
						createChecks(1,
							"Реагировать на \"Пожар 2 (Пожар)\"",
							"Реагировать на \"Пожар 1 (Внимание)\"",
							"Реагировать на \"Проникновение\"",
							"Реагировать на \"Тревогу\"",
							"Реагировать на \"Задержку тревоги\"",
							"Реагировать на \"Взятие с задержкой\"",
							"Реагировать на \"Не готов\"",
							"Реагировать на \"На охране/Автоматика вкл.\"",
							"Реагировать на \"Эвакуация\"",
							"Реагировать на \"Пуск пожаротушения\"",
							"Реагировать на \"Пуск прошел\"",
							"Реагировать на \"Неисправность\"",
							"Реагировать на \"Технологический сигнал\"");
					break;
				case TCUsecase.ANNUNCIATOR:
					createChecks(0, "Звуковой выход");
					createChecks(1,
						"Реагировать на \"Пожар 2 (Пожар)\"",
						"Реагировать на \"Пожар 1 (Внимание)\"",
						"Реагировать на \"Проникновение\"",
						"Реагировать на \"Тревогу\"",
						"Реагировать на \"Задержку тревоги\"",
						"Реагировать на \"Взятие с задержкой\"",
						"Реагировать на \"Не готов\"",
						"Реагировать на \"На охране/Автоматика вкл.\"",
						"Реагировать на \"Эвакуация\"",
						"Реагировать на \"Пуск пожаротушения\"",
						"Реагировать на \"Пуск прошел\"",
						"Реагировать на \"Неисправность\"",
						"Реагировать на \"Технологический сигнал\"");
					break;
				case TCUsecase.READER:
					createChecks(0, "Взятие области под охрану", "Снятие области с охраны", "Взять/снять подобласти по уровню доступа");
					break;
				case TCUsecase.ACCESS_POINT:
					createChecks(0,
						"Взятие области под охрану",
						"Снятие области с охраны",
						"Вход в область",
						"Задержка взятия",
						"Задержка тревоги",
						"24ч при взломе",
						"24ч при удержании",
						"Тихая тревога",
						"Режим запрос прохода",
						"Сигнал проникновение",
						"Взять/снять подобласти по уровню доступа");
					break;
				case TCUsecase.BUTTON_ARM:
					createChecks(0, "Взятие области под охрану", "Снятие области с охраны", "Режим переключения");
					break;
				case TCUsecase.REMOTE_CONTROL_INPUT:
					createChecks(0, "Принудительно", "Без задержки");
					break;
				case TCUsecase.LAUNCH_CANCELED_INPUT:
					createChecks(0, "Только приостанавливать эвакуацию", "Сбрасывать таймер эвакуации", "Только предотвратить пуск");
					break;
			}
		}

		/// <summary>
		/// An address device is edited through the wire that holds it (the panel's or a KA2's),
		/// which opens the settings dialog and marks itself changed.
		/// </summary>
		private void showAUSettings()
		{
			// The address device is looked up by panel, the config's device ID, and the line
			// number and address taken from the TCO's ID.
			var au = TreeHelper.GetAU(PPKId, CFG.DeviceID, CFG.ID.AddrGetLineNumber(), CFG.ID.GetAddressFromSNID());
			var ppk = TreeHelper.GetPPK(PPKId);
			// Searches both wires of the panel's address wires and of each KA2 on RS485. If no
			// device was found, the predicate fails everywhere, wire is null and nothing opens.
			var wire = new[] { ppk.AddressWiresVm }.Concat(ppk.RS485.Children.OfType<Objects.SU.KA2VM>().Select(k => k.AddressWires))
				.SelectMany(w => new[] { w.Wire1, w.Wire2 }).FirstOrDefault(w => au != null && w.AUDevices.Contains(au));
			wire?.ShowSettingsCommand.Execute(au);
		}

		private void usecaseCtrl_Checked()
		{

		}

		/// <summary>
		/// Each name becomes one check item at position j within a byte. After the eighth name,
		/// items move to the next byte at position 0, and this happens only once. For example, 13
		/// names starting at byte 1 fill positions 0..7 of byte 1 and 0..4 of byte 2.
		/// </summary>
		private void createChecks(int byteNumber, params string[] paramsNames)
		{
			var addParams = CFG.AdditionParams;
			for (int i = 0, j = 0; i < paramsNames.Length; i++)
			{
				AdditionalParams.Add(new UsecaseView(addParams, byteNumber, j++, paramsNames[i]));
				if (i != 7) continue;
				byteNumber++;
				j = 0;
			}
		}

		private void onChecked(UsecaseView usecase)
		{
			// The clicked item writes into the pending buffer, not straight into the config;
			// ApplyChanges commits it later.
			usecase.SetValue(_tmpAdditionalParams);
			RaiseChanges();
		}

		private void sendCommand(string cmd)
		{
			// An unknown command string leaves code at 0, and the method returns without sending.
			CMDCODE code = 0;
			switch (cmd)
			{
				case "Reset":
					code = CMDCODE.CMDCODE_RESET;
					break;
				case "On":
					code = CMDCODE.CMDCODE_TURN_ON;
					break;
				case "Off":
					code = CMDCODE.CMDCODE_TURN_OFF;
					break;
				case "Disable":
					code = CMDCODE.CMDCODE_DISABLE;
					break;
				case "Enable":
					code = CMDCODE.CMDCODE_ENABLE;
					break;
				case "Open":
					code = CMDCODE.ACCODE_OPEN_DOOR;
					break;
				case "Block":
					code = CMDCODE.ACCODE_BLOCK;
					break;
				case "Release":
					code = CMDCODE.ACCODE_RELEASE;
					break;
			}
			if (code == 0)
				return;

			// Turning on an extinguishing output by hand is refused with a warning; any other
			// known command is sent for this TCO.
			if (CFG.Usecase == TCUsecase.EXTINGUISH_OUTPUT && code == CMDCODE.CMDCODE_TURN_ON)
			{
				MessageBox.Show("Запрещен запуск АСПТ в ручном режиме!", "Внимание!", MessageBoxButton.OK,
					MessageBoxImage.Hand);
			}
			else
				RubiconConnection.SendCommand(CFG, 0, code);
		}
		#endregion

		public override void Delete()
		{
			if (!AllowDelete())
				return;

			// Before removal, an area link detaches its rename handler so the linked area stops
			// updating the deleted link.
			if (CFG is AreaLink areaLinc)
			{
				var ppk = TreeHelper.GetPPK(PPKId);
				var area = ppk?.AreasVm[areaLinc.Area.AreaID];
				if (area != null)
					area.PropertyChanged -= LinkArea_PropertyChanged;
			}

			TreeHelper.Remove(PPKId, ID);
		}
	}
}

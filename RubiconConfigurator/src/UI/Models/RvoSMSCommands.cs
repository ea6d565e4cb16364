using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.RVOEx;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio.Configurations;
using SolsaRio.Configurations.SMS;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Enums.Flags.Constants;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRioControls.Helpers;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models
{
	/// <summary>
	/// Представление объекта комманд.
	/// </summary>
	internal sealed class RvoSMSCommands : RubiconVisualObject, IConfig, IGetCFG
	{

		#region Fields

		/// <summary>
		/// Команды пользователей.
		/// </summary>
		private SMSCommands _cfg;

		/// <summary>
		/// Делегат команды добавления смс команды в лист.
		/// </summary>
		private DelegateCommand _addSmsCommand;

		/// <summary>
		/// Делегат команды редактирования смс команды.
		/// </summary>
		private DelegateCommand<SmsCommandView> _editSMSCommand;

		/// <summary>
		/// Делегат команды удаления смс комманды из конфига и из листа команд.
		/// </summary>
		private DelegateCommand<SmsCommandView> _removeSmsCommand;

		/// <summary>
		/// Коллекция смс команд на клиенте.
		/// </summary>
		private ObservableCollection<SmsCommandView> _smsCommands;

		#endregion Fields



		#region Properties

		/// <summary>
		/// Делегат команды добавления смс команды в лист.
		/// </summary>
		public DelegateCommand AddSMSCommand => _addSmsCommand ?? (_addSmsCommand = new DelegateCommand(this.addSmsCmd));
		/// <summary>
		/// Passing null opens the same dialog for a new command; the view is built lazily once and
		/// then reused for every binding.
		/// </summary>
		public DelegateCommand<SmsCommandView> EditSMSCommand => _editSMSCommand ?? (_editSMSCommand = new DelegateCommand<SmsCommandView>(this.editSMSCommand));
		public DelegateCommand<SmsCommandView> RemoveSmsCommand => _removeSmsCommand ?? (_removeSmsCommand = new DelegateCommand<SmsCommandView>(this.removeSmsCommand));
		public ObservableCollection<SmsCommandView> SmsCommands { get => _smsCommands; set => SetProperty(ref _smsCommands, value); }
		public SMSCommands CFG { get => _cfg; set => SetProperty(ref _cfg, value); }

		/// <summary>
		/// ID файла команд.
		/// </summary>
		public ushort FileID => 4864;
		public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["BaseContextMenu"];
		public override Request Request => Request.SET_SMS_COMMANDS;

		#endregion Properties



		#region Constructors

		public RvoSMSCommands(RvoPPK parent)
			: this(new SMSCommands(), parent) { }
		public RvoSMSCommands(SMSCommands cfg, RvoPPK parent)
			: base(parent, ObjectState.NEW) {
			Init(cfg);
			UpdateNameInDictionary();
		}

		#endregion Constructors



		#region Methods

		/// <summary>
		/// Инит конфигов объекта смс команд.
		/// </summary>
		/// <param name="cfg"></param>
		protected override void Init(ConfigObjectBase cfg = null) {
			// A config of any other type, or null, is replaced with an empty SMSCommands, so CFG
			// is never null after Init.
			CFG = cfg as SMSCommands ?? new SMSCommands();
			ImgUri = new Uri("..\\Images\\Sms.png", UriKind.Relative);
			Name = Notifications.Sms;
			HasChildren = false;
			initSmsCommands();
		}

		/// <summary>
		/// Инит коллекции смс команд на клиенте.
		/// </summary>
		private void initSmsCommands() {
			// LoadData runs before Commands is read so the client list mirrors the loaded
			// commands; calling it again on Update rebuilds the list from scratch.
			CFG.LoadData();
			SmsCommands = new ObservableCollection<SmsCommandView>(CFG.Commands.Select(c => {
				var view = new SmsCommandView { KeyWord = c.Pattern, CommandName = c.EvCode.GetString(), SmsCommand = c };
				// Area ID 16384 is treated as "any area", which has no device, so the device name
				// is forced to "Нет" without looking it up.
				if (c.Area.ID.Equals((ushort)16384)) {
					view.AreaName = "Любая область";
					view.TcoName = "Нет";
				} else {
					// An area ID missing from the panel's areas gives null here; the row then
					// shows the ID in hex, e.g. ID 26 shows as "Неизвестная область1A".
					var area = PPK.Areas[c.Area.ID] as RvoArea;
					if (area == null) {
						view.AreaName = $"Неизвестная область{c.Area.ID:X}";
						view.TcoName = "Нет";
					} else {
						view.AreaName = area.Name;
						// Only devices that are direct children of the area are searched; the
						// first with a matching ID wins and none gives "Нет".
						var tco = area.Children.OfType<RvoTCO>().FirstOrDefault(t => t.CFG.ID == c.TC.ID);
						view.TcoName = tco != null ? $"{tco.CFG.Name} / {tco.CFG.DeviceName}" : "Нет";
					}
				}
				return view;
			}));
		}

		/// <summary>
		/// Добавление новой смс комманды в список.
		/// </summary>
		private void addSmsCmd() {
			// A null view tells the properties dialog to create a new command rather than edit
			// one.
			editSMSCommand(null);
		}

		/// <summary>
		/// Откртыть окно свойств СМС команды и сохранить изменения.
		/// </summary>
		/// <param name="smsCmd"></param>
		private void editSMSCommand(SmsCommandView smsCmd) {
			DialogWindowService.ShowSMSCommandPropsDialog(PPK.Areas.CFGs, smsCmd, onSmsCommandDialogClosed);
		}

		/// <summary>
		/// Сохранить изменения в СМС команде, когда закрыто окно свойств.
		/// </summary>
		/// <param name="res"></param>
		private void onSmsCommandDialogClosed(IDialogResult res) {
			// Any result other than OK, including closing the window, discards the edit and marks
			// nothing as changed.
			if (res.Result != ButtonResult.OK)
				return;

			var smsCmdView = res.Parameters.GetValue<SmsCommandView>("SMSCommand");
			// An edited command is already in the config and was changed in place, so only a new
			// one is appended; adding it again would duplicate it in both lists.
			if (!CFG.Commands.Contains(smsCmdView.SmsCommand)) {
				CFG.Commands.Add(smsCmdView.SmsCommand);
				SmsCommands.Add(smsCmdView);
			}
			// Changes are raised for both new and edited commands so the object is tracked as
			// unsaved.
			RaisedChanges();
		}

		/// <summary>
		/// Удаление смс комманды из конфига и из листа окманд.
		/// </summary>
		/// <param name="smsCmdView"></param>
		private void removeSmsCommand(SmsCommandView smsCmdView) {
			// Views whose command is not in the config are ignored, so a stale or repeated remove
			// does not flag a change.
			if (smsCmdView == null || !CFG.Commands.Contains(smsCmdView.SmsCommand))
				return;

			CFG.Commands.Remove(smsCmdView.SmsCommand);
			SmsCommands.Remove(smsCmdView);
			RaisedChanges();
		}

		internal override void Apply() {
			// SaveData writes the client-side edits back into the config's stored data before it
			// is packed into a file.
			CFG.SaveData();
		}

		public void Update(ConfigObjectBase cfg) {
			CFG = this.GetInitCFG<SMSCommands>(cfg);
			initSmsCommands();
		}

		public override object Clone() {
			// The clone is a new SMSCommands built from a copy of the data, not a new visual
			// object.
			return new SMSCommands(Utils.CloneData(CFG));
		}

		public override IEnumerable<ConfigObjectBase> GetConfigs() {
			return new ConfigObjectBase[] { CFG };
		}

		internal override IFilepackable GetFile() {
			return new SMSCommandsFile(CFG);
		}

		internal override void UpdateNameInDictionary() {
			// The key combines the SMS-commands tag with the panel's ID so each panel keeps its
			// own name entry.
			AllDevicesNames[(ulong)DeviceProfilesTag.SMS_COMMANDS | PPK.ComplexID] = Name;
		}
		#endregion Methods
	}
}

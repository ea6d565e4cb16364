/*
 * Backs a dialog that edits one SMS command. OnDialogOpened builds the area list with a leading
 * any-area entry, takes the passed SmsCommandView or creates one, and fills the keyword, area, TCO
 * and command selections from its SMSCommand. Choosing an area resets the TCO to the shared empty
 * item and rebuilds the TCO list, which is built once per area and cached. Choosing a TCO resets
 * the command to 0. Accept validates, writes the selections back into the SMSCommand and display
 * names into the view, then closes with OK and that same view under "SMSCommand".
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.SMS;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRioControls.Helpers;
using SolsaRioControls.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolsaRioControls.ViewModels
{
	public class SMSCommandDialogViewModel : BindableBase, IDialogAware
	{
		/// <summary>
		/// Set only by OnDialogOpened, so _smsCommand and accept can be used only after the dialog
		/// has opened.
		/// </summary>
		private SmsCommandView _smsCommandView { get; set; }
		private SMSCommand _smsCommand => _smsCommandView.SmsCommand;

		public string Title { get; } = "Добавление команды";
		public event Action<IDialogResult> RequestClose;

		public IEnumerable<Area> Areas => _areas;

		public string KeyWord { get => _keyWord; set => SetProperty(ref _keyWord, value); }
		public DelegateCommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new DelegateCommand(accept));
		public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(cancel));
		/// <summary>
		/// Setting SelectedTCO also zeroes SelectedCommand, so a new area clears both the TCO and
		/// the command; the raised change makes bindings re-read TCOs for the new area.
		/// </summary>
		public Area SelectedArea { get => _selectedArea; set { SetProperty(ref _selectedArea, value); SelectedTCO = _empty; RaisePropertyChanged(nameof(TCOs)); } }
		public CMDCODE SelectedCommand { get => _selectedCommand; set => SetProperty(ref _selectedCommand, value); }
		public IEnumerable<ComboBoxItem<TCO>> TCOs
		{
			get
			{
				if (SelectedArea == null)
					return null;

				// Each area's list is built once and reused, so later reads return the same item
				// objects that SelectedTCO may already hold.
				if (_tcosCache.ContainsKey(SelectedArea))
					return _tcosCache[SelectedArea];

				// The shared _empty item heads every area's list, so SelectedArea's setter can
				// select it whatever the area.
				List<ComboBoxItem<TCO>> tcos = new List<ComboBoxItem<TCO>> { _empty };
				// Item text is "Name / DeviceName"; accept later copies this text into TcoName.
				tcos.AddRange(SelectedArea.TCOs.Select(t => new ComboBoxItem<TCO>(t, t.Name + " / " + t.DeviceName)));
				_tcosCache.Add(SelectedArea, tcos);
				return _tcosCache[SelectedArea];
			}
		}
		/// <summary>
		/// The command is zeroed before the new TCO is stored, so any TCO change forces the command
		/// to be chosen again.
		/// </summary>
		public ComboBoxItem<TCO> SelectedTCO { get => _selectedTCO; set { SelectedCommand = 0; SetProperty(ref _selectedTCO, value); } }

		public bool CanCloseDialog() => true;

		public void OnDialogClosed() { }

		public void OnDialogOpened(IDialogParameters parameters)
		{
			// The first entry stands for any area; its ID is what gets stored when it is chosen.
			_areas = new List<Area> { new Area(SMSCommand.ANY_AREA_ID) { Name = "Любая область" } };
			_areas.AddRange(parameters.GetValue<IEnumerable<Area>>("Areas"));

			// Without a "SMSCommand" parameter a fresh SmsCommandView is edited and returned on
			// accept.
			_smsCommandView = parameters.GetValue<SmsCommandView>("SMSCommand") ?? new SmsCommandView();
			_tcosCache = new Dictionary<Area, IEnumerable<ComboBoxItem<TCO>>>();

			KeyWord = _smsCommand.Pattern;
			// If no entry matches the stored area ID, SelectedArea stays null, TCOs returns null
			// and the next line leaves SelectedTCO null.
			SelectedArea = _areas.Find(a => a.AreaID.Equals(_smsCommand.Area.ID));
			// Runs after SelectedArea, whose setter has just put _empty in place, so a matching
			// stored TC replaces it.
			SelectedTCO = TCOs?.FirstOrDefault(t => t.Value.ID.Equals(_smsCommand.TC.ID));
			// Must come after SelectedTCO, because the TCO setter zeroes SelectedCommand.
			SelectedCommand = _smsCommand.EvCode;

			RaisePropertyChanged("Areas");
		}

		private List<Area> _areas;
		private Area _selectedArea;

		private Dictionary<Area, IEnumerable<ComboBoxItem<TCO>>> _tcosCache;
		private ComboBoxItem<TCO> _selectedTCO;
		private readonly ComboBoxItem<TCO> _empty = new ComboBoxItem<TCO>(new TCO(), "Нет");

		private CMDCODE _selectedCommand;

		private DelegateCommand _acceptCommand;
		private DelegateCommand _cancelCommand;
		private string _keyWord;

		private void accept()
		{
			if (validate())
			{
				_smsCommandView.KeyWord = KeyWord;
				// Names are copied only after validate has passed, so the view's display text
				// always matches what was written into the SMSCommand.
				_smsCommandView.AreaName = SelectedArea.Name;
				_smsCommandView.TcoName = SelectedTCO.Name;
				_smsCommandView.CommandName = SelectedCommand.GetString();

				DialogParameters p = new DialogParameters();
				p.Add("SMSCommand", _smsCommandView);
				RequestClose?.Invoke(new DialogResult(ButtonResult.OK, p));
			}
		}

		private bool validate()
		{
			if (string.IsNullOrEmpty(KeyWord))
			{
				MessageBox.Show(Resources.EnterSMSKeyWord, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}

			if (SelectedCommand == 0)
			{
				MessageBox.Show(Resources.SelectSMSCommand, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}

			// A command whose area is gone opens with no area chosen.
			if (SelectedArea == null)
			{
				MessageBox.Show("Выберите область", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}

			// Validation also writes the chosen values into the SMSCommand; it only happens once
			// the checks have passed.
			_smsCommand.Pattern = KeyWord;
			_smsCommand.Area.ID = SelectedArea.AreaID;
			// An item with no TCO clears both TC.ID and TC.ND; a real TCO replaces only the ID and
			// leaves ND as it was.
			if (SelectedTCO.Value == null)
			{
				_smsCommand.TC.ID = 0;
				_smsCommand.TC.ND = 0;
			}
			else
			{
				_smsCommand.TC.ID = SelectedTCO.Value.ID;
			}
			_smsCommand.EvCode = SelectedCommand;

			return true;
		}

		private void cancel() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
	}
}

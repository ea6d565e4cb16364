/*
 * Backs a dialog where the user ticks areas or scripts, and it returns the IDs of the ticked ones.
 * OnDialogOpened turns either an "Areas" or a "Scripts" parameter into checkable ushort items in
 * TCOs, switching TCOType to TCO_SCRIPT for scripts. Accept returns the checked IDs under the key
 * that matches that type.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RubiconConfigurator.ViewModels
{
	public class AddTCODialogViewModel : BindableBase, IDialogAware
	{
		public string Title { get; } = "Рубикон Конфигуратор";
		public event Action<IDialogResult> RequestClose;

		public IEnumerable<ComboBoxItem<ushort>> PPKs { get => _ppks; set => SetProperty(ref _ppks, value); }
		public TCOType TCOType { get => _tcoType; set => SetProperty(ref _tcoType, value); }
		public ObservableCollection<ComboBoxItem<ushort>> TCOs
		{
			get => _areas;
			set => SetProperty(ref _areas, value);
		}

		public DelegateCommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new DelegateCommand(accept));
		public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(close));

		public AddTCODialogViewModel()
		{
			// PPKs holds a single item with value 0; nothing else in this class changes it.
			PPKs = new List<ComboBoxItem<ushort>> { new ComboBoxItem<ushort>(0, "Текущий выбор") };
		}

		private void accept()
		{
			// The query is deferred, so IsChecked is read when the receiver enumerates the result,
			// not at this line.
			IEnumerable<ushort> areas = TCOs.Where(a => a.IsChecked).Select(e => e.Value);
			DialogParameters p = new DialogParameters();
			// The result key follows TCOType, so a dialog opened with "Scripts" answers under
			// "Scripts" and any other under "Areas".
			p.Add(TCOType == TCOType.TCO_SCRIPT ? "Scripts" : "Areas", areas);
			RequestClose?.Invoke(new DialogResult(ButtonResult.OK, p));
		}

		private void close() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));

		private IEnumerable<ComboBoxItem<ushort>> _ppks;

		private ObservableCollection<ComboBoxItem<ushort>> _areas;

		private DelegateCommand _acceptCommand;
		private DelegateCommand _closeCommand;
		private TCOType _tcoType;

		public bool CanCloseDialog() => true;

		public void OnDialogClosed() { }

		public void OnDialogOpened(IDialogParameters parameters)
		{
			// "Areas" wins if both keys are present; with neither, TCOs stays null and TCOType
			// keeps its default.
			if (parameters.ContainsKey("Areas"))
			{
				IEnumerable<ComboBoxItem<ushort>> areas = parameters.GetValue<IEnumerable<Area>>("Areas").Select(a => new ComboBoxItem<ushort>(a.AreaID, a.Name));
				TCOs = new ObservableCollection<ComboBoxItem<ushort>>(areas);
			}
			else if (parameters.ContainsKey("Scripts"))
			{
				TCOType = TCOType.TCO_SCRIPT;
				IEnumerable<ComboBoxItem<ushort>> scripts = parameters.GetValue<IEnumerable<Script>>("Scripts").Select(s => new ComboBoxItem<ushort>(s.ID, s.Name));
				TCOs = new ObservableCollection<ComboBoxItem<ushort>>(scripts);
			}
		}
	}
}

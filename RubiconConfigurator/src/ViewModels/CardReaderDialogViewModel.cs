/*
 * Backs a dialog that reads a key or card code from a chosen reader. OnDialogOpened lists the
 * readers behind a "none" entry with SNID(0, 0), sets the title from the reader type and starts
 * reading when a default reader is given. readCode clears the code, registers OnReadCodeCommand
 * with ApplicationCommands.OnReadCode and starts a thread that animates Loading until a code
 * arrives. onReadCode filters events by reader and extracts the code, and OnReadCode posts the
 * outcome to the dispatcher captured at construction. Accept returns the SelectedReaderElement
 * under "ReaderElement"; closing unregisters and aborts the thread.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using SolsaRio.Configurations.Users;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using SolsaRio.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace RubiconConfigurator.ViewModels
{
	using LogEvent = RequestStructs.LogEvent;

	public class CardReaderDialogViewModel : BindableBase, IDialogAware
	{
		private Thread _threadWaiting;
		private readonly Dispatcher _dispatcher;

		public CardReaderDialogViewModel()
		{
			// Captured on the constructing thread, so OnReadCode's updates to Element and Info run
			// on that thread.
			_dispatcher = Dispatcher.CurrentDispatcher;
		}

		public string Loading { get => _loading; set => SetProperty(ref _loading, value); }
		public string Info { get => _info; set => SetProperty(ref _info, value); }
		public string Title { get; private set; }
		public event Action<IDialogResult> RequestClose;
		public IEnumerable<User> Users { get; set; }
		public IEnumerable<ComboBoxItem<SNID>> Readers { get => _readers; set => SetProperty(ref _readers, value); }
		public ComboBoxItem<SNID> SelectedReader
		{
			get => _selectedReader;
			set
			{
				SetProperty(ref _selectedReader, value);
				Element.Reader = value.Value;
				// ID 0 is the inserted "none" entry; Code is set to 0 rather than null so the
				// Waiting loop ends, and reading stops.
				if (value.Value.ID == 0)
				{
					Element.Code = 0;
					stopListening();
					Info = "Выберите считыватель";
				}
			}
		}
		public SelectedReaderElement Element { get => _element; set => SetProperty(ref _element, value); }
		/// <summary>
		/// canRead is true only when Code is 0 (a failed or cleared read, not null while waiting)
		/// and a real reader is selected.
		/// </summary>
		public DelegateCommand ReadCodeCommand =>
			_readCodeCommand ?? (_readCodeCommand =
				new DelegateCommand(readCode, canRead)
					.ObservesProperty(() => Element.Code)
					.ObservesProperty(() => SelectedReader.Value));

		public DelegateCommand<LogEvent> OnReadCodeCommand => _onReadCodeCommand ?? (_onReadCodeCommand = new DelegateCommand<LogEvent>(onReadCode));
		public DelegateCommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new DelegateCommand(accept, canAccept).ObservesProperty(() => Element.Code));
		public DelegateCommand CancelCommand => _cancelComand ?? (_cancelComand = new DelegateCommand(cancel));
		public bool IsAutoClose { get => _isAutoClose; set => SetProperty(ref _isAutoClose, value); }

		public bool CanCloseDialog() => true;

		public void OnDialogClosed()
		{
			stopListening();

			if (_threadWaiting != null)
			{
				_threadWaiting.Abort();
			}
		}

		private void stopListening() => ApplicationCommands.OnReadCode.UnregisterCommand(OnReadCodeCommand);

		public class SelectedReaderElement : BindableBase
		{
			private string _codeString;
			private ulong? _code;

			public ReaderType ReaderSettings { get; set; }
			public SNID Reader { get; set; }

			public ulong? Code
			{
				get => _code;
				set
				{
					// Null leaves CodeString unchanged, and so does a reader type with no case
					// below.
					SetProperty(ref _code, value);
					if (value != null)
					{
						switch (ReaderSettings)
						{
							case ReaderType.Wiegand:
								CodeString = SolsaRio.Utils.Utils.GetWiegand26String(value.Value);
								break;
							case ReaderType.Wiegand44:
								CodeString = SolsaRio.Utils.Utils.GetWiegand44String(value.Value);
								break;
							case ReaderType.IButton:
								CodeString = SolsaRio.Utils.Utils.GetIButtonString(value.Value);
								break;
						}
					}
				}
			}
			public string CodeString { get => _codeString; set => SetProperty(ref _codeString, value); }
		}

		public void OnDialogOpened(IDialogParameters parameters)
		{
			List<ComboBoxItem<SNID>> readers = parameters.GetValue<IEnumerable<ComboBoxItem<SNID>>>("Readers").ToList();
			// ID 0 marks "none"; SelectedReader's setter and OnDialogOpened use it to stop or skip
			// reading.
			readers.Insert(0, new ComboBoxItem<SNID>(new SNID(0, 0), "Нет"));
			Readers = readers;
			Users = parameters.GetValue<IEnumerable<User>>("Users");

			Element = new SelectedReaderElement { ReaderSettings = parameters.GetValue<ReaderType>("ReaderInterface") };

			switch (Element.ReaderSettings)
			{
				case ReaderType.IButton:
					Title = "Считать код iButton";
					break;
				case ReaderType.Wiegand:
					Title = "Считать код Wiegand 26";
					break;
				// Only IButton and Wiegand are accepted here; any other type throws before the
				// reader is set.
				default: throw new ArgumentException($"ReaderInterface: '{Element.ReaderSettings}' is not supported.");
			}

			Element.Reader = parameters.GetValue<SNID>("DefaultReader");
			SelectedReader = Readers.FirstOrDefault(r => r.Value.ID == Element.Reader.ID);
			// A default reader starts reading at once; otherwise the dialog waits for a reader to
			// be chosen.
			if (Element.Reader.ID != 0)
				readCode();
			else
				Info = "Выберите считыватель";
		}

		private DelegateCommand _readCodeCommand;
		private DelegateCommand _acceptCommand;
		private DelegateCommand _cancelComand;
		private DelegateCommand<LogEvent> _onReadCodeCommand;
		private SelectedReaderElement _element;
		private ComboBoxItem<SNID> _selectedReader;
		private IEnumerable<ComboBoxItem<SNID>> _readers;
		private string _info;
		private string _loading;
		private bool _isAutoClose;

		private void listen() => ApplicationCommands.OnReadCode.RegisterCommand(OnReadCodeCommand);

		private bool canRead() => Element?.Code == 0 && SelectedReader.Value.ID != 0;

		private void readCode()
		{
			// Null is the waiting state: Waiting loops while Code has no value, and both canRead
			// and canAccept are false.
			Element.Code = null;

			if (_threadWaiting != null && _threadWaiting.IsAlive)
				_threadWaiting.Abort();

			_threadWaiting = new Thread(Waiting);
			// Unregistering first keeps the command registered once, even when reads are repeated.
			stopListening();
			listen();
			_threadWaiting.Start();
		}

		private void Waiting()
		{
			int i = 1;
			StringBuilder info = new StringBuilder();
			switch (Element.ReaderSettings)
			{
				case ReaderType.IButton:
					info.Append("Приложите контактный ключ к считывателю");
					break;
				case ReaderType.Wiegand:
				case ReaderType.Wiegand44:
					info.Append("Приложите бесконтактную карту к считывателю");
					break;
			}

			Info = info.ToString();
			// The loop ends once any code, 0 included, is set. Trace: i starts at 1 and each 500
			// ms pass adds a dot; after the fifth dot i reaches 6, so Loading is cleared and the
			// cycle of 1 to 5 dots repeats every 2.5 s.
			while (!Element.Code.HasValue)
			{
				Loading += ".";
				i++;
				Thread.Sleep(500);
				if (i == 6)
				{
					i = 1;
					Loading = string.Empty;
				}
			}
		}

		private void onReadCode(LogEvent ev)
		{
			ulong code = 0;
			string error = string.Empty;
			// IButton is the default, so an unrecognised event with no error counts as an iButton
			// read of code 0.
			ReaderType readerSettings = ReaderType.IButton;

			// Only events whose source matches the selected reader in both ID and serial number
			// are handled.
			if (ev.SnidSrc.ID != Element.Reader.ID || ev.SnidSrc.SerialNumber != Element.Reader.SerialNumber)
				return;

			byte[] ex = new byte[8];
			Array.Copy(ev.AdditionParams, 0, ex, 0, ex.Length <= ev.AdditionParams.Length ? ex.Length : ev.AdditionParams.Length);

			switch (ev.Command)
			{
				case CMDCODE.ACCODE_IBUTTON_READ:
					readerSettings = ReaderType.IButton;
					code = ev.GetIButtonFromAdditional(out error);
					break;
				case CMDCODE.ACCODE_WIEGAND26_READ:
					readerSettings = ReaderType.Wiegand;
					code = ev.GetWiegandFromAdditional(out error);
					break;
				case CMDCODE.ACCODE_WIEGAND44_READ:
					readerSettings = ReaderType.Wiegand44;
					code = ev.GetWiegandFromAdditional(out error);
					break;
				default:
					// A user number from 1 to 65534 means the identifier is already bound to that
					// user, so the error names them.
					if (ev.Command != CMDCODE.NOCOMMAND && ev.UserNum > 0 && ev.UserNum < 65535)
					{
						User u = Users.First(uu => uu.Number == ev.UserNum);
						error = $"Ошибка чтения кода! Идентификатор уже привязан к пользователю {u.Name}: '{u.Number}'";
					}
					break;
			}

			OnReadCode(readerSettings, code, error);
		}

		public void OnReadCode(ReaderType readerSettings, ulong code, string error)
		{
			// Three outcomes, all of which give Code a value and so end Waiting: a type mismatch
			// sets 0 and a mismatch message, an error sets 0 and the error text, and success
			// stores the code and may auto-accept.
			if (string.IsNullOrEmpty(error) && readerSettings != Element.ReaderSettings)
				_dispatcher.BeginInvoke(new Action(() =>
				{
					Element.Code = 0;
					string info = string.Empty;

					switch (Element.ReaderSettings)
					{
						case ReaderType.IButton:
							info = $"Тип идентификатора не соответствует iButton!";
							break;
						case ReaderType.Wiegand:
							info = $"Тип идентификатора не соответствует Wiegand 26!";
							break;
						case ReaderType.Wiegand44:
							info = $"Тип идентификатора не соответствует Wiegand 42!";
							break;
					}

					Info = info;
				}));
			else if (!string.IsNullOrEmpty(error))
				_dispatcher.BeginInvoke(new Action(() =>
				{
					Element.Code = 0;
					Info = error;
				}));
			else
				_dispatcher.BeginInvoke(new Action(() =>
				{
					Element.Code = code;
					Info = string.Empty;
					if (IsAutoClose)
						accept();
				}));
		}

		/// <summary>
		/// Only a nonzero code can be accepted; null while waiting and 0 after a failed read are
		/// both refused.
		/// </summary>
		private bool canAccept() => !(Element?.Code == null || Element.Code == 0);

		private void accept()
		{
			DialogParameters d = new DialogParameters();
			d.Add("ReaderElement", Element);
			RequestClose?.Invoke(new DialogResult(ButtonResult.OK, d));
		}

		private void cancel() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
	}
}

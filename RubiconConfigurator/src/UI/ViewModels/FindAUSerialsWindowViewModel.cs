/*
 * Searches for address units on one wire of a panel and lets the user pick which found serial
 * numbers to return. Opening the dialog reads the search parameters, subscribes to the event
 * service's result and state events, and starts the search. Each result batch is appended on the
 * captured dispatcher and counted against the serials already known, while state events drive
 * IsSearching and the info text. Closing stops a running search and unsubscribes; AcceptCommand
 * returns the selected elements and CloseCommand returns Cancel.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using SolsaRio;
using SolsaRio.SNIDs;
using System.Linq;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using System.Windows.Threading;
using System;

namespace RubiconConfigurator.UI.ViewModels
{
    public class FindAUSerialsWindowViewModel : BindableBase, IDialogAware
    {
        #region Implementation of IDialogAware
        public event Action<IDialogResult> RequestClose;
        #endregion


        private ObservableCollection<SNIDElement> _findedAUDevices;
        /// <summary>
        /// Dispatcher of the thread that created the view model; result events are marshalled onto
        /// it before the bound collection changes.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// {0} receives the total found so far, {1} the number not in SearchParams.ExistAUs.
        /// </summary>
        private readonly string _textInfoPattern = "Найденные устройства: {0} (новых {1})";

        #region Properties

        #region SearchParams Property

        private AUSearchingParams _searchParams;

        public AUSearchingParams SearchParams
        {
            get { return _searchParams; }
            set { SetProperty(ref _searchParams, value); }
        }
        #endregion

        #region Commands Properties

        private DelegateCommand _accept;
        public DelegateCommand AcceptCommand => _accept ?? (_accept = new DelegateCommand(accept));

        private DelegateCommand _startSearch;
        public DelegateCommand StartSearchCommand => _startSearch ?? (_startSearch = new DelegateCommand(startSearch));

        private DelegateCommand _stopSearchCommand;
        public DelegateCommand StopSearchCommand => _stopSearchCommand ?? (_stopSearchCommand = new DelegateCommand(stopSearch));

        private DelegateCommand _closeCommand;
        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(close));
        #endregion

        #region Properties

        #region InfoProperty

        private string _info;

        public string Info
        {
            get { return _info; }
            set { SetProperty(ref _info, value); }
        }
        #endregion

        #region CheckAllProperty

        private bool _checkAll;

        public bool CheckAll
        {
            get => _checkAll;
            // Applies the value to every element found so far; elements added later keep the
            // selection they were created with. FindedAUDevices must exist, which OnDialogOpened
            // ensures.
            set
            {
                foreach (var serialElement in FindedAUDevices)
                {
                    serialElement.IsSelected = value;
                }

                SetProperty(ref _checkAll, value);
            }
        }
        #endregion

        public string Title => "Поиск адресных устройств";

        #region FindedAUTextInfo
        private string _findedAUTextInfo;

        public string FindedAUTextInfo
        {
            get => _findedAUTextInfo;
            set => SetProperty(ref _findedAUTextInfo, value);
        }
        #endregion

        public IDeviceConnection DeviceConnection { get; set; }

        #region FindedAUDevices Property
        public ObservableCollection<SNIDElement> FindedAUDevices
        {
            get => _findedAUDevices;
            set => SetProperty(ref _findedAUDevices, value);
        }
        #endregion

        #region IsSearching
        private bool _isSearching;

        public bool IsSearching
        {
            get => _isSearching;
            set => SetProperty(ref _isSearching, value);
        }
        #endregion

        /// <summary>
        /// Found serials not listed in SearchParams.ExistAUs; reset on open and by stopSearch.
        /// </summary>
        private int _newAUDevicesCount;
        private readonly EventService _eventService = EventService.GetEventService();
        #endregion

        #endregion

        public FindAUSerialsWindowViewModel()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }


        #region Implementation of IDialogAware

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
            // Stopping first sends the stop request while IsSearching still reflects a running
            // search; unsubscribing afterwards keeps later events from reaching this closed view
            // model.
            stopSearch();
            _eventService.OnNewSerialsFinded -= onSerialsFinded;
            _eventService.FindStateChanged -= rubiconConnection_FindStateChanged;
        }


        public void OnDialogOpened(IDialogParameters parameters)
        {
            SearchParams = parameters.GetValue<AUSearchingParams>("SearchAUsParams");
            DeviceConnection = SearchParams.Connection;
            // Handlers are subscribed before the search starts, so early result or state events
            // are not missed.
            _eventService.OnNewSerialsFinded += onSerialsFinded;
            _eventService.FindStateChanged += rubiconConnection_FindStateChanged;
            FindedAUDevices = new ObservableCollection<SNIDElement>();
            _newAUDevicesCount = 0;
            startSearch();
        }

        #endregion

        /// <summary>
        /// IsSearching follows the reported state. When the search ends it is set false before
        /// stopSearch runs, so no stop request is sent and only the new-device counter is reset.
        /// </summary>
        private void rubiconConnection_FindStateChanged(bool state, ulong id)
        {
            IsSearching = state;
            if (state)
            {
                Info = "Идёт поиск адресных устройств. Дождитесь окончания";
            }
            else
            {
                stopSearch();
                Info = "Поиск окончен";
            }
        }

        /// <summary>
        /// A search still running is stopped on the panel, on the wire it was started on; the
        /// new-device counter is reset.
        /// </summary>
        private void stopSearch()
        {
            if (IsSearching)
            {
                IsSearching = false;
                // Uses the same first serial that startSearch computed.
                DeviceConnection.StopFindSerials(0, (ushort)((SearchParams.WireNumber + 9) << 12), SearchParams.HID.ComplexID);
            }
            _newAUDevicesCount = 0;
        }
        /// <summary>
        /// Does nothing while a search is reported running; IsSearching is set by FindStateChanged,
        /// not here. The list is cleared but the new-device counter is not. The first serial is the
        /// wire number plus 9 shifted left 12 bits, so wire 1 gives 10 &lt;&lt; 12 = 40960
        /// (0xA000).
        /// </summary>
        private async void startSearch()
        {
            if (IsSearching) return;
            Info = "Инициализация поиска...";
            FindedAUDevices.Clear();
            var beginSNID = (ushort)((SearchParams.WireNumber + 9) << 12);
            await DeviceConnection.StartFindSerials(0, beginSNID, SearchParams.HID.ComplexID);
        }
        /// <summary>
        /// Dispatcher.Invoke blocks the raising thread until the collection and text are updated. A
        /// batch of 3 serials, one already in ExistAUs, on an empty list ends with 3 found and 2
        /// new.
        /// </summary>
        private void onSerialsFinded(ulong id, RequestStructs.GetSerialsResponce getSerialsResponce)
        {
            _dispatcher.Invoke(() =>
            {
                var elements = getSerialsResponce.Serials.Select(snid => new SNIDElement(snid, true));
                foreach (SNIDElement element in elements)
                {
                    FindedAUDevices.Add(element);
                    if (!SearchParams.ExistAUs.Contains(element.SerialNumber))
                    {
                        _newAUDevicesCount++;
                    }

                    // Rewritten after every element, so the final text covers the whole batch.
                    FindedAUTextInfo = string.Format(_textInfoPattern, FindedAUDevices.Count.ToString(), _newAUDevicesCount.ToString());
                }
            });
        }
        private void accept()
        {
            // Where is lazy, so the receiver sees the IsSelected flags as they are when it
            // enumerates, not as they were when accept ran.
            var selectedFindedAdresses = FindedAUDevices.Where(au => au.IsSelected);
            DialogParameters parameters = new DialogParameters()
            {
                {"NewAUDevices", selectedFindedAdresses }
            };
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }
        private void close()
        {
            // Returns Cancel without parameters, so no found serials are passed back.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
    }
}

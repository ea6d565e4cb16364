/*
 * Lets the user pick items from a panel's network devices, or from the address units on one of its
 * wires, and queue them for adding, then hands the queue back through a Prism dialog result.
 * OnDialogOpened loads the panel's devices and areas and sets the mode. onSelectedChanged and the
 * SelectedAU setter fill DeviceTCOs with checkable elements, built once per device or unit and
 * then reused from a cache. Checking an element queues a TCOVM in TCOs and, outside Script mode,
 * under the area selected at that moment; unchecking or RemoveTCOCommand takes it out of TCOs.
 * confirm returns the queue, and ConfirmCommand stays disabled while TCOs is empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extensions;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Children;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Utils;
using Utils = SolsaRio.Utils.Utils;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.Models.Objects;

namespace RubiconConfigurator.UI.ViewModels
{
    internal class AddTCOWindowViewModel : BindableBase, IDialogAware
    {
        #region Implementation of IDialogAware

        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// ConfirmCommand reads this through ObservesCanExecute, which re-queries it whenever
        /// PropertyChanged is raised with this name, so each change to TCOs is followed by
        /// RaisePropertyChanged(nameof(_canClose)).
        /// </summary>
        private bool _canClose => TCOs is not null && TCOs.Any();

        #endregion

        /// <summary>
        /// Items queued per target area, filled only outside Script mode; each list keeps the order
        /// its items were checked in and is passed whole to the caller by confirm.
        /// </summary>
        private readonly Dictionary<AreaVM, List<TCOVM>> _tcoDictionary = new Dictionary<AreaVM, List<TCOVM>>();

        /// <summary>
        /// The TCOVM queued for each checked element, so unchecking removes that exact item.
        /// </summary>
        private readonly Dictionary<CheckableElement, TCOVM> _checkedTCOs = new Dictionary<CheckableElement, TCOVM>();

        #region Properties

        /// <summary>
        /// Panel id read from the dialog parameters; it resolves the panel, the HID of the selected
        /// device and each new TCOVM.
        /// </summary>
        private Guid _ppkid;

        #region GridVisibilityProperty

        private Visibility _gridVisibility;

        public Visibility GridVisibility
        {
            get => _gridVisibility;
            set => SetProperty(ref _gridVisibility, value);
        }

        #endregion

        #region AddressWiresVisibilityProperty

        private Visibility _addressWiresVisibility;

        public Visibility AddressWiresVisibility
        {
            get => _addressWiresVisibility;
            set => SetProperty(ref _addressWiresVisibility, value);
        }
        #endregion

        public string Title { get; private set; }

        #region Areas Property

        private IEnumerable<AreaVM> _areas;

        #endregion

        #region NetDevices Property

        private IEnumerable<NetDeviceVM> _netDevices;
        #endregion

        #region SelectedSU
        private RubiconVisualObjectBase _selected;
        #endregion

        /// <summary>
        /// Elements built per network device configuration, so their checked state survives
        /// switching to another device and back.
        /// </summary>
        private readonly Dictionary<ConfigObjectBase, ObservableCollection<CheckableElement>> _tcoNetDevicesCache;
        /// <summary>
        /// Elements built per address unit, from GetTCOsBySis with the wire number in effect when
        /// that unit was first selected.
        /// </summary>
        private readonly Dictionary<SNElement, ObservableCollection<CheckableElement>> _tcoAUCache;
        private ObservableCollection<CheckableElement> _selectedNetDeviceTCOs;

        #region SelectedAreaVm

        private AreaVM _selectedAreaVm;

        public AreaVM SelectedAreaVm
        {
            get => _selectedAreaVm;
            set => SetProperty(ref _selectedAreaVm, value);
        }
        #endregion

        #region AUDevice
        private IEnumerable<SNElement> _auDevices;
        #endregion

        #region SelectedAU

        private SNElement _selectedAU;

        #endregion

        #region SelectedTCO

        private CheckableElement _selectedTCO;

        public CheckableElement SelectedTCO
        {
            get => _selectedTCO;
            set => SetProperty(ref _selectedTCO, value);
        }

        #endregion

        #region TCOs Property

        private ObservableCollection<TCOVM> _tcos;

        public ObservableCollection<TCOVM> TCOs
        {
            get => _tcos;
            set => SetProperty(ref _tcos, value);
        }

        #endregion

        #region MultiAreaSelectMode Property

        private TCOSelectMode _multiAreaSelectMode;

        public TCOSelectMode MultiAreaSelectMode
        {
            get => _multiAreaSelectMode;
            set => SetProperty(ref _multiAreaSelectMode, value);
        }

        #endregion
        #endregion

        #region ConfigProperties

        public ObservableCollection<CheckableElement> DeviceTCOs
        {
            get => _selectedNetDeviceTCOs;
            set => SetProperty(ref _selectedNetDeviceTCOs, value);
        }

        public IEnumerable<SNElement> AUDevices
        {
            get => _auDevices;
            set => SetProperty(ref _auDevices, value);
        }

        public SNElement SelectedAU
        {
            get => _selectedAU;
            set
            {
                // A null unit, as set by onSelectedChanged when a wire is chosen, leaves
                // DeviceTCOs as it is and only clears the selection.
                if (value != null)
                {
                    if (_tcoAUCache.ContainsKey(value))
                        DeviceTCOs = _tcoAUCache[value];
                    else
                    {
                        // SelectedSU must be a WireVM here, or the cast throws; onSelectedChanged
                        // stores the wire in SelectedSU before exposing its units in AUDevices.
                        var tcos = Utils.GetTCOsBySis(value, ((WireVM)SelectedSU).WireNumber);
                        DeviceTCOs = new(createCheckableElements(tcos));
                        _tcoAUCache.Add(value, DeviceTCOs);
                    }
                }
                // DeviceTCOs is already replaced by the time the selection change is announced.
                SetProperty(ref _selectedAU, value);
            }
        }

        public RubiconVisualObjectBase SelectedSU
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public IEnumerable<AreaVM> Areas
        {
            get => _areas;
            set => SetProperty(ref _areas, value);
        }

        public IEnumerable<NetDeviceVM> NetDevices
        {
            get => _netDevices;
            set => SetProperty(ref _netDevices, value);
        }

        /// <summary>
        /// Configurations of every item already placed in any area; a deferred query, so each
        /// enumeration walks the areas' current children again.
        /// </summary>
        public IEnumerable<TCO> ExistsTCOs { get; private set; }

        public DelegateCommand<TCOVM> RemoveTCOCommand { get; set; }

        #endregion

        #region Commands

        private DelegateCommand _confirmCommand;

        public DelegateCommand ConfirmCommand =>
            _confirmCommand ?? (_confirmCommand = new DelegateCommand(confirm).ObservesCanExecute(() => _canClose));

        private DelegateCommand _cancelCommand;

        public DelegateCommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new DelegateCommand(сancel));

        public DelegateCommand<RubiconVisualObjectBase> OnSelectedChanged { get; set; }

        public DelegateCommand<CheckableElement> ElementChecked { get; set; }
        #endregion

        public AddTCOWindowViewModel()
        {
            _tcoNetDevicesCache = new();
            _tcoAUCache = new();
            DeviceTCOs = new ObservableCollection<CheckableElement>();


            OnSelectedChanged = new DelegateCommand<RubiconVisualObjectBase>(onSelectedChanged);

            ElementChecked = new DelegateCommand<CheckableElement>(elementChecked);

            RemoveTCOCommand = new DelegateCommand<TCOVM>(removeTCO);
        }

        #region Implementation of IDialogAware

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            _ppkid = parameters.GetValue<Guid>("PPKGuid");

            var ppk = _ppkid.GetPPK();
            NetDevices = ppk.GetDevices();

            MultiAreaSelectMode = parameters.GetValue<TCOSelectMode>("TcoSelectMode");

            // Areas is copied to a list, while ExistsTCOs below stays a lazy query over it.
            Areas = ppk.AreasVm.Children.ToList();

            var areasTCO = Areas.SelectMany(a => a.Children);
            ExistsTCOs = from tco in areasTCO select tco.CFG;
            TCOs = new ObservableCollection<TCOVM>();

            // Only OneArea sets SelectedAreaVm, to the first area (First throws if the panel has
            // none); Script sets neither it nor Title, and any other value throws.
            switch (MultiAreaSelectMode)
            {
                case TCOSelectMode.MultiArea:
                    Title = "Добавление ТС в области";
                    break;
                case TCOSelectMode.OneArea:
                    SelectedAreaVm = Areas.First();
                    Title = "Добавление ТС в область: " + SelectedAreaVm.Name;
                    break;
                case TCOSelectMode.Script:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The address-unit list stays hidden until a wire is selected.
            AddressWiresVisibility = Visibility.Collapsed;
        }

        #endregion

        /// <summary>
        /// Builds one element per TCO for the device in SelectedSU, stamping each TCO with that
        /// device's HID so it can be compared with placed items and carried into a TCOVM.
        /// </summary>
        private IEnumerable<CheckableElement> createCheckableElements(IEnumerable<TCO> tcos)
        {
            List<CheckableElement> elements = new();
            HID hid = _ppkid.GetHID(SelectedSU);

            foreach (TCO tco in tcos)
            {
                // The TCO objects passed in are modified in place.
                tco.DeviceID = hid;
                var element = new CheckableElement(tco.GetFirstName(), tco.ID, false, true);

                // Outside Script mode, an item whose ID, device type and serial number match one
                // already placed is shown checked and disabled, so it cannot be queued a second
                // time.
                if (MultiAreaSelectMode != TCOSelectMode.Script)
                    if (ExistsTCOs.FirstOrDefault(
                            existTco =>
                                existTco.ID == tco.ID && existTco.DeviceID.DeviceType == tco.DeviceID.DeviceType &&
                                existTco.DeviceID.SerialNumber == tco.DeviceID.SerialNumber) is not null)
                    {
                        element.IsEnabled = false;
                        element.IsChecked = true;
                        // The area is looked up by ID alone, so the first area holding any item
                        // with that ID gives the label; with no match the label stays unset.
                        var area = Areas.FirstOrDefault(a => a[tco.ID] is not null);
                        if (area is not null)
                        {
                            element.Area = area.Name;
                        }
                    }

                element.TCO = tco;

                elements.Add(element);
            }

            return elements;
        }
        #region MessageOperations

        /// <summary>
        /// SelectedSU is stored first because createCheckableElements and the SelectedAU setter
        /// both read it.
        /// </summary>
        private void onSelectedChanged(RubiconVisualObjectBase obj)
        {
            SelectedSU = obj;

            switch (obj)
            {
                case NetDeviceVM ndvm:
                {
                    if (_tcoNetDevicesCache.ContainsKey(ndvm.CFG))
                        DeviceTCOs = _tcoNetDevicesCache[ndvm.CFG];
                    else
                    {
                        var tcos = Utils.GetSystemTCOs(ndvm.CFG).ToList();
                        DeviceTCOs = new ObservableCollection<CheckableElement>(createCheckableElements(tcos));
                        _tcoNetDevicesCache.Add(ndvm.CFG, DeviceTCOs);
                    }
                    AddressWiresVisibility = Visibility.Collapsed;
                    break;
                }
                // A wire shows its address units instead; the unit selection and element list are
                // cleared until a unit is picked through SelectedAU. Any other object type only
                // updates SelectedSU.
                case WireVM wvm:
                    AddressWiresVisibility = Visibility.Visible;
                    AUDevices = wvm.CFG.AUDevices;
                    SelectedAU = null;
                    DeviceTCOs = null;
                    break;
            }
        }

        /// <summary>
        /// Queues or dequeues the element's TCO according to obj.IsChecked, and keeps obj in
        /// SelectedTCO so removeTCO can uncheck it again in Script mode.
        /// </summary>
        private void elementChecked(CheckableElement obj)
        {
            SelectedTCO = obj;
            if (obj.IsChecked)
            {
                TCOVM tco = new TCOVM(obj.TCO, _ppkid)
                {
                    Name = obj.Name
                };

                // In Script mode the grid is hidden after a check and shown again by removeTCO,
                // and confirm returns only the first queued item.
                if (MultiAreaSelectMode == TCOSelectMode.Script)
                {
                    GridVisibility = Visibility.Collapsed;
                }
                else
                {
                    // The key is the area selected at check time; Dictionary rejects a null key,
                    // so SelectedAreaVm must be set in the other modes.
                    if (!_tcoDictionary.ContainsKey(SelectedAreaVm))
                        _tcoDictionary.Add(SelectedAreaVm, new List<TCOVM>());
                    _tcoDictionary[SelectedAreaVm].Add(tco);
                }

                TCOs.Add(tco);
                // Indexer assignment overwrites an earlier entry for the same element instead of
                // throwing.
                _checkedTCOs[obj] = tco;
                RaisePropertyChanged(nameof(_canClose));
            }
            else
            {
                // The item queued for this element is removed; without one, the first item with an
                // equal name is used. If no item matches, null reaches removeTCO, where
                // Remove(null) does nothing.
                TCOVM tco = _checkedTCOs.TryGetValue(obj, out TCOVM mapped)
                    ? mapped
                    : TCOs.FirstOrDefault(t => t.Name.Equals(obj.Name));
                _checkedTCOs.Remove(obj);
                removeTCO(tco);
                RaisePropertyChanged(nameof(_canClose));

            }

        }

        /// <summary>
        /// Also bound to RemoveTCOCommand; removing an item not in TCOs changes nothing. In Script
        /// mode it shows the grid again and unchecks the element last handled by elementChecked,
        /// which SelectedTCO must hold.
        /// </summary>
        private void removeTCO(TCOVM tco)
        {
            TCOs.Remove(tco);
            RaisePropertyChanged(nameof(_canClose));
            if (MultiAreaSelectMode == TCOSelectMode.Script)
            {
                GridVisibility = Visibility.Visible;
                SelectedTCO.IsChecked = false;
            }
        }


        #endregion

        #region Operations
        private void confirm()
        {
            DialogParameters parameters = new DialogParameters();
            // Outside Script mode the caller gets the TCOVMs plus the per-area lists; in Script
            // mode only the configuration of the first queued item, where First needs the
            // non-empty TCOs that _canClose requires.
            if (MultiAreaSelectMode != TCOSelectMode.Script)
            {
                parameters.Add("TCO", TCOs.AsEnumerable());
                // The target area of each one: the area selected when it was checked.
                parameters.Add("AreaTCOs", _tcoDictionary);
            }
            else
                parameters.Add("TCO", TCOs.First().CFG);

            DialogResult dr = new DialogResult(ButtonResult.OK, parameters);
            RequestClose?.Invoke(dr);
        }

        private void сancel()
        {
            // Closes with no parameters, so nothing queued is passed back.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
        #endregion
    }
}

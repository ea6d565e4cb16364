/*
 * Edits one address loop (loop 1 or 2) of a panel or a KA2. The loop's AU devices are kept both in
 * the observable AUDevices list the view binds to and in CFG.AUDevices, and each add, remove,
 * clear or search result is applied to both. ApplyChanges copies AUDevices back into the
 * configuration before a write, so the displayed order is what gets stored. Selecting a device
 * fills RelatedAreas with the panel areas that contain it, and ShowStatuses takes the loop's state
 * from a status list. The RaiseChanges override also notifies OnRaiseChanges subscribers and flags
 * duplicate addresses after an address edit.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RequestStructs;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Statuses;
using RubiconConfigurator.UI.Statuses;
using SolsaRio;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models.Children
{
    sealed class WireVM : RubiconObject<WireSettings>, IStatus
    {
        static readonly string _defaultUri = "AddressWire.png";
        /// <summary>
        /// Holds one area collection per AU device. SelectedAU clears and refills that device's
        /// collection on each selection instead of creating a new one.
        /// </summary>
        readonly Dictionary<SNElement, ObservableCollection<AreaVM>> _relatedAreasDict = new Dictionary<SNElement, ObservableCollection<AreaVM>>();

        internal event Action OnRaiseChanges;

        ObservableCollection<SNElement> _auDevices;
        DelegateCommand _addAUCommand, _startFindCommand, _removeAU, _clearCommand;
        DelegateCommand<SNElement> _showSettingsCommand;
        SNElement _selectedAu;
        IEnumerable<AreaVM> _relatedAreas = new List<AreaVM>();

        public WireVM(WireSettings cfg, Guid ppkid, NetDevType parentType) : base(cfg, ppkid)
        {
            this.ParentType = parentType;
            init();
        }

        void init()
        {
            if (CFG is null)
                CFG = new WireSettings();

            // Инициализация StatusTracker для службы статусов шлейфа
            StatusTracker = new WireStatusTracker(this);

            // Начальное изображение для шлейфа
            Img = _defaultUri;

            // The new ObservableCollection copies the elements into its own list, so AUDevices and
            // CFG.AUDevices are separate lists that share the same element objects.
            AUDevices = new ObservableCollection<SNElement>(CFG.AUDevices);
        }

        void addAU()
        {
            // Проверка переполнения максимального количества КЗУ шлейфа
            if (AUDevices.Count > 255)
                return;

            // Создание нового КЗУ
            byte id = Helper.FindEmptyId(AUDevices.Select(a => a.Address));
            // The address comes from Helper.FindEmptyId over the addresses in use. The new device
            // is shown at the top of the grid, already selected, but is appended at the end of
            // CFG.AUDevices until ApplyChanges copies the displayed order back.
            SNElement newSE = new SNElement(AUType.NONE)
            {
                Address = id,
                Description = "name",
                SerialNumber = 1,
                IsSelected = true
            };
            // Only the previously selected element's flag is cleared; the SelectedAU property
            // itself is not changed here.
            if (!(SelectedAU is null))
                SelectedAU.IsSelected = false;

            AUDevices.Insert(0, newSE);
            CFG.AUDevices.Add(newSE);
            RaiseChanges();
        }

        void removeAU()
        {
            // Every device whose IsSelected flag is set is removed, so several can go at once.
            // ToList takes a snapshot first because removing from AUDevices while enumerating the
            // lazy Where over it would throw.
            var deletingAUs = AUDevices.Where(au => au.IsSelected).ToList();
            foreach (var au in deletingAUs)
            {
                AUDevices.Remove(au);
                CFG.AUDevices.Remove(au);
            }
            // The change flag is raised even when nothing was selected.
            RaiseChanges();
        }

        bool canStartFind()
        {
            return Connected;
        }

        void startFind()
        {
            // ExistAUs is a lazy projection of AUDevices, so it reflects the list at the time the
            // dialog reads it. The device name depends on whether the loop belongs to a panel or a
            // KA2.
            AUSearchingParams parms = new AUSearchingParams()
            {
                ExistAUs = AUDevices.Select(au => au.SerialNumber),
                DeviceName = (ParentType == NetDevType.PPK) ? "ППК" : "КА2",
                WireNumber = WireNumber,
                HID = TreeHelper.GetHID(PPKId, this),
                Connection = TreeHelper.GetConnection(PPKId),
            };
            DialogWindowService.ShowFindAUSerialsDialog(parms, onFindDialogClosed);
        }

        void showSettings(SNElement snElement)
        {
            if (snElement is null)
                return;

            DialogWindowService.ShowAddAUWireSettings(snElement.DeviceCFG, snElement.Type, (IDialogResult res) =>
            {
                // Cancelling leaves the device settings untouched; on OK the returned
                // AUDeviceConfig is handed to the device's DeviceCFG.
                if (res.Result != ButtonResult.OK)
                    return;

                var auSetts = res.Parameters.GetValue<SolsaRio.AUSettings.AW2DeviceConfig>("AUSettings");
                snElement.DeviceCFG.SetValue(auSetts.AUDeviceConfig);
                RaiseChanges();
            });
        }

        void onFindDialogClosed(IDialogResult res)
        {
            if (res.Result != ButtonResult.OK)
                return;

            var foundDevices = res.Parameters.GetValue<IEnumerable<SNIDElement>>("NewAUDevices").ToList();
            // A cancelled dialog or an empty result keeps the current devices. Otherwise the whole
            // list is replaced rather than merged, with each address derived from the found SNID.
            if (!foundDevices.Any())
                return;

            ClearDevices();
            foreach (var SNIdItem in foundDevices)
            {
                SNElement se = new SNElement(SNIdItem.Type)
                {
                    SerialNumber = SNIdItem.SerialNumber,
                    Description = SNIdItem.AUName,
                    Address = SNIdItem.Snid.ID.GetAddressFromSNID()
                };
                AUDevices.Add(se);
                CFG.AUDevices.Add(se);
            }
            RaiseChanges();
        }

        protected override void OnUpdate()
        {
            // A new collection is assigned, so the setter's change notification makes bound
            // controls pick up the reloaded devices.
            AUDevices = new ObservableCollection<SNElement>(CFG.AUDevices);
        }

        public override void WriteConfiguration()
        {
            // ApplyChanges must run first so that the configuration holds the displayed device
            // list before the base write.
            ApplyChanges();
            base.WriteConfiguration();
        }

        protected override void RaiseChanges(object property = null)
        {
            base.RaiseChanges(property);
            OnRaiseChanges?.Invoke();

            var elementName = Helpers.Utils.GetChangedPropertyName(property as FrameworkElement);
            // Duplicate flags are recomputed only when the edited control is the one bound to
            // Address; any other change returns here.
            if (string.IsNullOrEmpty(elementName) || !elementName.Equals("Address"))
                return;

            var duplicates = AUDevices.GetDublicates().ToList();
            // When GetDublicates reports two or more devices, those devices are flagged; otherwise
            // every flagged device is cleared.
            if (duplicates.Count() > 1)
            {
                foreach (var dbl in duplicates)
                {
                    dbl.IsDoubler = true;
                }
            }
            else
            {
                foreach (var a in AUDevices.Where(au => au.IsDoubler))
                {
                    a.IsDoubler = false;
                }
            }
        }

        void clearDevices()
        {
            ClearDevices();
            RaiseChanges();
        }

        public void ClearDevices()
        {
            AUDevices.Clear();
            CFG.AUDevices.Clear();
        }

        /// <summary>
        /// Loop 1 maps to WIRE1 and any other number maps to WIRE2; readConfiguration below makes
        /// the same choice.
        /// </summary>
        public override SolsaRio.Enums.FileIDS FileID => (WireNumber == 1) ? SolsaRio.Enums.FileIDS.WIRE1 : SolsaRio.Enums.FileIDS.WIRE2;

        protected override System.Threading.Tasks.Task<ICmdResponce<WireSettings>> readConfiguration()
        {
            return (WireNumber == 1) ? RubiconConnection.Read.Wire1() : RubiconConnection.Read.Wire2();
        }

        public SolsaRio.Enums.NetDevType ParentType { get; }

        public override bool CanDelete => false;

        public SNElement SelectedAU
        {
            get => _selectedAu;
            set
            {
                // The backing field is set without a change notification; RelatedAreas is what
                // notifies the view.
                _selectedAu = value;

                if (value is null)
                {
                    RelatedAreas = new List<AreaVM>();
                    return;
                }

                if (!_relatedAreasDict.ContainsKey(value))
                {
                    _relatedAreasDict.Add(value, new ObservableCollection<AreaVM>());
                }
                else
                {
                    // Reselecting the same device reuses its collection, so SetProperty below sees
                    // the same reference and raises nothing. The Clear and Add calls already
                    // notify the view through the ObservableCollection.
                    _relatedAreasDict[value].Clear();
                }

                var allAreas = TreeHelper.GetAreas(PPKId);
                foreach (var a in allAreas)
                {
                    // An area is related when its ContainsAU returns true for this device's type
                    // and address.
                    if (a.ContainsAU(value.Type, value.Address))
                    {
                        _relatedAreasDict[value].Add(a);
                    }
                }

                RelatedAreas = _relatedAreasDict[value];
            }
        }

        /// <summary>
        /// Служба статусов для шлейфа
        /// </summary>
        public StatusTrackerBase<WireVM> StatusTracker { get; private set; }

        /// <summary>
        /// Связанные с выбранным КЗУ области
        /// </summary>
        public IEnumerable<AreaVM> RelatedAreas
        {
            get => _relatedAreas;
            set => SetProperty(ref _relatedAreas, value);
        }

        public override string Name => $"Шлейф {WireNumber.ToString()}";

        /// <summary>
        /// Номер шлейфа
        /// </summary>
        public byte WireNumber => CFG.WireNumber;

        #region Commands
        public DelegateCommand StartFindCommand
        {
            get { return _startFindCommand ?? (_startFindCommand = new DelegateCommand(startFind, canStartFind).ObservesProperty(() => Connected)); }
        }
        public DelegateCommand RemoveAUCommand
        {
            get { return _removeAU ?? (_removeAU = new DelegateCommand(removeAU)); }
        }
        public DelegateCommand<SNElement> ShowSettingsCommand
        {
            get { return _showSettingsCommand ?? (_showSettingsCommand = new DelegateCommand<SNElement>(showSettings)); }
        }
        public DelegateCommand AddAUCommand
        {
            get { return _addAUCommand ?? (_addAUCommand = new DelegateCommand(addAU)); }
        }
        public DelegateCommand ClearCommand
        {
            get => _clearCommand ?? (_clearCommand = new DelegateCommand(clearDevices));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Серийные номера КЗУ
        /// </summary>
        public ObservableCollection<SNElement> AUDevices
        {
            get { return _auDevices; }
            set { SetProperty(ref _auDevices, value); }
        }
        #endregion

        public override System.Windows.Controls.ContextMenu ContextMenu
        {
            get
            {
                // A loop under a panel uses the base menu. Under a KA2 it gets the shared KA2 menu
                // resource with every item disabled, and that change applies to every user of that
                // resource object.
                if (ParentType == NetDevType.PPK)
                    return Application.Current.Resources["BaseContextMenu"] as ContextMenu;

                var menu = Application.Current.Resources["KA2WireMenu"] as ContextMenu;
                // The cast requires every entry in the menu to be a MenuItem; any other item would
                // throw InvalidCastException.
                foreach (MenuItem item in menu.Items)
                {
                    item.IsEnabled = false;
                }
                return menu;
            }
        }

        public override void ApplyChanges()
        {
            // CFG.Save runs before CFG.AUDevices is replaced with a copy of AUDevices in display
            // order.
            CFG.Save();
            CFG.AUDevices = AUDevices.ToList();
        }

        public override IFilepackable GetFile()
        {
            return new WireSettingsFile(CFG);
        }

        /// <summary>
        /// Loop 1 status is the entry with object ID 0xA000, loop 2 the one with 0xB000, both with
        /// the serial number equal to the complex ID of the device holding the loop (the panel or
        /// a KA2). No match leaves the current status as it is.
        /// </summary>
        public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
        {
            var statuses = statusesCollection.ToList();
            // Complex ID of the device holding the loop, matched against the status serial number
            // below.
            var ppkid = TreeHelper.GetHID(PPKId, this).ComplexID;
            // Статус шлейфов
            if (WireNumber == 1)
            {
                var wire1Status = statuses.FirstOrDefault(s => s.ObjSNID.ID.Equals(0xA000) && ppkid.Equals(s.ObjSNID.SerialNumber));
                if (wire1Status is null)
                    return;

                StatusTracker.ErrorCode = wire1Status.ErrorCode;
                StatusTracker.Status = wire1Status.Status;
            }
            else
            {
                var wire2Status = statuses.FirstOrDefault(s => s.ObjSNID.ID.Equals(0xB000) && ppkid.Equals(s.ObjSNID.SerialNumber));
                if (wire2Status is null)
                    return;

                StatusTracker.ErrorCode = wire2Status.ErrorCode;
                StatusTracker.Status = wire2Status.Status;
            }
            // Reached only when a matching status was found, so the image is re-read only after
            // the tracker has changed.
            RaisePropertyChanged("ImgUri");
        }

        /// <summary>
        /// Clears the hint and status text and restores the default image; the tracker's ErrorCode
        /// and Status are left as they were.
        /// </summary>
        public void ResetStatuses() { Hint = StatusInfo = string.Empty; Img = _defaultUri; }
    }
}

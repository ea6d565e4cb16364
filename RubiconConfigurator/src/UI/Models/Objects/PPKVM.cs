/*
 * Models one control panel in the configuration tree. It holds the panel's PPKSettings, builds
 * thirteen child section view models, and keeps them in step with configuration loaded from files
 * or read from the device. The constructor must run init before initChildren, because init builds
 * the device descriptor, ComplexID and observer lists that initChildren uses for name keys and
 * child subscriptions. Events from EventService are filtered by serial number and turned into
 * connection state, Msg progress messages, and true/false pushes to connect-state observers, which
 * include every child. LeaveTree removes the same seven event subscriptions that init adds. A
 * serial number change is first accepted by ConfigManager, then area references are rewritten and
 * ComplexID is recomputed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using NLog;
using Prism.Commands;
using Prism.Services.Dialogs;
using RequestStructs;
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extensions;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.Users;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using SolsaRio.RequestStructs;
using SolsaRio.SNIDs;
using Calendar = SolsaRio.Configurations.CalendarAndTimeZones.Calendar;

namespace RubiconConfigurator.UI.Models.Objects
{

    /// <summary>
    /// Serves as two observable sources: Msg progress messages for this panel, and bool connection
    /// state pushed to child nodes. Clone returns an array of configuration objects, not another
    /// PPKVM.
    /// </summary>
    internal sealed class PPKVM : RubiconVisualObjectBase, IChildren, IDeletable, IObservable<Msg>, IObservable<bool>, ICloneable
    {
        public static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private DelegateCommand _syncTime;
        private DelegateCommand _changeVersionCommand;
        private DelegateCommand _setDefaultNameCommand;
        private DelegateCommand _setSettingsFromEthernetCommand;
        private DelegateCommand<string> _changeSerialNumberCommand;
        private DelegateCommand _showHideChangeSNPopupCommand;
        private DelegateCommand<string> _checkSNCommand;
        private DelegateCommand _openCfgFolder;
        private bool _hasChanges;
        /// <summary>
        /// Guards initChildren so the sections and their subscriptions are built only once; later
        /// calls only refresh tree visibility for the current model.
        /// </summary>
        private bool _childrenInitialized = false;
        private CommonSettingsVM _commonSettingsVm;
        private bool _isSNChangeMode;
        /// <summary>
        /// Raised at the end of UpdateChildren(RubiconConfigInfo), after every section has taken
        /// the new configuration.
        /// </summary>
        internal event Action OnInitChildren;

        /// <summary>
        /// Throws on every call; the section list built in initChildren cannot be changed through
        /// this method.
        /// </summary>
        public void RemoveChild(Guid id)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Set once in initChildren. Its order is the order in which children subscribe to
        /// connection state and get name-dictionary entries.
        /// </summary>
        public IEnumerable<RubiconObjectBase> Children { get; private set; }
        public AddressWiresVM AddressWiresVm { get; private set; }
        public PeripheryVM PeripheryVm { get; private set; }
        public EthernetVM EthernetVm { get; private set; }
        public RS232VM Rs232Vm { get; private set; }
        /// <summary>
        /// Unlike the other sections, this setter raises PropertyChanged through SetProperty.
        /// </summary>
        public CommonSettingsVM CommonSettingsVm { get => _commonSettingsVm; private set => SetProperty(ref _commonSettingsVm, value); }
        public UDPVM UDP { get; private set; }
        public RS485VM RS485 { get; private set; }
        public AreasVM AreasVm { get; private set; }
        public UsersVM Users { get; private set; }
        public SMSCommandsVM SmsCommandsVm { get; private set; }
        public AccessLevelsVM AccessLevelsVm { get; private set; }
        public CalendarVM CalendarVm { get; private set; }
        public ScriptsVM Scripts { get; private set; }
        public bool HasChanges
        {
            get => _hasChanges;
            set => SetProperty(ref _hasChanges, value);
        }
        public override bool CanDelete => true;
        /// <summary>
        /// The panel is the root of its own subtree, so its panel ID is its own ID.
        /// </summary>
        public override Guid PPKId => ID;
        internal uint ComplexID { get; private set; }

        /// <summary>
        /// The name lives in CFG. The setter then refreshes the dictionary entries, which hold
        /// fixed labels keyed by ComplexID rather than this name.
        /// </summary>
        public override string Name
        {
            get => CFG.Name;
            set { CFG.Name = value; RaisePropertyChanged(); UpdateNameInDictionary(); }
        }

        /// <summary>
        /// Looked up by key in the application resources on each access.
        /// </summary>
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["PPKMenu"];
        public Uri SyncImg { get; } = new Uri(@"..\connection.png", UriKind.Relative);
        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public DelegateCommand SetDefaultNameCommand => _setDefaultNameCommand ?? (_setDefaultNameCommand = new DelegateCommand(setDefaultName));
        public DelegateCommand SetSettingsFromEthernetCommand => _setSettingsFromEthernetCommand ?? (_setSettingsFromEthernetCommand = new DelegateCommand(setSettingsFromEthernet));
        /// <summary>
        /// ObservesCanExecute re-evaluates the command whenever Connected raises a change, so time
        /// sync is available only while connected.
        /// </summary>
        public DelegateCommand SyncTimeCommand => _syncTime ?? (_syncTime = new DelegateCommand(syncTime).ObservesCanExecute(() => Connected));
        public DelegateCommand ChangeVersionCommand => _changeVersionCommand ?? (_changeVersionCommand = new DelegateCommand(changeVersion));
        public DelegateCommand<string> ChangeSerialNumberCommand => _changeSerialNumberCommand ?? (_changeSerialNumberCommand = new DelegateCommand<string>(changeSerialNumber));
        public DelegateCommand ShowHideChangeSNPopupCommand => _showHideChangeSNPopupCommand ?? (_showHideChangeSNPopupCommand = new DelegateCommand(showHideChangeSNPopup));
        public DelegateCommand<string> CheckSNCommand => _checkSNCommand ?? (_checkSNCommand = new DelegateCommand<string>(checkSN));
        public DelegateCommand OpenCfgFolder => _openCfgFolder ?? (_openCfgFolder = new DelegateCommand(openCfgFolder));

        private void checkSN(string param)
        {

        }

        /// <summary>
        /// Builds fresh settings for the given model with this serial number, then runs the
        /// settings-based constructor.
        /// </summary>
        public PPKVM(uint serialNumber, PPKType ppkType) : this(new PPKSettings(ppkType) { SerialNumber = serialNumber })
        {
        }

        /// <summary>
        /// Without a model the panel starts as Unknown, as a new configuration folder does in
        /// ConfigManager.
        /// </summary>
        public PPKVM(uint serialNumber) : this(serialNumber, PPKType.Unknown)
        {
        }

        /// <summary>
        /// Order matters. ID must exist before AdditionalParamsManager receives this. CFG must be
        /// set before init reads its model and serial number. init must run before initChildren,
        /// which needs ComplexID. CommonSettingsVm exists only after initChildren.
        /// </summary>
        public PPKVM(PPKSettings cfg)
        {
            ID = Guid.NewGuid();
            AdditionalParamsManager = new AdditionalParamsManager(this);
            CFG = cfg;
            init();
            initChildren();
            CFG.RootPin = CommonSettingsVm.CFG.RootPin;
            UpdateNameInDictionary();
        }
        /// <summary>
        /// Removes the configuration through ConfigManager, the tree node, and the changed-objects
        /// entry, and only after the user confirms.
        /// </summary>
        public override void Delete()
        {
            if (AllowDelete())
            {
                ConfigManager.DeleteConfiguration(CFG);
                TreeHelper.Remove(PPKId);
                App.ChangedObjects.Remove(PPKId);
            }
        }

        /// <summary>
        /// Returns false at once when deletion is not allowed. Otherwise it returns what the dialog
        /// callback set by the time ShowConfirmDialog returns; if the callback has not run, result
        /// stays true.
        /// </summary>
        public bool AllowDelete()
        {
            if (!CanDelete) return false;
            bool result = true;
            DialogWindowService.ShowConfirmDialog(Notifications.ReadWarning, res =>
                {
                    result = res.Result == ButtonResult.Yes;
                },
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Warning);
            return result;
        }

        /// <summary>
        /// Dispatches each object by runtime type to the matching section. It accepts the same
        /// eight section types that Clone produces after PPKSettings. Objects of any other type,
        /// and null entries, match no case and are ignored.
        /// </summary>
        public void UpdateChildren(params object[] cfgs)
        {
            foreach (var obj in cfgs)
            {
                switch (obj)
                {
                    case CommonSettings commonSettings:
                        CommonSettingsVm.Update(commonSettings);
                        break;
                    case RS485Settings rs485:
                        RS485.Update(rs485);
                        break;
                    case PeripheryConf periphery:
                        PeripheryVm.Update(periphery);
                        break;
                    case AISettings aiSettings:
                        AddressWiresVm.Update(aiSettings);
                        break;
                    case RS232Settings rs232Settings:
                        Rs232Vm.Update(rs232Settings);
                        break;
                    case IPDeviceSettings ipDeviceSettings:
                        EthernetVm.Update(ipDeviceSettings);
                        break;
                    case Calendar calendar:
                        CalendarVm.Update(calendar);
                        break;
                    case SMSCommands smsCmd:
                        SmsCommandsVm.Update(smsCmd);
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the shown firmware version, device time and multi-host flag before closing the
        /// connection.
        /// </summary>
        public void Disconnect()
        {
            DeviceVersion = string.Empty;
            DevTime = null;
            // The MultiHost setter sets Img to the connected picture; the disconnected picture
            // returns when ConnectionState next changes.
            MultiHost = false;
            RubiconConnection.Disconnect();
        }

        public override AdditionalParamsManager AdditionalParamsManager { get; }
        /// <summary>
        /// Element 0 is a copy of the panel settings; the rest are the section clones in a fixed
        /// order. Callers that index into the array depend on this order.
        /// </summary>
        public object Clone()
        {
            return new ConfigObjectBase[]
            {
                new PPKSettings(CFG),
                (ConfigObjectBase)CommonSettingsVm.Clone(),
                (ConfigObjectBase)RS485.Clone(),
                (ConfigObjectBase)PeripheryVm.Clone(),
                (ConfigObjectBase)AddressWiresVm.Clone(),
                (ConfigObjectBase)Rs232Vm.Clone(),
                (ConfigObjectBase)EthernetVm.Clone(),
                (ConfigObjectBase)CalendarVm.Clone(),
                (ConfigObjectBase)SmsCommandsVm.Clone(),
            };
        }

        /// <summary>
        /// Picks the help target by panel model. Any other model, including Unknown, leaves id as
        /// an empty string.
        /// </summary>
        public override void GetHelp()
        {
            var id = string.Empty;
            switch (CFG.PPKVersion)
            {
                case PPKType.PPK_M:
                    id = Notifications.HelpPPKM;
                    break;
                case PPKType.PPK_E:
                    id = Notifications.HelpPPKE;
                    break;
                case PPKType.PPK_T:
                    id = Notifications.HelpPPKT;
                    break;
            }
            System.Diagnostics.Process.Start(id);
        }

        /// <summary>
        /// Uses the same Yes/No confirmation as deletion, then does a full read from the device and
        /// applies the result to the sections.
        /// </summary>
        public override async void ReadConfiguration()
        {
            if (!AllowDelete()) return;
            var rc = await RubiconConnection.Read.Full();
            UpdateChildren(rc);

        }
        /// <summary>
        /// Existing configurations on the device are removed before the set built by GetConfigInfo
        /// is written. A No answer leaves the device untouched.
        /// </summary>
        public override async void WriteConfiguration()
        {
            var allow = false;
            DialogWindowService.ShowConfirmDialog(Notifications.ReadWarning, res =>
                {
                    allow = res.Result == ButtonResult.Yes;
                },
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Warning);
            if (!allow) return;
            await RubiconConnection.RemoveAllConfigurations();
            await RubiconConnection.WriteConfiguration(this.GetConfigInfo());
        }

        /// <summary>
        /// Removes the whole configuration from the panel after the user answers Yes; the local
        /// files stay.
        /// </summary>
        protected override async void RemoveConfiguration()
        {
            var allow = false;
            DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteFromPPKPattern, Name), res =>
                {
                    allow = res.Result == ButtonResult.Yes;
                },
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Exclamation);
            if (!allow) return;
            await RubiconConnection.RemoveAllConfigurations();
        }

        /// <summary>
        /// Registers fixed labels for two sources under keys built from this panel's ComplexID. For
        /// example, with ComplexID 0x1234, 0x50 shifted left 52 bits gives 0x0500000000000000, and
        /// the OR gives key 0x0500000000001234.
        /// </summary>
        public override void UpdateNameInDictionary()
        {
            var key = 0x50ul << 52 | ComplexID;
            AllDevicesNames[key] = "Консоль";
            key = 0x55ul << 52 | ComplexID;
            AllDevicesNames[key] = "WEB интерфейс";
        }

        /// <summary>
        /// Replacing CFG through its setter also refreshes the stored serial number. Every section
        /// is then updated in a fixed order, including both panel wires and the IP device list.
        /// </summary>
        public void UpdateChildren(RubiconConfigInfo configInfo)
        {
            CFG = configInfo.RubiconConfig;
            CommonSettingsVm.Update(configInfo.CommonSettings);
            // The connection's handshake PIN follows the loaded common settings, as in the constructor.
            CFG.RootPin = CommonSettingsVm.CFG.RootPin;
            PeripheryVm.Update(configInfo.PeripheryConf);
            AddressWiresVm.Update(configInfo.AISettings);
            AddressWiresVm.Wire1.Update(configInfo.WireSettings1);
            AddressWiresVm.Wire2.Update(configInfo.WireSettings2);
            RS485.Update(configInfo.RS485Settings);
            Rs232Vm.Update(configInfo.RS232Settings);
            EthernetVm.Update(configInfo.IPDeviceSettings);
            EthernetVm.UpdateIpDevices(configInfo.IpDevices);
            UDP.Update(configInfo.UdpSettings);
            AreasVm.Update(configInfo.AreasList);
            Users.Update(configInfo.UsersList);
            AccessLevelsVm.Update(configInfo.AccessLevels);
            CalendarVm.Update(configInfo.Calendar);
            Scripts.Update(configInfo.Scripts);
            SmsCommandsVm.Update(configInfo.SMSCommands);
            OnInitChildren?.Invoke();
        }

        /// <summary>
        /// The statuses are materialised once and shared by the three sections. Any exception ends
        /// the pass silently, so sections later in the order keep their old statuses.
        /// </summary>
        public void ShowConfigurationStatuses(IEnumerable<RequestedStatus> statusCollection)
        {
            try
            {
                var statuses = statusCollection.ToList();
                AreasVm.ShowStatuses(statuses);
                RS485.ShowStatuses(statuses);
                AddressWiresVm.ShowStatuses(statuses);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Statistic is computed in its getter, so raising it when the panel becomes selected makes
        /// bound views re-read fresh counts. Deselection does nothing.
        /// </summary>
        private void RvoPPK_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    if (!IsSelected) return;
                    RaisePropertyChanged("Statistic");
                    break;
            }
        }

        private void onNewStatus(IEnumerable<RequestedStatus> statuses)
        {
            ShowConfigurationStatuses(statuses.ToList());
        }

        /// <summary>
        /// Only events whose device ID equals this panel's serial number are handled. The event is
        /// wrapped with the shared user and device name dictionaries, and both commands run
        /// synchronously on the UI dispatcher.
        /// </summary>
        private void onRaisedNewEvent(LogEvent @event)
        {
            if (@event.DeviceID != SerialNumber) return;
            var ev = new RubiconLogEvent(@event, AllUsersNames, AllDevicesNames);
            App.AppDispatcher.Invoke(() =>
            {
                ApplicationCommands.OnRaisedLogEvent.Execute(ev);
                ApplicationCommands.OnReadCode.Execute(@event);
            });
        }

        private void init()
        {
            // The descriptor takes the serial number cut to 16 bits; for example, 70000 becomes
            // 4464.
            IPCFG = new PPK(CFG.PPKVersion)
            {
                SerialNumber = (ushort)CFG.SerialNumber
            };
            // The configuration folder path is derived from the full serial number.
            CFG.SDCardPath = Utils.GetRubiconDirectory(CFG.SerialNumber);
            // ComplexID is derived from the PPK device type and the 16-bit serial number. It keys
            // the name dictionary and status requests.
            ComplexID = new HID(NetDevType.PPK, (ushort)SerialNumber).ComplexID;
            // Both lists must exist before initChildren subscribes the children and before any
            // event handler runs.
            _observers = new List<IObserver<Msg>>();
            _connectStateObservers = new List<IObserver<bool>>();
            // Each of these seven handlers checks the serial number itself, because every panel
            // receives every event.
            EventService.OnConnected += onConnected;
            EventService.OnDisconnected += onDisconnected;
            EventService.OnNewLogEvent += onRaisedNewEvent;
            EventService.OnNewStatuses += onNewStatus;
            EventService.ShowProgress += onRaiseProgress;
            EventService.OnRaiseSystemInfo += EventServiceOnRaisedInfo;
            EventService.OnMultiHost += EventService_OnMultiHost;
            // A new panel starts with the disconnected picture; ConnectionState changes it later.
            Img = _disconnectedImg;
            Counter = new RubiconObjectCounter(this);
            PropertyChanged += RvoPPK_PropertyChanged;
        }

        /// <summary>
        /// A panel taken out of the tree closes its open connection and stops handling the events
        /// that init subscribed it to. A panel that isn't connected is left alone, so no
        /// connection error shows.
        /// </summary>
        internal void LeaveTree()
        {
            if (RubiconConnection.IsConnected) Disconnect();
            EventService.OnConnected -= onConnected;
            EventService.OnDisconnected -= onDisconnected;
            EventService.OnNewLogEvent -= onRaisedNewEvent;
            EventService.OnNewStatuses -= onNewStatus;
            EventService.ShowProgress -= onRaiseProgress;
            EventService.OnRaiseSystemInfo -= EventServiceOnRaisedInfo;
            EventService.OnMultiHost -= EventService_OnMultiHost;
        }

        /// <summary>
        /// Only this panel's flag changes; the MultiHost setter also swaps the picture.
        /// </summary>
        private void EventService_OnMultiHost(ulong ppkSn, bool multiHost)
        {
            if (SerialNumber != ppkSn) return;
            MultiHost = multiHost;
        }

        /// <summary>
        /// System info is shown as a plain progress message with percent 0 and the Normal type.
        /// </summary>
        private void EventServiceOnRaisedInfo(ulong ppkSn, string info)
        {
            if (SerialNumber != ppkSn) return;
            showProgress(info);
        }

        private void initChildren()
        {
            if (!_childrenInitialized)
            {
                // Each section gets the panel ID, which links it back to this panel.
                CommonSettingsVm = new CommonSettingsVM(ID);
                PeripheryVm = new PeripheryVM(ID);
                AddressWiresVm = new AddressWiresVM(ID, NetDevType.PPK);
                RS485 = new RS485VM(ID);
                Rs232Vm = new RS232VM(ID);
                EthernetVm = new EthernetVM(ID);
                UDP = new UDPVM(ID);
                AreasVm = new AreasVM(ID);
                Users = new UsersVM(ID);
                AccessLevelsVm = new AccessLevelsVM(ID);
                CalendarVm = new CalendarVM(ID);
                Scripts = new ScriptsVM(ID);
                SmsCommandsVm = new SMSCommandsVM(ID);
                Children = new List<RubiconObjectBase>
                {
                    CommonSettingsVm,
                    PeripheryVm,
                    AddressWiresVm,
                    RS485,
                    Rs232Vm,
                    EthernetVm,
                    UDP,
                    AreasVm,
                    Users,
                    AccessLevelsVm,
                    CalendarVm,
                    Scripts,
                    SmsCommandsVm,
                };
                foreach (var child in Children)
                {
                    // Subscribe pushes the current Connected value at once, so each child starts
                    // with the right state.
                    child.UnSubscriber = Subscribe((IObserver<bool>)child);
                    // Each child gets a dictionary key built from its file ID and ComplexID. For
                    // example, FileID 3 with ComplexID 0x1234 gives 0x0003000000000000 OR 0x1234,
                    // which is 0x0003000000001234.
                    var key = (ulong)child.FileID << 48 | ComplexID;
                    AllDevicesNames[key] = child.Name;
                }
                // The panel's own wires subscribe too, as a KA2's do; the panel is not in the tree yet,
                // so they subscribe here directly instead of through TreeHelper.
                AddressWiresVm.Wire1.UnSubscriber = Subscribe((IObserver<bool>)AddressWiresVm.Wire1);
                AddressWiresVm.Wire2.UnSubscriber = Subscribe((IObserver<bool>)AddressWiresVm.Wire2);
                _childrenInitialized = true;
            }
            // Runs on every call, even after the children exist, so tree visibility follows the
            // current model.
            this.ShowAndHideVisualTree(CFG.PPKVersion);
        }

        private void onRaiseProgress(ulong sn, string fileName, int percent, MsgType msgType)
        {
            if (sn != SerialNumber) return;
            showProgress(fileName, percent, msgType);
        }

        /// <summary>
        /// Every message carries the panel's current name. Observers are called synchronously, in
        /// subscription order.
        /// </summary>
        private void showProgress(string fileName, int percent = 0, MsgType msgType = MsgType.Normal)
        {
            foreach (var observer in _observers) observer.OnNext(new Msg(Name, fileName, percent, msgType));
        }

        /// <summary>
        /// Only sections that implement IStatus are reset; the others are skipped.
        /// </summary>
        private void resetStatuses()
        {
            foreach (var row in Children.OfType<IStatus>())
            {
                row.ResetStatuses();
            }
        }

        /// <summary>
        /// Ignores other panels' serial numbers. Setting ConnectionState to Open switches the
        /// picture. The optional file comparison and status refresh both finish before observers
        /// and Connected learn of the connection.
        /// </summary>
        private async void onConnected(ulong sn, string versionInfo, string time)
        {
            if (SerialNumber != sn) return;
            _logger.Info("Connected");
            ConnectionState = ConnectionState.Open;
            showProgress(string.Format("{0} : Подключено", Name));
            DeviceVersion = versionInfo;
            DevTime = time;
            if (CFG.IsCompareConfig)
            {
                _logger.Trace("Start to read files");
                // Files are read only when comparison is on; a failure while reading or showing
                // differences is logged and connecting goes on.
                try {
                    // Uses the file read range given here; the comparison only runs on the list it
                    // returns.
                    var list = await RubiconConnection.ReadRubiconFiles(1, ushort.MaxValue);
                    _logger.Trace("Files read");
                    Utils.ShowConfigurationDifferences(this, list);
                } catch (Exception e) {
                    _logger.Warn("ShowConfigurationDifferences " + e.Message);
                }
            }
            if (CFG.IsViewAreaStatus)
            {
                _logger.Trace("Start to update statuses");
                try {
                    await updateStatuses();
                }
                catch (Exception e) {
                    _logger.Error($"Updating {e.Message}");
                }
                _logger.Trace("Statuses updated");
            }
            // Children and other subscribers get true only after the awaited steps, so they are
            // not enabled during file comparison.
            foreach (var observer in _connectStateObservers)
            {
                observer.OnNext(true);
            }
            // Set last, which enables SyncTimeCommand only once setup is done.
            Connected = true;
        }

        /// <summary>
        /// An empty or null info string means a normal disconnect. Any other text is shown as
        /// progress and in a modal box, which blocks until the user closes it, before observers get
        /// false.
        /// </summary>
        private void onDisconnected(ulong sn, string info)
        {
            if (sn != SerialNumber) return;
            ConnectionState = ConnectionState.Closed;
            if (string.IsNullOrEmpty(info))
            {
                showProgress("Отключено");
            }
            else
            {
                showProgress("Ошибка подключения: " + info);
                MessageBox.Show(info, "Ошибка подключения", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            foreach (var observer in _connectStateObservers)
            {
                observer.OnNext(false);
            }
            Connected = false;
            // Clears the section statuses so views do not keep stale states after the link is
            // gone.
            resetStatuses();
        }

        /// <summary>
        /// Sends the status requests in batches of 15. For example, 32 requests give 32/15 = 2 plus
        /// 1 for the remainder of 2, so three calls of 15, 15 and 2.
        /// </summary>
        private async Task updateStatuses()
        {
            if (!CFG.IsViewAreaStatus) return;
            var request = new List<RequestStruct>();
            createRequest(request, ComplexID);
            if (request.Count <= 0) return;
            int nCycles = request.Count / 15 + (request.Count % 15 > 0 ? 1 : 0);
            for (int i = 0; i < nCycles; i++)
            {
                var currentRequest = new List<RequestStruct>();
                currentRequest.AddRange(
                    request.Skip(i * 15).Take(15));
                var answerStatuses = await RubiconConnection.GetStatuses(currentRequest, 0);
                if (currentRequest.Count <= 0) continue;
                ShowConfigurationStatuses(answerStatuses);
            }
        }

        /// <summary>
        /// Builds requests in a fixed order: the panel's own wires; then each RS485 device,
        /// followed by the wires of any KA2; then each area and its TCOs. The foreach casts every
        /// RS485 child to NetDeviceVM.
        /// </summary>
        private void createRequest(ICollection<RequestStruct> list, uint sn)
        {
            list.FillWireRequest(sn);
            foreach (NetDeviceVM row in RS485.Children)
            {
                var cfg = row.CFG;
                var cfgSN = new SNID(cfg.HID.ComplexID, 0);
                list.Add(new RequestStruct { AreaSNID = new SNID(0, 0), TcoSNID = cfgSN, Name = "" });
                if (row is KA2VM) list.FillWireRequest(row.CFG.HID.ComplexID);
            }
            foreach (var area in AreasVm.Configs)
            {
                // The area is addressed by the panel's ComplexID together with the area's own ID.
                var tcoSNID = new SNID(sn, area.ObjSNID.ID);
                list.Add(new RequestStruct { AreaSNID = new SNID(0, 0), TcoSNID = tcoSNID, Name = area.Name });
                list.FillTCORequests(area, tcoSNID);
            }
        }

        /// <summary>
        /// Shows the Connecting state before asking the connection to connect. Open or Closed is
        /// set later by onConnected or onDisconnected.
        /// </summary>
        private void tryConnect()
        {
            ConnectionState = ConnectionState.Connecting;
            CFG.Connection.Connect();
        }
        /// <summary>
        /// Goes through the Name setter, so the name dictionary is refreshed as well.
        /// </summary>
        private void setDefaultName()
        {
            Name = CFG.DefaultName;
        }
        private void changeVersion()
        {

        }
        /// <summary>
        /// Copies the Ethernet section's IP address and server port into the panel's host settings,
        /// but only after a Yes in the message box.
        /// </summary>
        private void setSettingsFromEthernet()
        {
            var inet = EthernetVm.CFG;
            var msg =
                @"Из настроек будут взяты следующие параметры:" + Environment.NewLine +
                $@"1.IP-адресс прибора:{inet.Ip}{Environment.NewLine}" +
                $@"2.IP-порт прибора:{inet.Server.Port}{Environment.NewLine}" +
                @"Продолжить?";
            if (MessageBox.Show(msg, Notifications.ProgramName, MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
                return;
            CFG.HostName = inet.Ip.ToString();
            CFG.HostPort = (int)inet.Server.Port;
            // CFG is raised as a whole, so bindings to the host name and port re-read them.
            RaisePropertyChanged("CFG");
        }
        /// <summary>
        /// Sends the PC's local time. The shown device time is updated only when the device reports
        /// success, formatted with the current culture's general pattern.
        /// </summary>
        private async void syncTime()
        {
            if (!Connected) return;
            var newDateTime = DateTime.Now;
            var response = await CFG.Connection.SetSystemTime(newDateTime);
            if (response.IsSuccessful)
            {
                DevTime = newDateTime.ToString("G");
            }
        }
        private void showHideChangeSNPopup()
        {
            IsSNChangeMode = !IsSNChangeMode;
        }
        /// <summary>
        /// Closes the popup first. A non-numeric entry, or one that ConfigManager refuses, leaves
        /// everything unchanged.
        /// </summary>
        private void changeSerialNumber(string param)
        {
            IsSNChangeMode = false;
            if (!uint.TryParse(param, out var newSN))
                return;
            if (!ConfigManager.SetNewSerialNumber(CFG, newSN))
                return;
            // Must run before CFG.SerialNumber changes, because updateReferences finds the TCOs by
            // the old serial number.
            updateReferences(newSN);
            CFG.SerialNumber = newSN;
            ((NetDevice)IPCFG).SerialNumber = (ushort)newSN;
            RaisePropertyChanged("SerialNumber");
            // Recomputed after the serial number change, so later status requests use the new ID.
            ComplexID = new HID(NetDevType.PPK, (ushort)SerialNumber).ComplexID;
        }

        /// <summary>
        /// Finds every TCO in every area whose device serial matches this panel's current 16-bit
        /// serial. Each one is repointed to a PPK HID with the new serial, marked changed and
        /// redrawn.
        /// </summary>
        private void updateReferences(uint newSN)
        {
            foreach (var tco in AreasVm.Children.SelectMany(a => a.Children).Where(t => t.CFG.DeviceID.SerialNumber.Equals((ushort)SerialNumber)))
            {
                tco.CFG.DeviceID = new HID(NetDevType.PPK, (ushort)newSN);
                tco.RaiseChangesCommand.Execute(null);
                tco.RefreshView();
            }
        }

        /// <summary>
        /// Opens the panel's configuration folder through the shell. Any failure, such as a missing
        /// folder, is ignored.
        /// </summary>
        private void openCfgFolder()
        {
            try
            {
                System.Diagnostics.Process.Start(CFG.SDCardPath);
            }
            catch
            {
            }
        }
        #region Implementation of IObservable<Msg>
        /// <summary>
        /// A duplicate observer is not added twice, but each call still returns a new disposer for
        /// it.
        /// </summary>
        public IDisposable Subscribe(IObserver<Msg> observer)
        {
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
            return new cn(_observers, observer);
        }
        #endregion
        #region Implementation of IObservable<bool>
        /// <summary>
        /// Unlike the Msg stream, this pushes the current state to the observer before returning.
        /// </summary>
        public IDisposable Subscribe(IObserver<bool> observer)
        {
            if (!_connectStateObservers.Contains(observer))
            {
                _connectStateObservers.Add(observer);
            }
            // A node made while the panel is connected learns the state now; later changes come
            // from onConnected and onDisconnected.
            observer.OnNext(Connected);
            return new cn(_connectStateObservers, observer);
        }
        #endregion

        /// <summary>
        /// Each instance is built by one of the two constructors, so only one observer/list pair is
        /// set; Dispose removes the observer from that list.
        /// </summary>
        private class cn : IDisposable
        {
            private readonly IObserver<Msg> _observer;
            private readonly IObserver<bool> _connStateObserver;
            private readonly List<IObserver<Msg>> _observers;
            private readonly List<IObserver<bool>> _connStateObservers;

            public cn(List<IObserver<Msg>> observers, IObserver<Msg> observer)
            {
                _observer = observer;
                _observers = observers;
            }

            public cn(List<IObserver<bool>> connStateObservers, IObserver<bool> observer)
            {
                _connStateObserver = observer;
                _connStateObservers = connStateObservers;
            }

            public void Dispose()
            {
                // For a connection-state disposer _observer is null, so control falls to the
                // second branch.
                if (_observer != null && _observers.Contains(_observer))
                {
                    _observers.Remove(_observer);
                }
                else if (_connStateObservers != null && _connStateObservers.Contains(_connStateObserver))
                {
                    _connStateObservers.Remove(_connStateObserver);
                }
            }
        }

        private const string _connectedImg = "PpkConnected.png";
        private const string _disconnectedImg = "PpkDisconnected.png";
        private const string _multiHostImg = "PpkMuiltiHost.png";
        private PPKSettings _cfg;
        private List<IObserver<Msg>> _observers;
        private List<IObserver<bool>> _connectStateObservers;
        private string _deviceVersion;
        private string _devTime;
        private ConnectionState _connectionState;
        private uint _serialNumber;
        private bool _connect;

        public string DeviceVersion
        {
            get => _deviceVersion;
            set => SetProperty(ref _deviceVersion, value);
        }
        public string DevTime
        {
            get => _devTime;
            set => SetProperty(ref _devTime, value);
        }
        public RubiconObjectCounter Counter { get; private set; }
        /// <summary>
        /// Recomputed on every read. The getter writes each count into CFG.Statistic, so reading it
        /// changes the settings object.
        /// </summary>
        public Statistic Statistic
        {
            get
            {
                CFG.Statistic.Area.Value = Counter.Calculate(CompareCondition.AreaCount);
                CFG.Statistic.Cfg.Value = Counter.Calculate(CompareCondition.CfgSize);
                CFG.Statistic.Nets.Value = Counter.Calculate(CompareCondition.NetDeviceCount);
                CFG.Statistic.Node.Value = Counter.Calculate(CompareCondition.NodeCount);
                CFG.Statistic.User.Value = Counter.Calculate(CompareCondition.UserCount);
                CFG.Statistic.File.Value = Counter.Calculate(CompareCondition.FileCount);
                CFG.Statistic.KA2.Value = Counter.Calculate(CompareCondition.Ka2Count);
                return CFG.Statistic;
            }
        }
        /// <summary>
        /// The setter acts even when the value is unchanged: true always calls tryConnect and false
        /// always calls Disconnect.
        /// </summary>
        public bool ConnectCheck
        {
            get => _connect;
            set
            {
                SetProperty(ref _connect, value);
                if (value)
                    tryConnect();
                else
                    Disconnect();
            }

        }
        private bool _multiHost;
        /// <summary>
        /// The picture is chosen before the flag is stored. False always gives the connected
        /// picture, whatever the real connection state.
        /// </summary>
        public bool MultiHost { get => _multiHost; set { Img = value ? _multiHostImg : _connectedImg; SetProperty(ref _multiHost, value); } }
        public bool IsSNChangeMode { get => _isSNChangeMode; set => SetProperty(ref _isSNChangeMode, value); }
        /// <summary>
        /// The stored serial number is refreshed after SetProperty. A null value is stored first
        /// and then throws when its serial number is read.
        /// </summary>
        public PPKSettings CFG
        {
            get => _cfg;
            set
            {
                SetProperty(ref _cfg, value);
                _serialNumber = value.SerialNumber;
            }
        }
        public PPK IPCFG { get; set; }
        /// <summary>
        /// Read through CFG, so it follows any CFG replaced by UpdateChildren.
        /// </summary>
        public uint SerialNumber => CFG.SerialNumber;
        public PPKType Version
        {
            get => CFG.PPKVersion;
            set
            {
                // The new version is applied only if the version check dialog returns OK; "Version"
                // is raised either way, so a bound selector falls back to the stored value.
                DialogWindowService.ShowChangeVersionDialog(value, Counter.Calculate, res =>
                {
                    if (res.Result == ButtonResult.OK)
                    {
                        CFG.PPKVersion = value;
                        // PPK_M panels always use CAN; ConnectionType reports CAN for that version
                        // whatever is stored.
                        if (value == PPKType.PPK_M)
                        {
                            ConnectionType = ConnectionKind.Can;
                        }
                        // Same visibility update that initChildren runs, here for the newly
                        // accepted model.
                        Utils.ShowAndHideVisualTree(this, value);
                        RaisePropertyChanged("Statistic");
                        RaisePropertyChanged("CFG");
                    }
                    RaisePropertyChanged("Version");
                });
            }
        }
        /// <summary>
        /// The getter reports CAN for PPK_M whatever is stored. The setter stores any value.
        /// </summary>
        public ConnectionKind ConnectionType
        {
            get => Version == PPKType.PPK_M ? ConnectionKind.Can : CFG.ConnectionType;
            set { CFG.ConnectionType = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// Taken from CFG, so replacing CFG also switches the connection object.
        /// </summary>
        public IDeviceConnection RubiconConnection => CFG.Connection;
        /// <summary>
        /// Open gives the connected picture; Connecting and Closed give the disconnected one.
        /// ImgUri is raised too, so views bound to it refresh.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get => _connectionState;
            private set
            {
                Img = value == ConnectionState.Open ? _connectedImg : _disconnectedImg;
                SetProperty(ref _connectionState, value);
                RaisePropertyChanged("ImgUri");
            }
        }
    }
}

/*
 * Acts as the view model for one device in the configurator tree. Its CFG holds the device's
 * PPKSettings. initChildren creates the child nodes in a fixed order, and GetChild finds them by
 * type. Reads and writes move configuration objects between RubiconConnection.Device, the
 * RubiconConnection.SD store and ConfigManager: device calls run inside Task.Run and the child
 * view models are updated after the await. Device events drive ConnectionState, progress messages
 * to IObserver<Msg> subscribers and connection flags to IObserver<bool> subscribers. SaveChanges
 * drains the shared RubiconVisualObject.ChangedObjects list, so one call flushes pending edits
 * from the whole tree.
 */
using MessageStructs;
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extentions;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.UDP;
using SolsaRio.Configurations.Users;
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using SolsaRio.SNIDs;
using Shared;
using Shared.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Unity;
using ConfigurationSerializer = SolsaRio.ConfigurationSerializer;

namespace RubiconConfigurator.UI.Models.Objects
{
    using Microsoft.Win32;

    using SolsaRio.Configurations.Devices.NetDevices;

    using Utils = Helpers.Utils;

    /// <summary>
    /// Implements two IObservable interfaces with separate subscriber lists. Each Subscribe returns
    /// an Unsubscriber tied to the list it was created with, so the two kinds of subscription never
    /// interfere.
    /// </summary>
    internal sealed class RvoPPK : RubiconVisualObject, IObservable<Msg>, IObservable<bool>, IConfig, IGetCFG
    {
        #region properties

        /// <summary>
        /// This and the following child accessors call GetChild on every access and cache nothing.
        /// Callers therefore see whichever child of that type the most recent initChildren call
        /// added.
        /// </summary>
        public RvoAddressWires AddressWires => GetChild<RvoAddressWires>();

        public RvoPeriphery Periphery => GetChild<RvoPeriphery>();

        public RvoEthernet Ethernet => GetChild<RvoEthernet>();

        public RvoRS232 RS232 => GetChild<RvoRS232>();

        public RvoCommonSettings CommonSettings => GetChild<RvoCommonSettings>();

        public RvoRS485 RS485 => GetChild<RvoRS485>();

        public RvoAreas Areas => GetChild<RvoAreas>();

        public RvoUsers Users => GetChild<RvoUsers>();

        public RvoSMSCommands SMSCommands => GetChild<RvoSMSCommands>();

        public RvoAccessLevels AccessLevels => GetChild<RvoAccessLevels>();

        public RvoCalendar Calendar => GetChild<RvoCalendar>();

        public RvoScripts Scripts => GetChild<RvoScripts>();

        /// <summary>
        /// Fixed at zero. ReadCfgAsync casts a child's FileID to FileIDS when it reads a single
        /// file.
        /// </summary>
        public ushort FileID => 0;

        /// <summary>
        /// Built from the serial number narrowed to ushort, so serials that differ only above 65535
        /// give the same key: 70000 and 4464 both become 4464. UpdateNameInDictionary ORs this
        /// value into its dictionary keys.
        /// </summary>
        internal uint ComplexID => Utils.CreateKeyFromSN((ushort)CFG.SerialNumber);

        /// <summary>
        /// The name is stored on CFG, not in a field. The setter also rewrites the dictionary
        /// entries through UpdateNameInDictionary.
        /// </summary>
        public override string Name
        {
            get => CFG.Name;
            set
            {
                CFG.Name = value;
                RaisePropertyChanged();
                UpdateNameInDictionary();
            }
        }

        /// <summary>
        /// The menu is looked up in the application resources by key on every access, not cached.
        /// </summary>
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["PPKMenu"];

        #region public properties

        public string DeviceVersion
        {
            get => deviceVersion;
            set => SetProperty(ref deviceVersion, value);
        }

        public DateTime? DevTime
        {
            get => devTime;
            set => SetProperty(ref devTime, value);
        }

        public override bool CanDelete => true;

        public RubiconObjectCounter Counter { get; private set; }

        /// <summary>
        /// Every read recomputes all seven counters into CFG.Statistic and returns CFG's own
        /// instance. Raising PropertyChanged for "Statistic" is what refreshes the counts on
        /// screen, as the selection handler and the Version dialog callback do.
        /// </summary>
        public SolsaRio.Statistic Statistic
        {
            get
            {
                CFG.Statistic.Area.Value = Counter.Calculate(CompareCondition.Areas);
                CFG.Statistic.Cfg.Value = Counter.Calculate(CompareCondition.FileSize);
                CFG.Statistic.Nets.Value = Counter.Calculate(CompareCondition.NETDevice);
                CFG.Statistic.Node.Value = Counter.Calculate(CompareCondition.NODEDevice);
                CFG.Statistic.User.Value = Counter.Calculate(CompareCondition.Users);
                CFG.Statistic.File.Value = Counter.Calculate(CompareCondition.FilesAndFolders);
                CFG.Statistic.KA2.Value = Counter.Calculate(CompareCondition.KA2Device);
                return CFG.Statistic;
            }
        }

        /// <summary>
        /// Works as the connect toggle. The field is set before tryConnect because onConnected
        /// returns early while ConnectCheck is false. The false branch disconnects and then calls
        /// onConnectionClosed directly, without waiting for a device event.
        /// </summary>
        public bool ConnectCheck
        {
            get => connect;
            set
            {
                SetProperty(ref connect, value);
                if (value)
                {
                    tryConnect();
                }
                else
                {
                    Disconnect();
                    onConnectionClosed();
                }
            }
        }

        /// <summary>
        /// Chooses the icon between the multi-host and connected images. Disconnect sets this to
        /// false, and the following switch to Closed then puts the disconnected image in place.
        /// </summary>
        public bool MultiHost
        {
            get => multiHost;
            set
            {
                ImgUri = value ? multiHostImg : connectedImg;
                SetProperty(ref multiHost, value);
            }
        }

        public bool IsSNChangeMode
        {
            get => isSNChangeMode;
            set => SetProperty(ref isSNChangeMode, value);
        }

        /// <summary>
        /// Name, SerialNumber, Version, ComplexID and RubiconConnection all read through this
        /// property, so replacing CFG changes every one of them at once.
        /// </summary>
        public SolsaRio.Configurations.PPKSettings CFG
        {
            get => cfg;
            set
            {
                SetProperty(ref cfg, value);
                serialNumber = value.SerialNumber;
            }
        }

        /// <summary>
        /// A second device object kept in step with CFG. Both init and changeSerialNumber copy the
        /// serial number into it, narrowed to ushort.
        /// </summary>
        public PPK IPCFG { get; set; }

        public uint SerialNumber => CFG.SerialNumber;

        /// <summary>
        /// A newly selected type is not applied at once. The dialog receives Counter.Calculate so
        /// it can evaluate the current configuration. Only an OK result writes CFG.PPKVersion and
        /// re-filters the visual tree. Any result raises "Version", so a bound selector falls back
        /// to the stored type after a cancel.
        /// </summary>
        public PPKType Version
        {
            get => CFG.PPKVersion;
            set
            {
                VersionChangeButtonVisibility = Visibility.Visible;
                DialogWindowService.ShowChangeVersionDialog(value, Counter.Calculate, res =>
                {
                    if (res.Result == ButtonResult.OK)
                    {
                        CFG.PPKVersion = value;
                        Utils.ShowAndHideVisualTree(this, value);
                        RaisePropertyChanged("Statistic");
                    }

                    RaisePropertyChanged("Version");
                    selectedFlag = false;
                });
            }
        }

        public SolsaRio.RubiconConnection RubiconConnection => CFG.Connection;

        /// <summary>
        /// True only in the Open state, so Connecting counts as not connected.
        /// </summary>
        public override bool Connected => ConnectionState == ConnectionState.Open;

        /// <summary>
        /// The setter updates the image, then the field, then notifies the bool observers, then
        /// raises "Connected". Observers receive the derived Connected value, so both Connecting
        /// and Closed reach them as false.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get => connState;
            set
            {
                ImgUri = value == ConnectionState.Open ? connectedImg : disconnectedImg;
                SetProperty(ref connState, value);
                notifyChildrenAboutState(Connected);
                // Connected is a computed property. Raising it here lets SyncTimeCommand's
                // ObservesCanExecute re-query CanExecute whenever the state changes.
                RaisePropertyChanged("Connected");
            }
        }

        /// <summary>
        /// This is the request key used whenever this node's own configs go through Request-based
        /// calls, such as SaveToSd(RubiconVisualObject).
        /// </summary>
        public override Request Request => Request.GetVersionRequest;

        public Visibility VersionChangeButtonVisibility
        {
            get => versionChangeButtonVisibility;
            set => SetProperty(ref versionChangeButtonVisibility, value);
        }

        /// <summary>
        /// Created on first access and then reused. SaveChanges serializes it before CFG is saved.
        /// </summary>
        public override AdditionalParamsManager AdditionalParamsManager
        {
            get
            {
                if (_additionalParamsManager == null)
                {
                    _additionalParamsManager = new AdditionalParamsManager(this);
                }

                return _additionalParamsManager;
            }
        }

        #endregion
        #endregion

        #region commands

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public DelegateCommand SetDefaultNameCommand => setDefName ?? (setDefName = new DelegateCommand(OnSetDefaultName));

        public DelegateCommand SetSettingsFromEthernetCommand => setSettingsFromEthernet ?? (setSettingsFromEthernet = new DelegateCommand(OnSetSettingsFromEthernet));

        /// <summary>
        /// CanExecute mirrors Connected and is re-evaluated each time the ConnectionState setter
        /// raises "Connected".
        /// </summary>
        public DelegateCommand SyncTimeCommand => syncTime ??
                                                 (syncTime =
                                                     new DelegateCommand(OnSyncTime).ObservesCanExecute(() => Connected));

        public DelegateCommand RemoveObj => removeObj ?? (removeObj = new DelegateCommand(executeRemoveObj));

        public DelegateCommand<bool?> ChangeVersionCommand => ChangeVersion ?? (ChangeVersion = new DelegateCommand<bool?>(changeVersion));

        public DelegateCommand<string> ChangeSerialNumberCommand => changeSNCmd ?? (changeSNCmd = new DelegateCommand<string>(changeSerialNumber));

        public DelegateCommand ShowHideChangeSNPopupCommand => showHideChangeSNCmd ?? (showHideChangeSNCmd = new DelegateCommand(showHideChangeSNPopup));

        public DelegateCommand<string> CheckSNCommand => checkSNCmd ?? (checkSNCmd = new DelegateCommand<string>(checkSN));

        private void checkSN(string param)
        {
        }

        #endregion
        #region fields
        public Uri SyncImg { get; } = new Uri(@"..\Images\connection.png", UriKind.Relative);
        /// <summary>
        /// ConnectionState switches ImgUri between these icons (connected or disconnected), and
        /// MultiHost switches between multi-host and connected.
        /// </summary>
        private readonly Uri connectedImg = new Uri("..\\Images\\PpkConnected.png", UriKind.Relative);
        private readonly Uri disconnectedImg = new Uri("..\\Images\\PpkDisconnected.png", UriKind.Relative);
        private readonly Uri multiHostImg = new Uri("..\\Images\\PpkMuiltiHost.png", UriKind.Relative);

        private bool isSNChangeMode;
        /// <summary>
        /// Both lists are created in init. showProgress and notifyChildrenAboutState walk them with
        /// foreach, so they must not be changed from inside an OnNext callback.
        /// </summary>
        private List<IObserver<Msg>> observers;
        private List<IObserver<bool>> connectStateObservers;

        private DelegateCommand<bool?> ChangeVersion;

        private DelegateCommand syncTime;

        private DelegateCommand removeObj;

        private DelegateCommand setSettingsFromEthernet;

        private DelegateCommand setDefName;

        private DelegateCommand<string> changeSNCmd;

        private DelegateCommand showHideChangeSNCmd;

        private DelegateCommand<string> checkSNCmd;

        #region private properties

        private string deviceVersion;
        private DateTime? devTime;

        private SolsaRio.Configurations.PPKSettings cfg;

        private ConnectionState connState;
        private uint serialNumber;
        private Visibility versionChangeButtonVisibility;
        private bool connect;
        private bool multiHost;
        private AdditionalParamsManager _additionalParamsManager;

        #endregion

        #endregion

        #region events

        /// <summary>
        /// Raised at the end of each initChildren call, after every child has been added and before
        /// the visual tree is filtered by version.
        /// </summary>
        internal event Action OnInitChildren;

        #endregion
        #region ctor

        /// <summary>
        /// The constructor Unity uses. It builds a new PPKSettings for the given type and default
        /// children. init runs first so that CFG, Counter and the device event hooks exist before
        /// the children are created and the tree is filtered by CFG.PPKVersion.
        /// </summary>
        [InjectionConstructor]
        public RvoPPK(uint serialNumber, PPKType ppkType, ObjectState state = ObjectState.NEW)
            : base(null, state)
        {
            init(serialNumber, ppkType, null, state);
            initChildren();
            UpdateNameInDictionary();
        }

        /// <summary>
        /// Restores a device from a saved RubiconConfigInfo. init takes configInfo.RubiconConfig as
        /// CFG when it is a PPKSettings, and initChildren assigns it again and builds each child
        /// from its matching section.
        /// </summary>
        public RvoPPK(uint serialNumber, RubiconConfigInfo configInfo, ObjectState state = ObjectState.SAVED_WRITED)
            : base(null, state)
        {
            init(serialNumber, configInfo.PPKVersion, configInfo.RubiconConfig, state);
            initChildren(configInfo);
            UpdateNameInDictionary();
        }
        #endregion
        #region methods

        /// <summary>
        /// Clears the version and time shown for the device, then closes the link. ConnectionState
        /// is not changed here; the false branch of ConnectCheck does that through
        /// onConnectionClosed.
        /// </summary>
        internal void Disconnect()
        {
            DeviceVersion = string.Empty;
            DevTime = null;
            MultiHost = false;
            RubiconConnection.Device.Disconnect();
        }

        /// <summary>
        /// Refreshes one child from the device. First the child's current entries are removed from
        /// RubiconConnection.SD under its Request. Then the device is read either as one file
        /// (IConfig, using FileID) or as a list (IVirtConfig). The store is written inside the
        /// worker task, while the view model is updated after the await. Statuses are re-queried at
        /// the end in every case.
        /// </summary>
        internal async Task ReadCfgAsync(RubiconVisualObject child)
        {
            await Task.Run(() =>
            {
                RubiconConnection.SD.RemoveConfigurations(child.Request, child.GetConfigs().ToArray());
            });

            // IConfig is tested first, so a child that implements both interfaces takes the
            // single-file path.
            if (child is IConfig _child)
            {
                ICmdResponce<ConfigObjectBase> responce = null;

                await Task.Run(() =>
                {
                    responce = RubiconConnection.Device.ReadConfiguration(child.Request, (FileIDS)_child.FileID);
                    if (responce.IsSuccessful)
                    {
                        RubiconConnection.SD.WriteConfiguration(responce.Result);
                    }
                });

                // If the read fails, the child's view model is left as it was.
                if (responce != null && responce.IsSuccessful)
                {
                    _child.Update(responce.Result);
                }
            }
            else if (child is IVirtConfig virtCfg)
            {
                List<ConfigObjectBase> configs = null;

                await Task.Run(() =>
                {
                    ICmdResponce<IEnumerable<ConfigObjectBase>> resp = RubiconConnection.Device.ReadConfigurations(child.Request);
                    configs = resp.Result.ToList();
                    // An empty successful result is not written back to the store. virtCfg.Update
                    // still receives the empty list, because configs is non-null.
                    if (resp.IsSuccessful && configs.Count > 0)
                    {
                        RubiconConnection.SD.WriteConfiguration(child.Request, configs);
                    }
                });

                if (configs != null)
                {
                    virtCfg.Update(configs);
                }
            }

            await updateStatuses();
        }

        /// <summary>
        /// Passes the device's IP device settings to the Ethernet child. Cast throws
        /// InvalidCastException during enumeration if any returned item is not an IpDeviceBase.
        /// </summary>
        internal async Task ReadIpDevices()
        {
            var response = await Task.Run(() => RubiconConnection.Device.ReadConfigurations(Request.IPDeviceSettingsRequest));
            if (response.IsSuccessful)
            {
                Ethernet.UpdateIpDevices(response.Result.Cast<IpDeviceBase>());
            }
        }

        /// <summary>
        /// The result of the device write is discarded, and no object state changes afterwards,
        /// unlike WriteCfg.
        /// </summary>
        internal async Task WriteIpDevices(IEnumerable<ConfigObjectBase> ipDevices)
        {
            await Task.Run(() => RubiconConnection.Device.WriteConfiguration(Request.IPDeviceSettingsRequest, ipDevices));
        }

        /// <summary>
        /// Chooses the removal form by the object's Request. Settings-style requests remove only
        /// the first config as a single object. A calendar request passes the RvoSU's CFG together
        /// with the RS485 child's CFG. Any other request removes all configs under that request.
        /// The device result is not checked, so the task returns true unless an exception is
        /// thrown.
        /// </summary>
        internal async Task<bool> RemoveCfg<T>(T obj) where T : RubiconVisualObject
        {
            return await Task.Run(() =>
            {
                var cfgs = obj.GetConfigs().ToArray();
                switch (obj.Request)
                {
                    case Request.CommonSettingsSetRequest:
                    case Request.ApplyMPC23X09X0AERequest:
                    case Request.ApplyEMCRequest:
                    case Request.TCO_SETTINGS_WRITE_REQUEST:
                    case Request.AccessLevelsWriteRequest:
                    case Request.PeripheryWriteRequest:
                    case Request.AISettingsWriteRequest:
                    case Request.RS485SettingsWriteRequest:
                    case Request.RS232SettingsWriteRequest:
                    case Request.UDPSettingsWriteRequest:
                        // First throws InvalidOperationException when GetConfigs yields nothing.
                        var cfg = cfgs.First();
                        RubiconConnection.Device.RemoveConfiguration(cfg);
                        break;
                    case Request.CalendarWriteConfigRequest:
                        // When obj is not an RvoSU, the first argument is null.
                        RubiconConnection.Device.RemoveConfiguration((obj as RvoSU)?.CFG, PPK.RS485.CFG);
                        break;
                    default:
                        RubiconConnection.Device.RemoveConfigurations(obj.Request, cfgs);
                        break;
                }

                return true;
            });
        }

        /// <summary>
        /// Removes an object's data from RubiconConnection.SD only, not from the device. A user is
        /// not removed on its own: the full user list, minus this user, is rewritten under
        /// UsersWriteConfigurationRequest. If Remove finds no equal entry, the list is rewritten
        /// unchanged.
        /// </summary>
        internal void DeleteCfgFromSd<T>(T obj) where T : RubiconVisualObject
        {
            List<ConfigObjectBase> configs = new List<ConfigObjectBase>();
            if (obj is RubiconConfigurator.UI.Models.Children.RvoUser)
            {
                var users = Users.CFGs.ToList();
                users.Remove((UserDB)((RvoUser)obj).CFG);
                RubiconConnection.SD.WriteConfiguration(Request.UsersWriteConfigurationRequest, users);
            }
            else
            {
                configs.AddRange(obj.GetConfigs());
                RubiconConnection.SD.RemoveConfigurations(obj.Request, configs.ToArray());
            }
        }

        /// <summary>
        /// Writes the child's configs to the device. A calendar write is followed by a write of the
        /// RS485 settings, whose result is ignored. Only when the main write succeeds are the
        /// child, its direct children and PPK marked SAVED_WRITED. SaveChanges then runs, which
        /// sets this node to SAVEDNOTWRITED and flushes ChangedObjects.
        /// </summary>
        internal async Task WriteCfg(RubiconVisualObject child)
        {
            var t = await Task.Run(() =>
            {
                var configs = new List<ConfigObjectBase>();
                configs.AddRange(child.GetConfigs());
                var resp = RubiconConnection.Device.WriteConfiguration(child.Request, configs);
                if (child.Request == Request.CalendarWriteConfigRequest)
                {
                    RubiconConnection.Device.WriteConfiguration(RS485.CFG);
                }

                return resp;
            });
            if (t.IsSuccessful)
            {
                child.ChangeState(ObjectState.SAVED_WRITED);
                // Only one level below the child is marked; grandchildren keep their current
                // state.
                if (child.HasChildren)
                {
                    foreach (var rvoChild in child.Children)
                    {
                        rvoChild.ChangeState(ObjectState.SAVED_WRITED);
                    }
                }

                PPK.ChangeState(ObjectState.SAVED_WRITED);
                SaveChanges();
            }
        }

        /// <summary>
        /// Writes any batch of configs under the given request. On success it marks PPK and runs
        /// SaveChanges, but changes the state of no child.
        /// </summary>
        internal async Task WriteCfg(Request request, IEnumerable<ConfigObjectBase> configs)
        {
            var t = await Task.Run(() =>
            {
                return RubiconConnection.Device.WriteConfiguration(request, configs);
            });
            if (t.IsSuccessful)
            {
                PPK.ChangeState(ObjectState.SAVED_WRITED);
                SaveChanges();
            }
        }

        /// <summary>
        /// A null object is ignored. The configs are copied into an array before being written
        /// under rvo.Request.
        /// </summary>
        internal void SaveToSd(RubiconVisualObject rvo)
        {
            if (rvo == null) return;
            var cfgs = new List<ConfigObjectBase>(rvo.GetConfigs()).ToArray();
            RubiconConnection.SD.WriteConfiguration(rvo.Request, cfgs);
        }

        internal void SaveToSd(ConfigObjectBase cfg)
        {
            RubiconConnection.SD.WriteConfiguration(cfg);
        }

        /// <summary>
        /// UpdateChildren calls this for PPKSettings entries. It replaces CFG as a whole instead of
        /// copying fields into it.
        /// </summary>
        public void Update(ConfigObjectBase cfg)
        {
            this.CFG = cfg as SolsaRio.Configurations.PPKSettings;
        }

        /// <summary>
        /// Sends each config to the matching child by its runtime type. A config whose type has no
        /// case is skipped without notice. When several configs share a type, the later one
        /// overwrites the earlier.
        /// </summary>
        internal void UpdateChildren(IEnumerable<ConfigObjectBase> cfgs)
        {
            foreach (var config in cfgs)
            {
                switch (config)
                {
                    case SolsaRio.Configurations.PPKSettings settings:
                        this.Update(settings);
                        break;
                    case SolsaRio.Configurations.CommonSettings.CommonSettings cs:
                        CommonSettings.Update(cs);
                        break;
                    case SolsaRio.Configurations.RS485.RS485Settings rs485:
                        RS485.Update(rs485);
                        break;
                    case SolsaRio.Configurations.Periphery.PeripheryConf pp:
                        Periphery.Update(pp);
                        break;
                    case SolsaRio.Configurations.AddressWires.AISettings ai:
                        AddressWires.Update(ai);
                        break;
                    case SolsaRio.Configurations.RS232.RS232Settings rs23:
                        RS232.Update(rs23);
                        break;
                    case SolsaRio.Configurations.Ethernet.IPDeviceSettings ipconf:
                        Ethernet.Update(ipconf);
                        break;
                    case SolsaRio.Configurations.CalendarAndTimeZones.Calendar c:
                        Calendar.Update(c);
                        break;
                    case SolsaRio.Configurations.SMS.SMSCommands sms:
                        SMSCommands.Update(sms);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns an array of nine config snapshots, not an RvoPPK: a copied PPKSettings followed
        /// by clones from eight children. Each child clone is cast to ConfigObjectBase, so a Clone
        /// that returns another type throws InvalidCastException.
        /// </summary>
        public override object Clone()
        {
            return new ConfigObjectBase[]
                       {
                           new SolsaRio.Configurations.PPKSettings(CFG),
                           (ConfigObjectBase) CommonSettings.Clone(),
                           (ConfigObjectBase) RS485.Clone(),
                           (ConfigObjectBase) Periphery.Clone(),
                           (ConfigObjectBase) AddressWires.Clone(),
                           (ConfigObjectBase) RS232.Clone(),
                           (ConfigObjectBase) Ethernet.Clone(),
                           (ConfigObjectBase)Calendar.Clone(),
                           (ConfigObjectBase)SMSCommands.Clone(),
                       };
        }

        /// <summary>
        /// Persists this node's additional parameters and CFG through ConfigManager. It then
        /// flushes every object in the shared ChangedObjects list: each is marked SAVEDNOTWRITED
        /// and applied, and their configs are written to RubiconConnection.SD under NULLRequest.
        /// </summary>
        public void SaveChanges()
        {
            this.AdditionalParamsManager.Serialize();
            ConfigManager.SaveOrUpdate(CFG);
            ChangeState(ObjectState.SAVEDNOTWRITED);
            // toWrite is a deferred query over ChangedObjects and skips RvoTCO objects. GetConfigs
            // runs only when the write enumerates it, which is after every Apply. That is also why
            // Clear has to come after the write.
            var toWrite = RubiconVisualObject.ChangedObjects.
                Where(obj => !(obj is RvoTCO)).SelectMany(o => o.GetConfigs());
            foreach (var obj in RubiconVisualObject.ChangedObjects)
            {
                obj.ChangeState(ObjectState.SAVEDNOTWRITED);
                obj.Apply();
            }
            RubiconConnection.SD.WriteConfiguration(Request.NULLRequest, toWrite);
            RubiconVisualObject.ChangedObjects.Clear();
        }

        /// <summary>
        /// Chooses a help path from the version. For any PPKType without a case the path stays
        /// empty and nothing opens. Process.Start hands the path to the shell.
        /// </summary>
        protected override void GetHelp()
        {
            var path = string.Empty;
            switch (CFG.PPKVersion)
            {
                case PPKType.M3:
                    path = Notifications.HelpPPKM;
                    break;
                case PPKType.E3:
                    path = Notifications.HelpPPKE;
                    break;
                case PPKType.T3:
                    path = Notifications.HelpPPKT;
                    break;
            }

            if (string.IsNullOrEmpty(path)) return;
            Process.Start(path);
        }

        /// <summary>
        /// Returns only this node's settings; each child contributes its configs through its own
        /// GetConfigs.
        /// </summary>
        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return new[] { CFG };
        }

        /// <summary>
        /// After a Yes, this clears every configuration on the device and writes the full set from
        /// GetConfigInfo. allow is read right after ShowConfirmDialog returns, so the dialog's
        /// callback must have run by then.
        /// </summary>
        internal override async void WriteConfiguration()
        {
            var allow = false;
            DialogWindowService.ShowConfirmDialog(Notifications.ReadWarning,
                res => allow = res.Result == ButtonResult.Yes,
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Exclamation);
            if (allow)
            {
                await Task.Run(() =>
                {
                    RubiconConnection.Device.RemoveAllConfigurations();
                    var rc = this.GetConfigInfo();
                    RubiconConnection.Device.WriteConfiguration(rc);
                });
            }
        }

        /// <summary>
        /// After confirmation, the local configuration for CFG is deleted and recreated in
        /// ConfigManager, and the device is read into a RubiconConfigInfo. The children are then
        /// rebuilt from it, statuses are refreshed and each new child is saved to
        /// RubiconConnection.SD. The rebuild replaces every child object, so references to earlier
        /// children no longer belong to the tree.
        /// </summary>
        internal override async void ReadConfiguration()
        {
            var allow = false;
            DialogWindowService.ShowConfirmDialog(Notifications.ReadWarning,
                res => allow = res.Result == ButtonResult.Yes,
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Exclamation);
            if (!allow) return;
            ConfigManager.DeleteConfiguration(CFG);
            ConfigManager.CreateConfiguration(CFG);
            RubiconConfigInfo rc = this.GetConfigInfo();
            await Task.Run(() => { RubiconConnection.Device.ReadConfiguration(rc); });
            initChildren(rc);
            await updateStatuses();
            foreach (var child in Children)
            {
                SaveToSd(child);
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the device is contacted only after a Yes. The returned
        /// value is the device's IsSuccessful.
        /// </summary>
        internal override async Task<bool> RemoveConfiguration()
        {
            var allow = false;
            DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteFromPPKPattern, Name),
                                        res => allow = res.Result == ButtonResult.Yes,
                                        System.Windows.Forms.MessageBoxButtons.YesNo,
                                        System.Windows.Forms.MessageBoxIcon.Exclamation);
            return allow && await Task.Run(() => RubiconConnection.Device.RemoveAllConfigurations().IsSuccessful);
        }

        /// <summary>
        /// Entries are set through the indexer, so repeated calls from the Name setter overwrite
        /// the same two keys instead of adding new ones. The stored texts do not depend on Name.
        /// </summary>
        internal override void UpdateNameInDictionary()
        {
            RubiconVisualObject.AllDevicesNames[0x0500000000000000ul | ComplexID] = "Консоль";
            RubiconVisualObject.AllDevicesNames[0x0550000000000000ul | ComplexID] = "WEB интерфейс";
        }

        /// <summary>
        /// Selecting the node refreshes Statistic, which recomputes the counters, and shows the
        /// version button. Deselecting changes nothing here.
        /// </summary>
        private void RvoPPK_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    if (IsSelected)
                    {
                        RaisePropertyChanged("Statistic");
                        VersionChangeButtonVisibility = Visibility.Visible;
                    }

                    break;
            }
        }

        /// <summary>
        /// Order matters here. CFG must exist before SDCardPath and IPCFG are derived from it.
        /// RubiconConnection is read through CFG, so it must be reachable before the device events
        /// are attached. ChangeState runs last, after everything else is set.
        /// </summary>
        private void init(uint serialNumber, PPKType ppkType, ConfigObjectBase cfg, ObjectState state)
        {
            CFG = cfg as SolsaRio.Configurations.PPKSettings ?? new SolsaRio.Configurations.PPKSettings(ppkType);
            CFG.SDCardPath = Utils.GetRubiconDirectory(CFG.SerialNumber);
            IPCFG = new PPK(CFG.PPKVersion);
            CFG.SerialNumber = serialNumber;
            IPCFG.SerialNumber = (ushort)serialNumber;
            observers = new List<IObserver<Msg>>();
            connectStateObservers = new List<IObserver<bool>>();
            // Each device event is routed to a handler that updates ConnectionState, progress
            // messages, area statuses, the multi-host icon or the log commands.
            RubiconConnection.Device.Connected += onConnected;
            RubiconConnection.Device.ConnectionFailed += onConnectionFailed;
            RubiconConnection.Device.ConnectionClosed += onConnectionClosed;
            RubiconConnection.Device.ShowProgress += showProgress;
            RubiconConnection.Device.NewLogEvent += onRaisedNewEvent;
            RubiconConnection.Device.NewStatuses += onNewStatus;
            RubiconConnection.Device.MultiHostStateChanged += onMultiHostStateChanged;
            ImgUri = disconnectedImg;
            HasChildren = true;
            Counter = new RubiconObjectCounter(this);
            VersionChangeButtonVisibility = Visibility.Visible;
            PropertyChanged += RvoPPK_PropertyChanged;
            ChangeState(state);
        }

        private void onMultiHostStateChanged(bool isMultiHost)
        {
            MultiHost = isMultiHost;
        }

        private void onNewStatus(IEnumerable<RequestStructs.RequestedStatus> statuses)
        {
            ShowConfigurationStatuses(statuses.ToList());
        }

        /// <summary>
        /// The same list goes to the areas, RS485 and address wires children, in that order. An
        /// exception from any of them is swallowed and stops the later ones for that batch.
        /// updateStatuses calls this from inside Task.Run.
        /// </summary>
        public void ShowConfigurationStatuses(ICollection<RequestStructs.RequestedStatus> statusCollection)
        {
            try
            {
                var collection = statusCollection.ToList();
                Areas.ShowStatuses(collection);
                RS485.ShowStatuses(collection);
                AddressWires.ShowStatuses(collection);
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Static, because it only uses shared state. It wraps the device event together with the
        /// shared user and device name dictionaries, which include the entries
        /// UpdateNameInDictionary adds. Then it runs both application commands, one with the
        /// wrapped event and one with the raw event.
        /// </summary>
        private static void onRaisedNewEvent(RequestStructs.LogEvent @event)
        {
            var ev = new RubiconLogEvent(@event, RubiconVisualObject.AllUsersNames,
                                         RubiconVisualObject.AllDevicesNames);
            ApplicationCommands.OnRaisedLogEvent.Execute(ev);
            ApplicationCommands.OnReadCode.Execute(@event);
        }

        /// <summary>
        /// Clears the existing children and adds thirteen children in the same order in both
        /// branches, either freshly constructed or built from the matching sections of configInfo.
        /// With configInfo, CFG is first replaced by its RubiconConfig. Version filtering runs last
        /// so that it covers every new child.
        /// </summary>
        private void initChildren(RubiconConfigInfo configInfo = null)
        {
            ClearChilds();
            if (configInfo == null)
            {
                AddChild(new RvoCommonSettings(this));
                AddChild(new RvoPeriphery(this));
                AddChild(new RvoAddressWires(this));
                AddChild(new RvoRS485(this));
                AddChild(new RvoRS232(this));
                AddChild(new RvoEthernet(this));
                AddChild(new RvoUDP(this));
                AddChild(new RvoAreas(this));
                AddChild(new RvoUsers(this));
                AddChild(new RvoAccessLevels(this));
                AddChild(new RvoCalendar(this));
                AddChild(new RvoScripts(this));
                AddChild(new RvoSMSCommands(this));
            }
            else
            {
                CFG = configInfo.RubiconConfig;
                AddChild(new RvoCommonSettings(configInfo.CommonSettings, this));
                AddChild(new RvoPeriphery(configInfo.PeripheryConf, this));
                AddChild(new RvoAddressWires(configInfo.AISettings, configInfo.WireSettings1, configInfo.WireSettings2,
                                             this));
                AddChild(new RvoRS485(configInfo.RS485Settings, this));
                AddChild(new RvoRS232(configInfo.RS232Settings, this));
                // The IP devices are loaded into the Ethernet child before it is added to the
                // tree.
                var eth = new RvoEthernet(configInfo.IPDeviceSettings, this);
                eth.UpdateIpDevices(configInfo.IpDevices);
                AddChild(eth);
                AddChild(new RvoUDP(configInfo.UdpSettings, this));
                AddChild(new RvoAreas(configInfo.AreasList, this));
                AddChild(new RvoUsers(configInfo.UsersList_v2, this));
                AddChild(new RvoAccessLevels(configInfo.AccessLevels, this));
                AddChild(new RvoCalendar(configInfo.Calendar, this));
                AddChild(new RvoScripts(configInfo.Scripts, this));
                AddChild(new RvoSMSCommands(configInfo.SMSCommands, this));
            }

            OnInitChildren?.Invoke();
            Utils.ShowAndHideVisualTree(this, CFG.PPKVersion);
        }

        /// <summary>
        /// Sends a Msg with Name, the text and the percent to each Msg observer. Calls made inside
        /// this class pass only text, so those messages carry a percent of 0.
        /// </summary>
        private void showProgress(string fileName, int percent = 0)
        {
            foreach (var observer in observers)
            {
                observer.OnNext(new Msg(Name, fileName, percent));
            }
        }

        /// <summary>
        /// Reports the close, sets the state to Closed and clears every child status.
        /// </summary>
        private void onConnectionClosed()
        {
            showProgress("Отключено");
            ConnectionState = ConnectionState.Closed;
            resetStatuses();
        }

        private void resetStatuses()
        {
            foreach (var child in Children.OfType<IStatus>())
            {
                child.ResetStatuses();
            }
        }

        /// <summary>
        /// Does the same reset as a close, then shows a blocking error box with the failure text.
        /// </summary>
        private void onConnectionFailed(string failInfo)
        {
            showProgress("Ошибка подключения: " + failInfo);
            ConnectionState = ConnectionState.Closed;
            resetStatuses();
            MessageBox.Show(failInfo, "Ошибка подключения", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// The event is ignored unless the user asked to connect, the device reports connected and
        /// the state is not already Open. This keeps repeated Connected events from repeating the
        /// setup. A successful GetVersion sets Open. Device time and build are read only when a
        /// version value came back; otherwise devBuildVersion stays 0.
        /// </summary>
        private async void onConnected()
        {
            if (!ConnectCheck) return;
            if (!RubiconConnection.Device.IsConnected) return;
            if (ConnectionState == ConnectionState.Open) return;
            showProgress(Name + " : Подключено");
            RubiconConnection.Device.ResetEventIndex();
            uint devBuildVersion = 0;
            var version = CFG.Connection.Device.GetVersion();
            if (version.IsSuccessful)
            {
                ConnectionState = ConnectionState.Open;
                if (version.Result != null)
                {
                    DeviceVersion = version.Result.Value.ToString();
                    DevTime = CFG.Connection.Device.GetSystemTime().Result;
                    devBuildVersion = version.Result.Value.Build;
                }
            }
            else
            {
                showProgress(version.Msg);
            }

            // Nothing more runs unless at least one of the four feature flags is set.
            if (!CFG.IsCompareConfig && !CFG.IsViewAreaStatus && !CFG.ShowStatistic && !CFG.IsPacketWriteConfig) return;
            // The build number gates comparison and status reading. Build 1771 or higher runs
            // them. Build 1770 or lower, or 0 when no version was read, turns off three flags in
            // CFG; IsPacketWriteConfig is not cleared.
            if (devBuildVersion > 1770)
            {
                if (CFG.IsCompareConfig)
                {
                    // Files fetched from the device are passed with this node to
                    // ShowConfigurationDifferences.
                    var l = RubiconConnection.Device.GetFiles(0x0001, 0xFFFF);
                    Utils.ShowConfigurationDifferences(this, l);
                }
                if (CFG.IsViewAreaStatus)
                {
                    await updateStatuses();
                }
            }
            else
            {
                CFG.IsCompareConfig = CFG.IsViewAreaStatus = CFG.ShowStatistic = false;
            }
        }

        /// <summary>
        /// Builds the full request list first and returns without a device call if it is empty.
        /// Requests go out in batches of at most 15. For 31 requests, requestsCount = 31 / 15 + (31
        /// % 15 &gt; 0 ? 1 : 0) = 2 + 1 = 3, so the batches hold 15, 15 and 1. Each batch's result
        /// is shown as soon as it arrives, still on the worker thread.
        /// </summary>
        private async Task updateStatuses()
        {
            var request = new List<RequestStruct>();
            createRequest(request, PPK.ComplexID);
            if (request.Count <= 0) return;
            await Task.Run(() =>
            {
                var requestsCount = request.Count / 15 + (request.Count % 15 > 0 ? 1 : 0);

                for (int i = 0; i < requestsCount; i++)
                {
                    var requests = new List<RequestStruct>();

                    requests.AddRange(request.Skip(i * 15).
                        Take(15));
                    var list = RubiconConnection.Device.GetStatuses(requests);
                    if (requests.Count > 0)
                    {
                        ShowConfigurationStatuses(list);
                    }
                }
            });
        }

        /// <summary>
        /// Entries are added in this order: wire requests for sn, then one entry per RvoSU on RS485
        /// keyed by its ComplexID (plus wire requests for RvoKA2 units), then per area an entry
        /// keyed by SNID(sn, area id) followed by its TCO requests. Every entry added directly here
        /// uses SNID(0, 0) as AreaSNID.
        /// </summary>
        private void createRequest(ICollection<RequestStruct> list, uint sn)
        {
            Utils.FillWireRequest(list, sn);
            foreach (var child in RS485.Children.OfType<RvoSU>())
            {
                var snid = new SNID(child.CFG.ID.ComplexID);
                list.Add(new RequestStruct { AreaSNID = new SNID(0, 0), TcoSNID = snid, Name = "" });
                if (child is RvoKA2)
                {
                    Utils.FillWireRequest(list, child.CFG.ID.ComplexID);
                }
            }

            foreach (var area in Areas.CFGs)
            {
                var areaSnid = new SNID(sn, area.ObjSNID.ID);
                list.Add(new RequestStruct() { AreaSNID = new SNID(0, 0), TcoSNID = areaSnid, Name = area.Name });
                Utils.FillTCORequests(list, area, areaSnid);
            }
        }

        private static void executeRemoveObj()
        {
            ApplicationCommands.RemoveSelected.Execute(null);
        }

        /// <summary>
        /// Connection properties are applied before each attempt, and the state becomes Connecting
        /// before Connect is called. onConnected only skips when the state is Open, so the
        /// Connecting state does not stop it.
        /// </summary>
        private void tryConnect()
        {
            CFG.Connection.Device.ApplyConnectionProperties();
            ConnectionState = ConnectionState.Connecting;
            CFG.Connection.Device.Connect();
        }

        private void OnSetDefaultName()
        {
            Name = CFG.DefaultName;
        }

        /// <summary>
        /// Shared by changeVersion and the Version dialog callback. After one true value has
        /// toggled the button, further true values are ignored until a false value or a finished
        /// version dialog clears the flag.
        /// </summary>
        bool selectedFlag;

        /// <summary>
        /// Null or false shows the button. The first true toggles it between Visible and Collapsed
        /// and sets selectedFlag. For example, starting from Visible, the sequence true, true,
        /// false gives Collapsed, Collapsed, Visible.
        /// </summary>
        private void changeVersion(bool? isSelected)
        {
            if (!isSelected.HasValue)
            {
                VersionChangeButtonVisibility = Visibility.Visible;
            }
            else
            {
                if (!isSelected.Value)
                {
                    VersionChangeButtonVisibility = Visibility.Visible;
                    selectedFlag = false;
                }
                else
                {
                    if (selectedFlag)
                    {
                        return;
                    }
                    VersionChangeButtonVisibility = VersionChangeButtonVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    selectedFlag = true;
                }
            }
        }

        /// <summary>
        /// After a Yes, copies the Ethernet child's IP and server port into CFG's host fields; the
        /// port is cast to int. "CFG" is raised because the fields are set on the settings object,
        /// so no property of this class would otherwise notify.
        /// </summary>
        private void OnSetSettingsFromEthernet()
        {
            var eth = Ethernet.CFG;
            if (MessageBox.Show(
                    "Из настроек будут взяты следующие параметры:" +
                    Environment.NewLine +
                    $"1.IP-адресс прибора:{eth.Ip}{Environment.NewLine}" +
                    $"2.IP-порт прибора:{eth.Server.Port}{Environment.NewLine}" +
                    "Продолжить?",
                    Notifications.ProgramName,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Information) != MessageBoxResult.Yes) return;

            CFG.HostName = eth.Ip.ToString();
            CFG.HostPort = (int)eth.Server.Port;
            RaisePropertyChanged("CFG");
        }

        private void notifyChildrenAboutState(bool state)
        {
            foreach (var observer in connectStateObservers)
            {
                observer.OnNext(state);
            }
        }

        /// <summary>
        /// Sends the local DateTime.Now. On success DevTime is set to that same value instead of
        /// being read back from the device.
        /// </summary>
        private void OnSyncTime()
        {
            if (Connected == false) return;
            var curDateTime = DateTime.Now;
            var resp = CFG.Connection.Device.SetSystemTime(curDateTime);
            if (resp.IsSuccessful)
            {
                DevTime = curDateTime;
            }
        }

        private void showHideChangeSNPopup()
        {
            IsSNChangeMode = !IsSNChangeMode;
        }
        /// <summary>
        /// The popup closes first, even when the input is rejected. Text that fails uint parsing,
        /// or a refusal from ConfigManager, leaves everything unchanged. updateReferences must run
        /// before CFG.SerialNumber changes, because it finds TCOs by the old serial through
        /// SerialNumber.
        /// </summary>
        private void changeSerialNumber(string param)
        {
            IsSNChangeMode = false;
            if (!uint.TryParse(param, out var newSN)) return;
            if (!ConfigManager.SetNewSerialNumber(CFG, newSN)) return;
            updateReferences(newSN);

            CFG.SerialNumber = newSN;
            IPCFG.SerialNumber = (ushort)newSN;
            RaisePropertyChanged(nameof(SerialNumber));
        }
        /// <summary>
        /// Compares each TCO's device serial with the old serial narrowed to ushort. For example,
        /// serial 70000 matches a TCO device serial of 4464. Matching TCOs get a new PPK-type HID
        /// carrying the new serial, also narrowed, and are marked changed and redrawn.
        /// </summary>
        private void updateReferences(uint newSN)
        {
            foreach (var tco in Areas.GetChildren<RvoArea>()
                .SelectMany(a => a.Children.OfType<RvoTCO>())
                .Where(t => t.CFG.DeviceID.SerialNumber.Equals((ushort)SerialNumber)))
            {
                tco.CFG.DeviceID = new HID(NetDevType.PPK, (ushort)newSN);
                tco.RaisedChanges();
                tco.RefreshView();
            }
        }
        #endregion
        #region interface implementations
        /// <summary>
        /// Duplicate subscriptions are ignored, but each call still returns a new Unsubscriber;
        /// disposing any one of them removes the single list entry.
        /// </summary>
        public IDisposable Subscribe(IObserver<Msg> observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }

            return new Unsubscriber(observers, observer);
        }

        /// <summary>
        /// Subscribers receive the Connected value on every ConnectionState change, through
        /// notifyChildrenAboutState.
        /// </summary>
        public IDisposable Subscribe(IObserver<bool> observer)
        {
            if (!connectStateObservers.Contains(observer))
            {
                connectStateObservers.Add(observer);
            }

            return new Unsubscriber(connectStateObservers, observer);
        }
        #endregion

        /// <summary>
        /// Each instance holds one list-and-observer pair, set by whichever constructor built it;
        /// the other pair stays null. Dispose removes the observer only if it is still present, so
        /// disposing twice does nothing the second time.
        /// </summary>
        private class Unsubscriber : IDisposable
        {
            private readonly IObserver<Msg> _observer;
            private readonly IObserver<bool> _connStateObserver;
            private readonly List<IObserver<Msg>> _observers;
            private readonly List<IObserver<bool>> _connStateObservers;

            public Unsubscriber(List<IObserver<Msg>> observers, IObserver<Msg> observer)
            {
                _observer = observer;
                _observers = observers;
            }

            public Unsubscriber(List<IObserver<bool>> connStateObservers, IObserver<bool> observer)
            {
                _connStateObserver = observer;
                _connStateObservers = connStateObservers;
            }

            public void Dispose()
            {
                if (_observer != null && _observers.Contains(_observer))
                {
                    _observers.Remove(_observer);
                }
                else
                {
                    if (_connStateObservers != null && _connStateObservers.Contains(_connStateObserver))
                    {
                        _connStateObservers.Remove(_connStateObserver);
                    }
                }
            }
        }
    }
}

/*
 * Base for tree nodes backed by a single config object, CFG. Edits call RaiseChanges, which marks
 * the node NOTSAVED and registers it in ChangedObjects; a TCOVM child registers its parent
 * instead. Save stores CFG locally. WriteConfiguration saves a dirty node, unregisters it and
 * sends CFG to the device under the file ID from GetID. ReadConfiguration replaces CFG with the
 * device copy and stores it locally.
 */
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.UDP;
using SolsaRio.Enums;
using System.Windows.Forms;

namespace RubiconConfigurator.UI.Models
{
    internal abstract class SingleFileConfig<TConfig, TParent> : RubiconVisualObject, IConfig<TConfig>,
        IGetConfig
        where TConfig : ConfigObjectBase
        where TParent : RubiconVisualObject
    {
        private TConfig _cfg;
        private TParent _parent;

        private DelegateCommand<object> _onRaisedChanges;

        public DelegateCommand<object> OnRaisedChanges
        {
            get { return _onRaisedChanges ?? (_onRaisedChanges = new DelegateCommand<object>(RaiseChanges)); }
        }
        /// <summary>
        /// Subclasses return false to make AllowDelete refuse without asking.
        /// </summary>
        public virtual bool CanDelete
        {
            get { return true; }
        }
        /// <summary>
        /// Untyped view of CFG for IGetConfig, which ChangedObjects.SaveChanges() uses to collect
        /// configs.
        /// </summary>
        public ConfigObjectBase Config
        {
            get { return CFG; }
        }

        public TParent Parent
        {
            get { return _parent; }
            set { SetProperty(ref _parent, value); }
        }
        public virtual TConfig CFG
        {
            get { return _cfg; }
            protected set { SetProperty(ref _cfg, value); }
        }
        public override PPKVM PPK
        {
            get { return Parent as PPKVM ?? Parent.PPK; }
        }

        protected SingleFileConfig(TConfig cfg, TParent parent)
        {
            Parent = parent;
            CFG = cfg;
        }

        /// <summary>
        /// The first matching case wins. WireSettings maps by WireNumber: 1 gives Wire1File and 2
        /// gives Wire2File. Device, area, access-level, time-zone and script configs carry their
        /// own numeric IDs, which are cast to FileIDS. A null CFG or an unmatched type falls to the
        /// default 0.
        /// </summary>
        protected override FileIDS GetID()
        {
            switch (CFG)
            {
                case CommonSettings.CommonSettings _:
                    return FileIDS.CommonSettings;
                case Periphery.PeripheryConf _:
                    return FileIDS.Peripheryie;
                case AISettings _:
                    return FileIDS.AIFile;
                case WireSettings wire when wire.WireNumber == 1:
                    return FileIDS.Wire1File;
                case WireSettings wire when wire.WireNumber == 2:
                    return FileIDS.Wire2File;
                case RS485Settings _:
                    return FileIDS.RS485File;
                case RS232Settings _:
                    return FileIDS.RS232File;
                case IPDeviceSettings _:
                    return FileIDS.IPDeivcesFile;
                case UDPServerSettings _:
                    return FileIDS.UDPServer;
                case SolsaRio.Configurations.CalendarAndTimeZones.Calendar _:
                    return FileIDS.CalendarFile;
                case SMSCommands _:
                    return FileIDS.SMSFile;
                case Devices.NetDevices.NetDevice ndevice:
                    return (FileIDS) ndevice.FileID;
                case Devices.IPDevices.IpDeviceBase ipdevice:
                    return (FileIDS) ipdevice.FileID;
                case Area area:
                    return (FileIDS) area.AreaID;
                case AccessLevel accesslevel:
                    return (FileIDS) accesslevel.FullId;
                case SolsaRio.Configurations.CalendarAndTimeZones.TimeZone tz:
                    return (FileIDS) tz.FileID;
                case Scripts.Script script:
                    return (FileIDS) script.FileID;
                default:
                    return 0;
            }
        }

        public virtual void Update(TConfig cfg)
        {
            if (cfg == null) return;
            // Resetting to null first makes SetProperty raise a change even when cfg is the same
            // reference as the current CFG, so bindings refresh.
            CFG = default(TConfig);
            CFG = cfg;
            // Name is announced again because its value may come from overrides that read CFG.
            RaisePropertyChanged(nameof(Name));
        }

        public virtual void RaiseChanges(object property = null)
        {
            StateContext.ChangeState(ObjectState.NOTSAVED);

            // A TCOVM child registers its parent once and marks the parent NOTSAVED through the
            // parent's RaiseChanges. Later changes stop at the Contains check, but this node's own
            // state is still set.
            if (this is TCOVM child)
            {
                if (ChangedObjects.Contains(PPK, child.Parent)) return;
                ChangedObjects.Add(PPK, child.Parent);
                child.Parent.RaiseChanges();
                return;
            }

            // The Contains check keeps each node in ChangedObjects only once.
            if (!ChangedObjects.Contains(PPK, this)) ChangedObjects.Add(PPK, this);
        }

        protected virtual void OnReadConfiguration()
        {
        }

        public override async void ReadConfiguration()
        {
            var resp = await readConfiguration();
            // A null response, which the base readConfiguration always returns, or a failed one
            // leaves CFG and the state untouched.
            if (resp == null || !resp.IsSuccessful) return;
            Update(resp.Result);
            // Only this node's CFG is stored locally, and the state goes straight to SAVED_WRITED
            // rather than through Save's SAVEDNOTWRITED.
            ConfigManager.Save(PPK.CFG, CFG);
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
            OnReadConfiguration();
        }

        public override async void WriteConfiguration()
        {
            // A clean node skips the local save and is written as it stands.
            if (StateContext.IsDirty)
            {
                ApplyChanges();
                ConfigManager.Save(PPK.CFG, CFG);
                // Unregistering here stops a later ChangedObjects.SaveChanges from applying this
                // node's edits again.
                ChangedObjects.Remove(PPK, this);
            }

            var resp = await PPK.RubiconConnection.WriteConfiguration(GetID(), CFG);
            // A missing or failed response leaves the node saved locally but not written.
            if (resp == null || !resp.IsSuccessful)
            {
                StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
                return;
            }
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        protected virtual Task<ICmdResponce<TConfig>> readConfiguration()
        {
            return Task.FromResult((ICmdResponce<TConfig>) null);
        }

        public bool AllowDelete()
        {
            if (!CanDelete) return false;
            // result starts true, so it stays true unless the dialog callback has run and seen a
            // non-Yes answer. RemoveConfiguration instead starts from false.
            var result = true;
            DialogWindowService.ShowConfirmDialog(string.Format(ResourceLibrary.Properties.Notifications.DeleteLocalPattern, Name),
                res => { result = res.Result == Prism.Services.Dialogs.ButtonResult.Yes; },
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            return result;
        }

        public override void Save()
        {
            ConfigManager.Save(PPK.CFG, CFG);
            // A local save leaves the device copy outdated until WriteConfiguration succeeds.
            StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
        }
    }
}

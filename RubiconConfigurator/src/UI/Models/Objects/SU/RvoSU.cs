/*
 * Base node for a device on an RS-485 line, exposing its NetDevice config, user and access-level
 * choices from the owning controller, and live status. FriendlyName and Description live in
 * AdditionalParamsManager keyed by FileID, while the cached firmware version is keyed by the
 * config's ComplexID. Status updates arrive through ShowStatuses, which picks the entries
 * addressed to this device. It hands them to a NetDeviceStatusTrackerBase created in the
 * constructor.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Statuses;
using RubiconConfigurator.UI.Statuses;
using RubiconConfigurator.UI.Viewers.Dialogs;
using RubiconConfigurator.UI.ViewModels;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Extensions;
using SolsaRio.RequestStructs;
using SolsaRio.SNIDs;
using Rs;
using Shared.Helpers;
using Shared.Interfaces;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    abstract class RvoSU : RubiconVisualObject, IConfig, IGetCFG, Models.Interfaces.IStatus
    {
        protected static List<ComboBoxItem<ushort>> users = new List<ComboBoxItem<ushort>>();

        protected static List<ComboBoxItem<ushort>> accessLevels = new List<ComboBoxItem<ushort>>();
        private static readonly Uri _defaultUri = new Uri("..\\Images\\Rs485Device.png", UriKind.Relative);

        private DelegateCommand _getVersionCommand;

        private SUVersionView _versionView;

        public DelegateCommand GetVersionCommand
        {
            get
            {
                return _getVersionCommand ?? (_getVersionCommand = new DelegateCommand(getVersion));
            }
        }

        internal StatusTrackerBase<RvoSU> StatusTrackerBase { get; }

        public abstract NetDevice CFG { get; }
        public IEnumerable<ComboBoxItem<ushort>> Users
        {
            get
            {
                // Take(1) keeps any leading entry, then appends the current PPK's users. The
                // static list is shared by all SU nodes and rebuilt on each read rather than per
                // device.
                users = users.Take(1).ToList();
                users.AddRange(PPK.Users.CFGs.Select(u => new ComboBoxItem<ushort>(u.Number, u.Name)));
                return users;
            }
        }

        public IEnumerable<ComboBoxItem<ushort>> AccessLevels
        {
            get
            {
                // Same rebuild as Users, also copying IsDeny so denied levels can be marked.
                accessLevels = accessLevels.Take(1).ToList();
                accessLevels.AddRange(PPK.AccessLevels.CFGs.Select(al => new ComboBoxItem<ushort>(al.FullId, al.Name)
                {
                    IsDeny = al.IsDeny
                }));
                return accessLevels;
            }
        }

        public SUVersionView VersionView
        {
            get { return _versionView; }
            set { SetProperty(ref _versionView, value); }
        }

        public override System.Windows.Controls.ContextMenu ContextMenu
          => (System.Windows.Controls.ContextMenu)System.Windows.Application.Current.Resources["DeviceMenu"];

        public string FriendlyName
        {
            // Stored outside CFG in AdditionalParamsManager under FileID; OnDelete removes it
            // together with Description.
            get => (string)AdditionalParamsManager.GetParam(CFG.FileID, nameof(FriendlyName));
            set => AdditionalParamsManager.SaveParam(CFG.FileID, value, nameof(FriendlyName));
        }

        public string Description
        {
            get => (string)AdditionalParamsManager.GetParam(CFG.FileID, nameof(Description));
            set => AdditionalParamsManager.SaveParam(CFG.FileID, value, nameof(Description));
        }

        public override SolsaRio.Enums.Request Request => SolsaRio.Enums.Request.CONFIG_AND_STATUS;

        public override bool CanDelete => true;

        public override String Name => CFG.Name;

        public ushort SerialNumber
        {
            get => CFG?.SerialNumber ?? 0;
            set
            { 
				// With no config the setter does nothing, and the getter reports 0.
				if (CFG == null) return;

				// This loop must run before CFG.SerialNumber changes, because the filter reads
				// SerialNumber, which is still the old serial. Reversing the order would find no
				// zones to rebind. Each matching TCO gets a new HID with this device's type and
				// the new serial, and is marked changed and refreshed.
				foreach (var tco in PPK.Areas
									.GetChildren<Models.Children.RvoArea>()
									.SelectMany(a => a.Children.OfType<RvoTCO>())
									.Where(t => t.CFG.DeviceID.SerialNumber.Equals(SerialNumber)))
				{
					tco.CFG.DeviceID = new SolsaRio.Configurations.HID(CFG.Type, value);
					tco.RaisedChanges();
					tco.RefreshView();
				}
                CFG.SerialNumber = value;
                RaisePropertyChanged(nameof(Name));
                UpdateNameInDictionary();
                RaisePropertyChanged(nameof(SerialNumber));
            }
        }

        public ushort FileID => CFG.FileID;

        internal RvoSU(RvoRS485 parent)
          : base(parent, ObjectState.NEW)
        {
            ImgUri = _defaultUri;
            // The tracker receives the ErrorCode and Status values that ShowStatuses selects.
            StatusTrackerBase = new NetDeviceStatusTrackerBase(this);
            RaisePropertyChanged(nameof(SerialNumber));
        }

        protected override bool OnDelete()
        {
			bool result = true;
			DialogWindowService.ShowConfirmDialog(
			string.Format(Shared.Properties.Notifications.DeleteLocalPattern, Name),
			  res => result = res.Result == ButtonResult.Yes,
			  MessageBoxButtons.YesNo,
			  MessageBoxIcon.Warning);
			// Extra parameters are dropped only on a confirmed delete.
			if (result)
				AdditionalParamsManager.DeleteParams(CFG.FileID, nameof(FriendlyName), nameof(Description));
			return result;
        }

        protected override object GetValueFromCFG(string propName)
        {
            return null;
        }

        public virtual void Update(SolsaRio.Configurations.ConfigObjectBase cfg)
        {
            Init(cfg);
        }

        public override System.Collections.Generic.IEnumerable<SolsaRio.Configurations.ConfigObjectBase> GetConfigs()
        {
            // Apply runs first so pending edits are in CFG before it is returned.
            Apply();
            return new List<SolsaRio.Configurations.ConfigObjectBase> { CFG };
        }

        internal override SolsaRio.Interfaces.IFilepackable GetFile() => CFG.GetFile();

        internal sealed override void UpdateNameInDictionary()
        {
            // Registers the name under two keys: the device's own ComplexID, and the key
            // RvoIpDevice also uses, with FileID in the top 16 bits over the PPK's ComplexID.
            RubiconVisualObject.AllDevicesNames[CFG.ID.ComplexID] = Name;
            RubiconVisualObject.AllDevicesNames[((ulong)CFG.FileID << 48) | PPK.ComplexID] = Name;
        }

        public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
        {
            // Materialized once because the sequence is filtered here and, for RvoKA2, passed on
            // whole.
            List<RequestStructs.RequestedStatus> statuses = statusesCollection.ToList();

            // Matches entries whose area and object IDs are zero and whose object serial equals
            // this device's ComplexID; if several match, the last one wins.
            foreach (var st in statuses.Where(s => s.AreaSNID.ID.Equals(0)
                                                && s.ObjSNID.ID.Equals(0)
                                                && CFG.ID.ComplexID.Equals(s.ObjSNID.SerialNumber)))
            {
                StatusTrackerBase.ErrorCode = st.ErrorCode;
                StatusTrackerBase.Status = st.Status;
            }

            if (this is RvoKA2 ka2)
                ka2.AddressWires.ShowStatuses(statuses);
            // Raised so bindings reread ImgUri after the status change.
            RaisePropertyChanged(nameof(ImgUri));
        }

        public void ResetStatuses()
        {
            StatusInfo = string.Empty;
            Hint = string.Empty;
            // Restores the plain device image used before any status arrived.
            ImgUri = _defaultUri;
            if (this is RvoKA2 ka2)
                ka2.AddressWires.ResetStatuses();
        }

        private void getVersion()
        {
            // Runs off the UI thread. A failed call or empty result leaves VersionView unchanged,
            // while a success both shows the version and caches it under ComplexID for
            // InitVersion.
            System.Threading.Tasks.Task.Run(() =>
            {
                var answer = PPK.RubiconConnection.Device.GetSUVersion(CFG.FileID);
                if (!answer.IsSuccessful || !answer.Result.HasValue) return;
                var version = answer.Result.Value;
                VersionView = new SUVersionView(version);
                AdditionalParamsManager.SaveParam(CFG.ID.ComplexID, version, nameof(SUVersion));
            });
        }

        protected void InitVersion()
        {
            // Shows a version only if one was cached earlier; otherwise VersionView keeps its
            // current value.
            if (AdditionalParamsManager.Contains(CFG.ID.ComplexID,nameof(SUVersion)))
                VersionView = new SUVersionView((SUVersion)AdditionalParamsManager.GetParam(CFG.ID.ComplexID, nameof(SUVersion)));
        }
    }
}

/*
 * Base view model for a networked device configuration held in CFG. It builds the user and
 * access-level choice lists from the panel tree, and stores the friendly name, description and
 * cached version in AdditionalParamsManager. It keeps the shared AllDevicesNames map current under
 * two keys per device and applies status reports through a status tracker. Changing the serial
 * number first re-points linked area children to the new HID, then updates CFG.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading.Tasks;

using SolsaRio;
using SolsaRio.Enums;
using SolsaRio.RequestStructs;
using SolsaRio.Configurations;
using SolsaRio.Interfaces;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Users;
using SolsaRio.Extensions;

using Prism.Commands;

using ResourceLibrary.Utils;

using RubiconConfigurator.UI;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.Children;
using RubiconConfigurator.UI.ViewModels;
using RubiconConfigurator.UI.Statuses;
using RubiconConfigurator.UI.Models.Statuses;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
	internal abstract class NetDeviceVM : RubiconObject<NetDevice>, IDeletable, IStatus
	{
		/// <summary>
		/// Entry with value 0 that stays first in the Users list.
		/// </summary>
		protected static readonly ComboBoxItem<ushort> _empty = new ComboBoxItem<ushort>(0, "Не применять");
		
		/// <summary>
		/// Static, so all device view models share and rebuild this one list.
		/// </summary>
		protected static List<ComboBoxItem<ushort>> users = new List<ComboBoxItem<ushort>> { _empty };
		private static readonly string _defaultUri = "Rs485Device.png";

		private DelegateCommand _getVersionCommand;
		private SUVersionView _versionView;

		public override FileIDS FileID => (FileIDS)CFG.FileID;

		public DelegateCommand GetVersionCommand => _getVersionCommand ?? (_getVersionCommand = new DelegateCommand(getVersion));

		internal StatusTrackerBase<NetDeviceVM> StatusTrackerBase { get; private set; }

		public IEnumerable<ComboBoxItem<ushort>> Users
		{
			get
			{
				IEnumerable<ComboBoxItem<ushort>> configs = TreeHelper.GetUserConfigs(PPKId).Select(u =>
				new ComboBoxItem<ushort>(u.Number, u.Name));

				// Take(1) keeps only the empty entry, so repeated reads don't pile up configs;
				// ToList makes a new list, leaving lists returned earlier unchanged.
				users = users.Take(1).ToList();
				users.AddRange(configs);
				return users;
			}
		}

		public virtual IEnumerable<ComboBoxItem<ushort>> AccessLevels
		{
			get
			{
				var ppk = TreeHelper.GetPPK(PPKId);
				// Lazy query: the panel's access levels are read again on each enumeration.
				return
					ppk.AccessLevelsVm.Configs.Select(
						al =>
						new ComboBoxItem<ushort>(al.FileID, al.Name)
						{
							IsDeny = al.IsDeny
						});
			}
		}

		public SUVersionView VersionView
		{
			get { return _versionView; }
			set { SetProperty(ref _versionView, value); }
		}

		public string FriendlyName
		{
			// Keyed by file ID, while the version cache uses the HID complex ID.
			get { return (string)AdditionalParamsManager.GetParam(CFG.FileID, "FriendlyName"); }
			set { AdditionalParamsManager.SaveParam(CFG.FileID, value, "FriendlyName"); }
		}

		public string Description
		{
			get { return (string)AdditionalParamsManager.GetParam(CFG.FileID, "Description"); }
			set { AdditionalParamsManager.SaveParam(CFG.FileID, value, "Description"); }
		}

		public override string Name
		{
			get { return CFG.Name; }
		}
		
		public ushort SerialNumber
		{
			get { return CFG?.SerialNumber ?? 0; }

			set
			{
				if(CFG == null) return;
				// The lazy filter reads SerialNumber, which is still the old value here; it must
				// run before CFG.SerialNumber changes below, or it would match nothing. Matching
				// uses the serial number only.
				var las = TreeHelper.GetAreas(PPKId).SelectMany(a => a.Children).Where(t => t.CFG.DeviceID.SerialNumber.Equals(SerialNumber));
				foreach(var la in las)
				{
					// The new HID keeps this device's type and takes the new serial.
					la.CFG.DeviceID = new HID(CFG.Type, value);
					la.RefreshView();
				}
				CFG.SerialNumber = value;
				RaisePropertyChanged(nameof(Name));
				UpdateNameInDictionary();
				RaisePropertyChanged(nameof(SerialNumber));
			}
		}

		protected NetDeviceVM(NetDevice cfg, Guid ppkid) : base(cfg, ppkid)
		{
			init<NetDevice>();
		}

		private void init<T>() where T : NetDevice, new()
		{
			if(CFG == null)
				CFG = new T();

			ContextMenu = (ContextMenu)Application.Current.Resources["DeviceMenu"];
			Img = _defaultUri;
			StatusTrackerBase = new NetDeviceStatusTrackerBase<NetDevice>(this);
			UpdateNameInDictionary();

			RaisePropertyChanged(nameof(SerialNumber));
		}

		/// <summary>
		/// Returns null for every property name.
		/// </summary>
		protected override object GetValueFromCFG(string propName) { return null; }

		protected override void OnUpdate()
		{
			UpdateNameInDictionary();

			RaisePropertyChanged(nameof(SerialNumber));
		}

		public override IFilepackable GetFile()
		{
			return CFG.GetFile();
		}

		/// <summary>
		/// Writes Name under two keys: the HID complex ID, and the file ID shifted into the top 16
		/// bits ORed with the panel's complex ID; for example, file ID 5 with panel ID 0x1234 gives
		/// 0x0005000000001234.
		/// </summary>
		public sealed override void UpdateNameInDictionary()
		{
			if(AllDevicesNames.ContainsKey(CFG.HID.ComplexID))
				AllDevicesNames[CFG.HID.ComplexID] = Name;
			else
				AllDevicesNames.Add(CFG.HID.ComplexID, Name);

			//для индикаторнов
			ulong ppkComplexId = (ulong)CFG.FileID << 48 | TreeHelper.GetPPKComplexID(PPKId);
			if(AllDevicesNames.ContainsKey(ppkComplexId))
				AllDevicesNames[ppkComplexId] = Name;
			else
				AllDevicesNames.Add(ppkComplexId, Name);
		}

		public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
		{
			// Materialized once because it is read both by the query and by the KA2 wires.
			List<RequestStructs.RequestedStatus> statusesList = statusesCollection.ToList();
			
			// Keeps only statuses for the device itself: zero area and object IDs, with the object
			// serial equal to the HID complex ID; with several matches the last one wins.
			var requestedStatuses = from s in statusesList
									where s.AreaSNID.ID.Equals(0) && s.ObjSNID.ID.Equals(0) && CFG.HID.ComplexID.Equals(s.ObjSNID.SerialNumber)
									select s;
			foreach(var reqStat in requestedStatuses)
			{
				StatusTrackerBase.ErrorCode = reqStat.ErrorCode;
				StatusTrackerBase.Status = reqStat.Status;
			}

			// A KA2 device also passes the full list to its address wires.
			var ka2 = this as KA2VM;
			ka2?.AddressWires.ShowStatuses(statusesList);

			RaisePropertyChanged(nameof(ImgUri));
		}

		public void ResetStatuses()
		{
			// Only the display values are reset; the tracker's status and error code stay as set.
			StatusInfo = string.Empty;
			Hint = string.Empty;
			Img = _defaultUri;

			var ka2 = this as KA2VM;
			ka2?.AddressWires.ResetStatuses();
		}

		private void getVersion()
		{
			// Runs off the UI thread; on a failed response or empty result the current version
			// view stays.
			Task.Run(async () =>
			{
				var responce = await RubiconConnection.GetSUVersion(CFG.FileID);
				if(!responce.IsSuccessful || !responce.Result.HasValue)
					return;
				var version = responce.Result.Value;
				VersionView = new SUVersionView(version);
				// Cached under the complex ID so InitVersion can restore it without a request.
				AdditionalParamsManager.SaveParam(CFG.HID.ComplexID, version, "SUVersion");
			});
		}

		protected void InitVersion()
		{
			if(AdditionalParamsManager.Contains(CFG.HID.ComplexID, "SUVersion"))
				VersionView = new SUVersionView((SUVersion)AdditionalParamsManager.GetParam(CFG.HID.ComplexID, "SUVersion"));
		}

		protected override Task<ICmdResponce<NetDevice>> readConfiguration()
		{
			// Reads only this device, selected by its file ID.
			return RubiconConnection.Read.OneNetDevice((FileIDS)CFG.FileID);
		}
	}
}

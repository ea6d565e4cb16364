using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Configurations.Devices.IPDevices;

using Prism.Commands;

using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;

namespace RubiconConfigurator.UI.Models.Objects.Children
{
	/// <summary>
	/// View model for a networked panel entry. Edits go straight into CFG (the area table through
	/// views over its bytes), so saving stores them as they are.
	/// </summary>
	internal sealed class IpDeviceVM : RubiconObject<IpPpk>
	{
		private ObservableCollection<NdidView> _ndids;
		/// <summary>
		/// Static, so every instance shares one panel list; refreshPPKs rebuilds it for all of
		/// them.
		/// </summary>
		private static ObservableCollection<PPKVM> _ppkSerials;
		private string _remoteIp;
		private DelegateCommand _setDefaultRemotePortCommand;
		private PPKVM _selectedPPK;
		private DelegateCommand _refreshPPKsCommand;

		public static ObservableCollection<PPKVM> PPKSerials => _ppkSerials ?? (_ppkSerials = new ObservableCollection<PPKVM>(TreeHelper.GetPPKs()));

		public DelegateCommand RefreshPPKsCommand
		{
			get { return _refreshPPKsCommand ?? (_refreshPPKsCommand = new DelegateCommand(refreshPPKs)); }
		}

		public override FileIDS FileID => (FileIDS)CFG.FileID;

		public ObservableCollection<NdidView> Ndids
		{
			get { return _ndids; }
			set { SetProperty(ref _ndids, value); }
		}

		public string RemoteIP
		{
			get { return _remoteIp; }
			set
			{
				_remoteIp = value;
				IPAddress ip;
				// The text is always kept for display, but CFG changes only when it parses as an
				// IP address.
				if(IPAddress.TryParse(value, out ip))
					CFG.RemoteIp = ip;
				RaisePropertyChanged(nameof(RemoteIP));
			}
		}

		public DelegateCommand SetDefaultRemotePortCommand
		{
			get { return _setDefaultRemotePortCommand ?? (_setDefaultRemotePortCommand = new DelegateCommand(setDefaultRemotePort)); }
		}

		public ushort RemotePort
		{
			get { return CFG.RemotePort; }
			set
			{
				CFG.RemotePort = value;
				RaisePropertyChanged(nameof(RemotePort));
			}
		}

		public PPKVM SelectedPPK
		{
			get { return _selectedPPK; }
			set
			{
				// Choosing the owning panel itself (or no panel, as when the list is refreshed) clears
				// the selection. Note that no change notification is raised on this path.
				if(value == null || value.ID.Equals(PPKId))
					_selectedPPK = null;
				else
				{
					_selectedPPK = value;
					CFG.Serial = (ushort)value.SerialNumber;
					RemoteIP = value.EthernetVm.CFG.Ip.ToString();
					initNdids();
					initAreas();
					RaisePropertyChanged(nameof(SelectedPPK));
					RaisePropertyChanged(nameof(RemotePort));
				}
			}
		}


		public IpDeviceVM(ushort serial, Guid ppkid) : this(new IpPpk(serial), ppkid) { }
		
		public override string Name
		{
			get { return $"{CFG.HwType.GetString()} {CFG.Serial}"; }
		}

		public ObservableCollection<AreaVM> CurrentAreas { get; } = new ObservableCollection<AreaVM>();

		public IpDeviceVM(IpPpk cfg, Guid ppkid) : base(cfg, ppkid)
		{
			Ndids = new ObservableCollection<NdidView>();
			init();
			Img = "ethernet.png";
			ContextMenu = (ContextMenu)Application.Current.Resources["IpDeviceMenu"];
			UpdateNameInDictionary();
		}

		/// <summary>
		/// тупой костыль для обновления данных в объекте ipDevice
		/// </summary>
		public void Init()
		{
			init();
		}

		public override void UpdateNameInDictionary()
		{
			//для индикаторнов
			ulong ppkComplexId = (ulong)CFG.FileID << 48 | TreeHelper.GetPPKComplexID(PPKId);
			if(AllDevicesNames.ContainsKey(ppkComplexId))
				AllDevicesNames[ppkComplexId] = Name;
			else
				AllDevicesNames.Add(ppkComplexId, Name);
		}

		private void initAreas()
		{
			CurrentAreas.Clear();
			if(SelectedPPK == null)
				return;
			CurrentAreas.AddRange(SelectedPPK.AreasVm.Children);
		}

		private void setDefaultRemotePort()
		{
			RemotePort = IpPpk.DEFAULT_REMOTE_PORT;
		}

		private void initNdids()
		{
			// The views are filled only on the first call. Later calls only zero the IDs of the
			// existing views and do not reload them from CFG.
			if(Ndids.Count == 0)
			{
				foreach(var ndid in CFG.Ndids)
				{
					Ndids.Add(new NdidView(ndid));
				}
			}
			else
			{
				foreach(var ndid in Ndids)
				{
					ndid.ID = 0;
				}
			}
		}

		private void init()
		{
			if(CFG == null) return;
			RemoteIP = CFG.RemoteIp.ToString();
			// The views already over CFG are kept: only a change of the remote panel zeroes their
			// IDs.
			if(Ndids.Count == 0)
				initNdids();
		}

		private void refreshPPKs()
		{
			PPKSerials.Clear();
			PPKSerials.AddRange(TreeHelper.GetPPKs());
		}

	}
}

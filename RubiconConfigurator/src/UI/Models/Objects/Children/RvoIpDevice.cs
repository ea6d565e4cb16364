/*
 * Tree node for a controller reached over Ethernet, wrapping an IpPpk config that points at
 * another controller in the tree by serial number. Choosing a serial resolves that controller,
 * sets the remote address from its host name or Ethernet IP, and lists its areas. NDID views are
 * built from a working copy held in _tempCFG, and Apply copies that copy's bytes back into CFG.
 * Init reruns whenever the owning controller raises OnInitChildren.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.Helpers;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.ViewModels;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.SNIDs;
using SolsaRio.Utils;
using Rs;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using System.Windows.Forms;

namespace RubiconConfigurator.UI.Models.Objects.Children
{
    /// <summary>
    /// Класс визуализирующий ППК с подключением по Ethernet
    /// </summary>
    sealed class RvoIpDevice : RubiconVisualObject
    {
        private ObservableCollection<NdidView> _ndids;
        private static readonly ObservableCollection<UInt16> _ppkSerials;
        /// <summary>
        /// Working copy rebuilt from CFG's bytes by initNdids; the NdidView items are created from
        /// its Ndids.
        /// </summary>
        private IpPpk _tempCFG;
        private IpPpk _cfg;
        private String _remoteIp;
        private DelegateCommand _setDefaultRemotePortCommand;

        /// <summary>
        /// Обертка над конфигурацией ППК (IpPpk)
        /// </summary>
        public IpPpk CFG
        {
            get => _cfg;
            set => SetProperty(ref _cfg, value);
        }
        /// <summary>
        /// Визуализация NDIDов
        /// </summary>
        public ObservableCollection<NdidView> Ndids
        {
            get => _ndids;
            set => SetProperty(ref _ndids, value);
        }

        public String RemotePpkIp
        {
            get => _remoteIp;
            // Keeps the text as typed but changes CFG.RemoteIp only when the text parses as an IP
            // address. Invalid text therefore shows in the view while the config keeps its
            // previous address.
            set
            {
                _remoteIp = value;
                if (IPAddress.TryParse(value, out IPAddress ip))
                    CFG.RemoteIp = ip;
                RaisePropertyChanged(nameof(RemotePpkIp));
            }
        }

        public DelegateCommand SetDefaultRemotePortCommand
        {
            get
            {
                return _setDefaultRemotePortCommand ?? (_setDefaultRemotePortCommand = new DelegateCommand(setDefaultRemotePort));
            }
        }

        /// <summary>
        /// Удаленный порт
        /// </summary>
        public UInt16 Port
        {
            get => CFG.RemotePort;
            set { CFG.RemotePort = value; RaisePropertyChanged(nameof(Port)); }
        }

        public override bool CanDelete => true;

        public override System.Windows.Controls.ContextMenu ContextMenu => (System.Windows.Controls.ContextMenu)System.Windows.Application.Current.Resources["IpDeviceMenu"];

        public RvoPPK SelectedPPK { get; set; }

        public UInt16 SerialNumber
        {
            // Reading has side effects: it resolves SelectedPPK by matching serial if unset. While
            // CurrentAreas is still null, it also creates CurrentAreas and fills it with that
            // controller's areas.
            get
            {
                if (SelectedPPK == null)
                    SelectedPPK = ObjectsTreeViewModel.PPKs.FirstOrDefault(p => p.CFG.SerialNumber == CFG.Serial);

                if (CurrentAreas != null) return CFG.Serial;

                CurrentAreas = new ObservableCollection<RvoArea>();
                initAreas();
                return CFG.Serial;
            }
            set
            {
                // The serial is stored before the lookup, and initAreas needs SelectedPPK resolved
                // to fill the areas and overwrite RemotePpkIp.
                CFG.Serial = value;
				SelectedPPK = ObjectsTreeViewModel.PPKs.FirstOrDefault(p => p.CFG.SerialNumber == value);
				initNdids();
                initAreas();
            }
        }

        public ObservableCollection<ushort> PPKSerials
        {
            get
            {
                // Refilled on every read from all controllers except this node's own PPK, so the
                // list never offers the controller this node belongs to. The collection is shared
                // by every instance.
                _ppkSerials.Clear();
                _ppkSerials.AddRange(ObjectsTreeViewModel.PPKs.Except(new[] { PPK }).Select(p => (ushort)p.CFG.SerialNumber));
                return _ppkSerials;
            }
        }
        static RvoIpDevice()
        {
            _ppkSerials = new ObservableCollection<UInt16>();
        }

        public ObservableCollection<RvoArea> CurrentAreas { get; set; }

        public override Request Request => Request.CONFIG_ONLY;

        public override String Name
        {
            get => string.Format("{0} {1}", CFG.HwType.GetString(), CFG.Serial);
        }
        
        public RvoIpDevice(ushort serial, RvoEthernet parent): this(new IpPpk(serial), parent) { }

        public RvoIpDevice(IpDeviceBase cfg, RvoEthernet parent) : base(parent, ObjectState.NEW)
        {
            // A config that is not an IpPpk leaves CFG null, and Init checks for that before
            // touching it.
            CFG = cfg as IpPpk;
            PPK.OnInitChildren += PPK_OnInitChildren;
            UpdateNameInDictionary();
        }

        private void PPK_OnInitChildren()
        {
            Init();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            Ndids = new ObservableCollection<NdidView>();

            if (CFG == null) return;

            RemotePpkIp = CFG.RemoteIp.ToString();

            initNdids();

            ImgUri = new Uri("..\\Images\\ethernet.png", UriKind.Relative);
        }

        private void initNdids()
        {
            // Builds _tempCFG from a fresh array holding a copy of CFG's bytes.
            var cfgNdids = CFG.GetData();
            var src = new Byte[cfgNdids.Length];
            SolsaRioUtils.CopyArray(cfgNdids, src, 0, 0);
            _tempCFG = new IpPpk(src);


            // Views are created only on the first fill. Later calls keep the existing views and
            // reset each ID to 0 instead of rebuilding them from the new copy.
            if (Ndids.Count == 0)
            {
                foreach (NDID ndid in _tempCFG.Ndids)
                    Ndids.Add(new NdidView(ndid));
            }
            else
            {
                foreach (var ndid in Ndids)
                    ndid.ID = 0;
            }
        }

        internal override void Apply()
        {
            SolsaRioUtils.CopyArray(_tempCFG.GetData(), CFG.GetData(), 0, 0);
        }

        protected override bool OnDelete()
        {
			Boolean result = true;
			// result starts true and is set only by the dialog callback, so deletion proceeds if
			// the callback never runs.
			DialogWindowService.ShowConfirmDialog(
			string.Format(Shared.Properties.Notifications.DeleteLocalPattern, Name),
			  res => result = res.Result == ButtonResult.Yes,
			  MessageBoxButtons.YesNo,
			  MessageBoxIcon.Warning);
			return result;
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs() => new[] { CFG };

        private void initAreas()
        {
            CurrentAreas.Clear();
            if (SelectedPPK == null) return;
            var hostName = SelectedPPK.CFG.HostName;
            // Prefers the controller's host name; an empty one falls back to the IP of its
            // Ethernet config.
            RemotePpkIp = string.IsNullOrEmpty(hostName) ? SelectedPPK.Ethernet.CFG.Ip.ToString() : hostName;
            CurrentAreas.AddRange(SelectedPPK.Areas.GetChildren<RvoArea>());
        }

        private void setDefaultRemotePort()
        {
            Port = 2001;
        }
        public void UpdateAreas()
        {
            Init();
        }

        /// <summary>
        /// The key puts FileID in the top 16 bits and the PPK's ComplexID below; for FileID 3 the
        /// high part is 0x0003000000000000. Keys stay distinct only while ComplexID fits in 48
        /// bits.
        /// </summary>
        internal override void UpdateNameInDictionary()
            => AllDevicesNames[((ulong)CFG.FileID << 48) | PPK.ComplexID] = Name;
    }
}

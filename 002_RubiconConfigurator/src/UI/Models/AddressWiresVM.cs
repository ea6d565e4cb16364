using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConnection;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using RequestStructs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class AddressWiresVM : RubiconObject<AISettings, WireSettings, WireVM>, IStatus
    {
        #region Fields

        private WireVM _wire1;
        private WireVM _wire2;
        private bool _isReplyByCurrent;

        #endregion

        #region Properties

        public override FileIDS FileID => FileIDS.AISettingsFileID_4352;
        public override bool CanDelete => false;

        public bool IsReplyByCurrent
        {
            get => _isReplyByCurrent;
            set
            {
                if (value)
                    switch (CFG.Topology)
                    {
                        case TOPOLOGY.RingHalf:
                            CFG.Topology = TOPOLOGY.RingHalfCharge;
                            break;
                        case TOPOLOGY.Ring:
                            CFG.Topology = TOPOLOGY.RingCharge;
                            break;
                        default:
                        case TOPOLOGY.RingCharge:
                        case TOPOLOGY.RingHalfCharge:
                            CFG.Topology = CFG.Topology;
                            break;
                    }
                else
                    switch (CFG.Topology)
                    {
                        case TOPOLOGY.RingHalfCharge:
                            CFG.Topology = TOPOLOGY.RingHalf;
                            break;
                        case TOPOLOGY.RingCharge:
                            CFG.Topology = TOPOLOGY.Ring;
                            break;
                        default:
                        case TOPOLOGY.RingHalf:
                        case TOPOLOGY.Ring:
                            CFG.Topology = CFG.Topology;
                            break;
                    }

                SetProperty(ref _isReplyByCurrent, value);
            }
        }

        public TOPOLOGY Topology
        {
            get
            {
                switch (CFG.Topology)
                {
                    case TOPOLOGY.RingHalfCharge:
                        IsReplyByCurrent = true;
                        return TOPOLOGY.RingHalf;
                    case TOPOLOGY.RingCharge:
                        IsReplyByCurrent = true;
                        return TOPOLOGY.Ring;
                    default:
                        IsReplyByCurrent = false;
                        return CFG.Topology;
                }
            }
            set
            {
                if (IsReplyByCurrent)
                    switch (value)
                    {
                        case TOPOLOGY.RingHalf:
                            CFG.Topology = TOPOLOGY.RingHalfCharge;
                            break;
                        case TOPOLOGY.Ring:
                            CFG.Topology = TOPOLOGY.RingCharge;
                            break;
                        default:
                            CFG.Topology = CFG.Topology;
                            break;
                    }
                else
                {
                    CFG.Topology = value;
                    RaisePropertyChanged();
                }
                if (value == TOPOLOGY.RingHalfCharge || value == TOPOLOGY.RingHalf)
                    Wire2.ClearDevices();
            }
        }

        public WireVM Wire1
        {
            get => _wire1;
            set => SetProperty(ref _wire1, value);
        }

        public WireVM Wire2
        {
            get => _wire2;
            set => SetProperty(ref _wire2, value);
        }

        #endregion

        #region .ctor

        public AddressWiresVM(Guid ppkid, NetDevType parent) : this(new AISettings(), new WireSettings(1), new WireSettings(2), ppkid, parent)
        {

        }

        public AddressWiresVM(AISettings cfg, WireSettings wire1, WireSettings wire2, Guid ppkid, NetDevType parent) : 
            base(new RubiconObject<AISettings>(cfg, ppkid), ppkid)
        {
            init();
            Wire1 = new WireVM(wire1, PPKId, parent);
            Wire2 = new WireVM(wire2, PPKId, parent);
            InternalChildren.Add(Wire1);
            InternalChildren.Add(Wire2);

            #region Events

            Wire1.OnRaiseChanges += Wire_OnRaiseChanges;
            Wire2.OnRaiseChanges += Wire_OnRaiseChanges;

            #endregion
        }

        #endregion

        #region Methods

        #region Events

        private void Wire_OnRaiseChanges() => RaiseChanges(null);

        #endregion

        private void init()
        {
            Img = "AddressWires.png";
            Name = ResourceLibrary.Properties.Notifications.AddressWires;
            ContextMenu = (System.Windows.Controls.ContextMenu)System.Windows.Application.Current.Resources["AISettingsMenu"];
            _isReplyByCurrent = CFG.Topology == TOPOLOGY.RingCharge || CFG.Topology == TOPOLOGY.RingHalfCharge;
        }

        protected override void OnUpdate()
        {
            RaisePropertyChanged(nameof(Topology));
            RaisePropertyChanged(nameof(IsReplyByCurrent));
        }

        protected override object GetValueFromCFG(string propName) => CFG.GetType().GetProperty(propName)?.GetValue(CFG);

        #region ICloneable

        public object Clone()
        {
            var bytes = Utils.CloneData(CFG);
            return new AISettings(bytes);
        }
        
        #endregion

        #region IFilepackiable

        public override IFilepackable GetFile() => new AISettingsFile(CFG);

        #endregion

        #region Names in dictionary

        public override void UpdateNameInDictionary()
        {
            AllDevicesNames[0x1100000000000000ul | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }

        #endregion

        #region IStatus

        public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
        {
            var statuses = statusesCollection.ToList();
            Wire1.ShowStatuses(statuses);
            Wire2.ShowStatuses(statuses);
        }

        public void ResetStatuses()
        {
            Wire1.ResetStatuses();
            Wire2.ResetStatuses();
        }

        #endregion

        #region Read CFG

        protected override System.Threading.Tasks.Task<ICmdResponce<AISettings>> readConfiguration() => Read.AISettings();

        #endregion

        #endregion
    }
}

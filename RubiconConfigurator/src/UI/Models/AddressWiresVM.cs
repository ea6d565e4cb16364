/*
 * View model for the panel's address wire settings and its two wires. CFG.Topology packs two
 * choices into one value: the wiring shape, and whether replies go by current or by voltage. The
 * view splits it into Topology, which reports only the voltage form of the shape, and
 * IsReplyByCurrent; each setter rebuilds the combined value from the other. The two WireVM
 * children are built from their settings and added to InternalChildren, and their change events
 * are forwarded upward as RaiseChanges(null).
 */
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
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
        /// <summary>
        /// Seeded by init from CFG.Topology without raising notifications. After that, the Topology
        /// getter and this property's setter keep it in step.
        /// </summary>
        private bool _isReplyByCurrent;

        #endregion

        #region Properties

        public override FileIDS FileID => FileIDS.AI_CONF;
        public override bool CanDelete => false;

        /// <summary>
        /// Switches CFG.Topology to the current or voltage form of the same shape. For example,
        /// setting true while CFG.Topology is RING_BY_VOLTAGE gives RING_BY_CURRENT, and setting
        /// false from TWORAYS_BY_CURRENT gives TWORAYS_BY_VOLTAGE. Topologies outside these four
        /// are assigned back unchanged.
        /// </summary>
        public bool IsReplyByCurrent
        {
            get => _isReplyByCurrent;
            set
            {
                if (value)
                    switch (CFG.Topology)
                    {
                        case TOPOLOGY.RING_BY_VOLTAGE:
                            CFG.Topology = TOPOLOGY.RING_BY_CURRENT;
                            break;
                        case TOPOLOGY.TWORAYS_BY_VOLTAGE:
                            CFG.Topology = TOPOLOGY.TWORAYS_BY_CURRENT;
                            break;
                        default:
                        case TOPOLOGY.TWORAYS_BY_CURRENT:
                        case TOPOLOGY.RING_BY_CURRENT:
                            CFG.Topology = CFG.Topology;
                            break;
                    }
                else
                    switch (CFG.Topology)
                    {
                        case TOPOLOGY.RING_BY_CURRENT:
                            CFG.Topology = TOPOLOGY.RING_BY_VOLTAGE;
                            break;
                        case TOPOLOGY.TWORAYS_BY_CURRENT:
                            CFG.Topology = TOPOLOGY.TWORAYS_BY_VOLTAGE;
                            break;
                        default:
                        case TOPOLOGY.RING_BY_VOLTAGE:
                        case TOPOLOGY.TWORAYS_BY_VOLTAGE:
                            CFG.Topology = CFG.Topology;
                            break;
                    }

                SetProperty(ref _isReplyByCurrent, value);
            }
        }

        /// <summary>
        /// The getter maps each current form to its voltage form and updates IsReplyByCurrent to
        /// match, so reading Topology also refreshes the flag. For example, RING_BY_CURRENT reads
        /// as RING_BY_VOLTAGE with the flag set to true.
        /// </summary>
        public TOPOLOGY Topology
        {
            get
            {
                switch (CFG.Topology)
                {
                    case TOPOLOGY.RING_BY_CURRENT:
                        IsReplyByCurrent = true;
                        return TOPOLOGY.RING_BY_VOLTAGE;
                    case TOPOLOGY.TWORAYS_BY_CURRENT:
                        IsReplyByCurrent = true;
                        return TOPOLOGY.TWORAYS_BY_VOLTAGE;
                    default:
                        IsReplyByCurrent = false;
                        return CFG.Topology;
                }
            }
            set
            {
                // When replies go by current, a voltage shape is stored as its current form; any
                // other value leaves CFG.Topology as it was.
                if (IsReplyByCurrent)
                    switch (value)
                    {
                        case TOPOLOGY.RING_BY_VOLTAGE:
                            CFG.Topology = TOPOLOGY.RING_BY_CURRENT;
                            break;
                        case TOPOLOGY.TWORAYS_BY_VOLTAGE:
                            CFG.Topology = TOPOLOGY.TWORAYS_BY_CURRENT;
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
                // The test is on the incoming value, so either ring form clears wire 2's devices
                // whatever the reply mode.
                if (value == TOPOLOGY.RING_BY_CURRENT || value == TOPOLOGY.RING_BY_VOLTAGE)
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

        /// <summary>
        /// Builds default settings, with the wire settings numbered 1 and 2.
        /// </summary>
        public AddressWiresVM(Guid ppkid, NetDevType parent) : this(new AISettings(), new WireSettings(1), new WireSettings(2), ppkid, parent)
        {

        }

        public AddressWiresVM(AISettings cfg, WireSettings wire1, WireSettings wire2, Guid ppkid, NetDevType parent) : 
            base(new RubiconObject<AISettings>(cfg, ppkid), ppkid)
        {
            // init reads CFG to seed the reply flag before the wires are created.
            init();
            Wire1 = new WireVM(wire1, PPKId, parent);
            Wire2 = new WireVM(wire2, PPKId, parent);
            InternalChildren.Add(Wire1);
            InternalChildren.Add(Wire2);

            #region Events

            // A change in either wire is raised as a change of this object.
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
            // True only for the two current topologies.
            _isReplyByCurrent = CFG.Topology == TOPOLOGY.TWORAYS_BY_CURRENT || CFG.Topology == TOPOLOGY.RING_BY_CURRENT;
        }

        /// <summary>
        /// Both derived properties are announced again after an update, because each is computed
        /// from CFG.Topology.
        /// </summary>
        protected override void OnUpdate()
        {
            RaisePropertyChanged(nameof(Topology));
            RaisePropertyChanged(nameof(IsReplyByCurrent));
        }

        /// <summary>
        /// Reads a CFG property by name through reflection; an unknown name returns null.
        /// </summary>
        protected override object GetValueFromCFG(string propName) => CFG.GetType().GetProperty(propName)?.GetValue(CFG);

        #region ICloneable

        /// <summary>
        /// Returns a new AISettings built from a byte copy of CFG, not a new view model.
        /// </summary>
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
            // The key ORs a fixed tag into the high bits with the panel's complex id; PeripheryVM
            // uses a different tag for the same panel.
            AllDevicesNames[0x1100000000000000ul | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }

        #endregion

        #region IStatus

        public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
        {
            // Materialised once, so both wires read the same list and the source is enumerated
            // only once.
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

        /// <summary>
        /// Reads the address wire settings from the connected device.
        /// </summary>
        protected override System.Threading.Tasks.Task<ICmdResponce<AISettings>> readConfiguration() => RubiconConnection.Read.AISettings();

        #endregion

        #endregion
    }
}

/*
 * Keeps the RS-485 settings node of the configurator tree, whose RS485Settings.Devices list is
 * mirrored by RvoSU child objects. Devices enter in two ways. Existing configs, from the
 * constructor or Update, are mapped by runtime type to their visual class. The AddNetDevice
 * command takes a NetDevType, picks a free id and builds a new config and visual pair, then saves.
 * Removing a child takes its config out of Devices and deletes its SD file. Saving, config
 * gathering and status display cascade from this node down to every RvoSU child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Configurations.RS485;
using SolsaRio.Devices;
using SolsaRio.Enums;
using Shared;
using Shared.Helpers;
using Shared.Properties;
using IFilepackable = SolsaRio.Interfaces.IFilepackable;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class RvoRS485 : RubiconVisualObject, IConfig, IGetCFG, Interfaces.IStatus
    {
        #region private поля

        private RS485Settings _cfg;
        private DelegateCommand<object> _addDevice;
        private static readonly Uri _defaultUri = new Uri(@"..\Images\Rs485.png", UriKind.Relative);

        #endregion

        #region public свойства

        /// <summary>
        /// Only a UK panel gets the full speed list; any other PPK version is offered just the
        /// first two entries of ItemSources.Speeds.
        /// </summary>
        public IEnumerable<ComboBoxItem<ushort>> Speeds =>
            PPK.CFG.PPKVersion == PPKType.UK ? ItemSources.Speeds : ItemSources.Speeds.Take(2);

        /// <summary>
        /// The speed hint follows the same rule as Speeds: it is shown only for a UK panel.
        /// </summary>
        public Visibility SpeedInfoVisibility => PPK.CFG.PPKVersion == PPKType.UK
            ? Visibility.Visible
            : Visibility.Collapsed;

        public ushort FileID => 0x1800;

        public override string Name => Notifications.RS485Devices;

        public override bool HasChildren => true;

        /// <summary>
        /// The command is built on first access and reused after that. Its parameter must be a
        /// boxed NetDevType, because addDevice(object) casts it directly.
        /// </summary>
        public DelegateCommand<object> AddNetDevice => _addDevice ?? (_addDevice = new DelegateCommand<object>(addDevice));


        public RS485Settings CFG
        {
            get => _cfg;
            set => SetProperty(ref _cfg, value);
        }

        public override ContextMenu ContextMenu => (ContextMenu) Application.Current.Resources["RS485Menu"];

        public override Request Request => Request.GIVESELECTEDRS485INFO;

        #endregion

        #region ctors

        public RvoRS485(RubiconVisualObject parent) : this(new RS485Settings(), parent)
        {
        }

        /// <summary>
        /// A null cfg is replaced by empty settings. Each device already in cfg.Devices goes
        /// through addDevice(NetDevice), which only calls AddChild, so Devices is not appended to
        /// twice and nothing is saved during construction.
        /// </summary>
        public RvoRS485(RS485Settings cfg, RubiconVisualObject parent) : base(parent, ObjectState.NEW)
        {
            CFG = cfg ?? new RS485Settings();
            UpdateNameInDictionary();
            foreach (var device in CFG.Devices)
                addDevice(device);

            ImgUri = _defaultUri;
        }

        #endregion

        #region internal свойства

        /// <summary>
        /// Returns the first child whose SerialNumber equals sn, or null if there is none.
        /// Cast&lt;RvoSU&gt; throws if any child is not an RvoSU.
        /// </summary>
        internal RvoSU this[ushort sn]
        {
            get { return Children.Cast<RvoSU>().FirstOrDefault(su => su.SerialNumber == sn); }
        }

        #endregion

        #region private методы

        /// <summary>
        /// Only the low 12 bits of each child's FileID count as its id. For example, FileID 0x5003
        /// gives 3. The result is later offset by 0x5000 in createSU.
        /// </summary>
        ushort getEmptyId()
        {
            return Shared.Utils.FindEmptyId(GetChildren<RvoSU>().Select(ch => (ushort) (ch.CFG.FileID & 0xfff)));
        }

        /// <summary>
        /// This is the command handler. Each NetDevType is paired with a visual class and a config
        /// class; for example, PPO01 creates RvoSKUP with SKUP. A type not listed adds nothing. The
        /// pairs must match the reverse mapping in addDevice(NetDevice), or a reloaded config would
        /// get a different or missing child.
        /// </summary>
        private void addDevice(object devType)
        {
            var type = (NetDevType) devType;
            switch (type)
            {
                case NetDevType.SKSHS01:
                {
                    createSU<RvoSKSHS01, SKSHS01>();
                    break;
                }
                case NetDevType.SKSHS02:
                {
                    createSU<RvoSKSHS02, SKSHS02>();
                    break;
                }
                case NetDevType.SKSHS04:
                {
                    createSU<RvoSKSHS04, SKSHS04>();
                    break;
                }
                case NetDevType.SKIU01:
                {
                    createSU<RvoSKIU01, SKIU01>();
                    break;
                }
                case NetDevType.PPD01:
                {
                    createSU<RvoPPD01, PPD>();
                    break;
                }
                case NetDevType.SKIU02:
                {
                    createSU<RvoSKIU02, SKIU02>();
                    break;
                }
                case NetDevType.PUO03r:
                {
                    createSU<RvoPU03r, PUO03r>();
                    break;
                }
                case NetDevType.PU03:
                {
                    createSU<RvoPUO03, PU03>();
                    break;
                }
                case NetDevType.BIS01:
                {
                    createSU<RvoBIS01, BIS01>();
                    break;
                }
                case NetDevType.BISR:
                {
                    createSU<RvoBISR, BISR>();
                    break;
                }
                case NetDevType.KA2:
                {
                    createSU<RvoKA2, KA2>();
                    break;
                }
                case NetDevType.KD2:
                {
                    createSU<RvoKD2, KD2>();
                    break;
                }
                case NetDevType.TI:
                {
                    createSU<RvoTI, TI>();
                    break;
                }
                case NetDevType.RK:
                {
                    createSU<RvoRk, RkLadoga>();
                    break;
                }
                case NetDevType.PPO01:
                {
                    createSU<RvoSKUP, SKUP>();
                    break;
                }
                case NetDevType.PPO:
                {
                    createSU<RvoPPO, PPO>();
                    break;
                }
                case NetDevType.SKSHS16:
                {
                    createSU<RvoSKSHS16, SKSHS16>();
                    break;
                }
                case NetDevType.SKIU06:
                {
                    createSU<RvoSKIU06, SKIU06>();
                    break;
                }
                case NetDevType.IBP:
                {
                    createSU<RvoIBP, IBP>();
                    break;
                }
            }
        }

        /// <summary>
        /// Trace: getEmptyId gives 3, so FileID becomes 0x5003. Masking with 0xfff yields 3 again,
        /// so the next call sees 3 as taken. This round trip holds only while the id stays below
        /// 0x1000. Tcfg needs a parameterless constructor and Trvo needs a (config, parent)
        /// constructor, because both are found by reflection at run time.
        /// </summary>
        private void createSU<Trvo, Tcfg>()
            where Trvo : RvoSU
            where Tcfg : NetDevice
        {
            var id = getEmptyId();
            var cfg = (Tcfg) Activator.CreateInstance(typeof(Tcfg));
            cfg.FileID = (ushort) (id + 0x5000);
            var item = (Trvo) Activator.CreateInstance(typeof(Trvo), cfg, this);
            this.AddChildAndSaveToSD(item);
        }

        /// <summary>
        /// The order matters. The child is attached and its config is appended to Devices before
        /// SaveToSD, so the saved settings already include the new device.
        /// </summary>
        private void AddChildAndSaveToSD<T>(T device) where T : RvoSU
        {
            AddChild(device);
            CFG.Devices.Add(device.CFG);
            SaveToSD();
        }

        /// <summary>
        /// Saves this node's own settings first, then asks each child to save itself.
        /// </summary>
        internal override void SaveToSD()
        {
            base.SaveToSD();
            foreach (var rubiconVisualObject in Children)
                rubiconVisualObject.SaveToSD();
        }

        /// <summary>
        /// For a child that is not an RvoSU, device is null and Devices is left alone. The SD file
        /// is deleted before the base removal detaches the child.
        /// </summary>
        internal override void RemoveChild(RubiconVisualObject child)
        {
            var device = (child as RvoSU)?.CFG;
            if (CFG.Devices.Contains(device))
                CFG.Devices.Remove(device);
            PPK.DeleteCfgFromSd(child);
            base.RemoveChild(child);
        }

        /// <summary>
        /// Rebuilds a child from a config that is already in Devices, so it neither adds to the
        /// list nor saves. A config of a type not listed here stays in Devices but gets no visual
        /// child.
        /// </summary>
        private void addDevice(NetDevice device)
        {
            switch (device)
            {
                case KD2 kd:
                {
                    AddChild(new RvoKD2(kd, this));
                    break;
                }
                case KA2 ka:
                {
                    AddChild(new RvoKA2(ka, this));
                    break;
                }
                case BIS01 bis:
                {
                    AddChild(new RvoBIS01(bis, this));
                    break;
                }
                case BISR bisr:
                {
                    AddChild(new RvoBISR(bisr, this));
                    break;
                }
                case PPO ppo:
                {
                    AddChild(new RvoPPO(ppo, this));
                    break;
                }
                case PU03 pu:
                {
                    AddChild(new RvoPUO03(pu, this));
                    break;
                }
                case PUO03r pur:
                {
                    AddChild(new RvoPU03r(pur, this));
                    break;
                }
                case SKSHS01 shs01:
                {
                    AddChild(new RvoSKSHS01(shs01, this));
                    break;
                }
                case SKSHS02 shs02:
                {
                    AddChild(new RvoSKSHS02(shs02, this));
                    break;
                }
                case SKSHS04 shs04:
                {
                    AddChild(new RvoSKSHS04(shs04, this));
                    break;
                }
                case SKSHS16 shs16:
                {
                    AddChild(new RvoSKSHS16(shs16, this));
                    break;
                }
                case PPD ppd:
                {
                    AddChild(new RvoPPD01(ppd, this));
                    break;
                }
                case SKIU01 skiu:
                {
                    AddChild(new RvoSKIU01(skiu, this));
                    break;
                }
                case SKIU02 skiu2:
                {
                    AddChild(new RvoSKIU02(skiu2, this));
                    break;
                }
                case SKIU06 skiu6:
                {
                    AddChild(new RvoSKIU06(skiu6, this));
                    break;
                }
                case TI ti:
                {
                    AddChild(new RvoTI(ti, this));
                    break;
                }
                case IBP ibp:
                {
                    AddChild(new RvoIBP(ibp, this));
                    break;
                }
                case SKUP skup:
                {
                    AddChild(new RvoSKUP(skup, this));
                    break;
                }
                case RkLadoga rk:
                {
                    AddChild(new RvoRk(rk, this));
                    break;
                }
            }
        }

        #endregion

        #region public методы

        /// <summary>
        /// The settings are replaced first, then all children are cleared and rebuilt from the new
        /// Devices. If the new settings or their Devices list are null, the node is left with no
        /// children.
        /// </summary>
        public void Update(ConfigObjectBase cfg)
        {
            CFG = this.GetInitCFG<RS485Settings>(cfg);
            ClearChilds();
            if (CFG?.Devices == null)
                return;
            foreach (var device in CFG?.Devices)
                addDevice(device);
        }

        /// <summary>
        /// Returns a new RS485Settings built from a copy of CFG's data, not a new visual object.
        /// </summary>
        public override object Clone()
        {
            return new RS485Settings(RubiconConfigurator.UI.Helpers.Utils.CloneData(CFG));
        }

        /// <summary>
        /// The children's configs come first and this node's RS485Settings comes last.
        /// </summary>
        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            var result = new List<ConfigObjectBase>();
            result.AddRange(new List<ConfigObjectBase>(Children.SelectMany(d => (d as RvoSU)?.GetConfigs())));
            result.Add(CFG);
            return result;
        }

        /// <summary>
        /// Returns the live Devices list, so changes by the caller affect CFG directly.
        /// </summary>
        public IEnumerable<NetDevice> GetChildrenCFGs()
        {
            return CFG.Devices;
        }

        internal override IFilepackable GetFile()
        {
            return new RS485SettingsFile(CFG);
        }

        internal override void UpdateNameInDictionary()
        {
            // The key puts 0x18 in the top byte, the same prefix as FileID 0x1800, and ORs in the
            // complex ID. For example, ComplexID 5 gives key 0x1800000000000005.
            AllDevicesNames[0x1800000000000000ul | PPK.ComplexID] = $"Настройки {Name}";
        }

        public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
        {
            // The statuses are materialised once so that every child walks the same list and the
            // source is not enumerated again per child.
            var requests = statusesCollection.ToList();
            foreach (var rvo in Children.OfType<RvoSU>())
                rvo.ShowStatuses(requests);
        }

        public void ResetStatuses()
        {
            foreach (var rvo in Children.OfType<RvoSU>())
                rvo.ResetStatuses();
        }

        #endregion
    }
}

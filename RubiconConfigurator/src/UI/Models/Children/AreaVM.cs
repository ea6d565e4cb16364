/*
 * Wraps one Area configuration of a panel (PPKId) and mirrors its TCO list as TCOVM children,
 * which OnUpdate rebuilds from CFG and which OnAddChild and OnRemoveChild write back to CFG. Links
 * to other areas form a parent/child graph that is cached in Vertex and set to null whenever links
 * change, so it is rebuilt on the next read. The add dialogs offer areas or scripts filtered
 * against the current links, and their results come back through the close callbacks. Statuses
 * flow down from this area to every child, and commands go to the panel connection.
 */
using AreasVisualGraph;
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using RequestStructs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Statuses;
using RubiconConfigurator.UI.Statuses;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static NLog.LogLevel;

namespace RubiconConfigurator.UI.Models.Children
{
    sealed class AreaVM : RubiconObject<Area, TCO, TCOVM>, IMultiSelect, IStatus
    {
        /// <summary>
        /// Offset added to a plain area number by the first constructor, so areaId 3 gives an Area
        /// with ID 16387.
        /// </summary>
        const ushort AREA_FILEID = 16384;
        DelegateCommand _showAddTCODialog;
        DelegateCommand<string> _addTCO;
        bool _assignIDAuto;
        DelegateCommand<Area> _areaLinkDoubleClickCommand;
        DelegateCommand<string> _executeAreaCommand;
        const string _defaultUri = "AreaDefault.png";
        Vertex _vertex;

        StatusTrackerBase<AreaVM> _statusTracker;

        public override FileIDS FileID => (FileIDS)CFG.AreaID;

        /// <summary>
        /// Intersect keeps the panel's order and drops duplicates, and it drops any linked area
        /// that is not among the panel's area configs.
        /// </summary>
        public IEnumerable<Area> ChildAreaLinks
        {
            get
            {
                var childs = CFG.TCOs.OfType<AreaLink>().Select(al => al.Area).ToList();
                return TreeHelper.GetAreasConfigs(PPKId).Intersect(childs);
            }
        }

        /// <summary>
        /// Other areas of the panel whose Exist check returns true for this area's ID; Vertex uses
        /// them as parents.
        /// </summary>
        IEnumerable<Area> ParentsLinkAreas
        {
            get
            {
                return TreeHelper.GetAreasConfigs(PPKId).Except(new[] { CFG }).Where(a => a.Exist(CFG.AreaID));
            }
        }

        public bool AllowMultiSelect => true;

        public DelegateCommand<Area> AreaLinkDoubleClickCommand => _areaLinkDoubleClickCommand ?? (_areaLinkDoubleClickCommand = new DelegateCommand<Area>(childLinkDoubleClick));

        public int TCOCount => CFG.TcoCount;

        public int ScriptsCount => CFG.TCOs.Count(t => t is ScriptLink);

        public string Description
        {
            // Stored in AdditionalParamsManager under this area's ID rather than in the Area
            // config, so GetFile does not carry it.
            get => (string)AdditionalParamsManager.GetParam(CFG.AreaID, "Description");
            set => AdditionalParamsManager.SaveParam(CFG.AreaID, value, "Description");
        }

        public DelegateCommand<string> SendCommand => _executeAreaCommand ?? (_executeAreaCommand = new DelegateCommand<string>(sendCommand));

        public DelegateCommand ShowAddTCODialog => _showAddTCODialog ?? (_showAddTCODialog = new DelegateCommand(showAddTCODialog));

        public DelegateCommand<string> AddTCOCommand => _addTCO ?? (_addTCO = new DelegateCommand<string>(addTCO));

        public bool AssignIDAuto
        {
            get
            {
                // Returns false when nothing is stored; the setter's SetProperty only raises the
                // change notification, since the getter never reads _assignIDAuto.
                var val = AdditionalParamsManager.GetParam(CFG.AreaID, "AssignIDAuto");
                return val == null ? false : (bool)val;
            }
            set
            {
                AdditionalParamsManager.SaveParam(CFG.AreaID, value, "AssignIDAuto");
                SetProperty(ref _assignIDAuto, value);
            }
        }

        public override string Name
        {
            get => CFG?.Name;
            // Changing the name also rewrites this area's entry in AllDevicesNames.
            set
            {
                CFG.Name = value;
                UpdateNameInDictionary();
                RaisePropertyChanged();
            }
        }

        public AreaVM(int areaId, Guid ppkid) : this(new Area((ushort)(areaId + AREA_FILEID)), ppkid)
        {
        }

        public AreaVM(Area cfg, Guid ppkid) : base(new RubiconObject<Area>(cfg, ppkid), ppkid)
        {
            _statusTracker = new AreaStatusTrackerBase(this);
            Img = _defaultUri;
            ContextMenu = (ContextMenu)Application.Current.Resources["AreaMenu"];
            UpdateNameInDictionary();
            Update(CFG);
        }

        /// <summary>
        /// Returns the first child whose config ID matches, or null when none does.
        /// </summary>
        public TCOVM this[ushort id] => Children.Select(t => t.CFG.ID).Contains(id) ? Children.First(c => c.CFG.ID == id) : null;

        protected override void OnUpdate()
        {
            // The serial number is reset to the panel's complex ID on every update, as sendCommand
            // does before sending.
            CFG.ObjSNID.SerialNumber = TreeHelper.GetPPKComplexID(PPKId);
            ClearChildren();
            foreach (var tco in CFG.TCOs)
            {
                switch (tco)
                {
                    //заполнение списка объектов данной области
                    case AreaLink areaLink:
                        // When the panel has an AreaVM for the linked ID, the link is pointed at
                        // that VM's config object instead of its own copy.
                        var area = TreeHelper.GetArea(PPKId, areaLink.Area.AreaID);
                        if (area != null)
                            areaLink.Area = area.CFG;
                        InternalChildren.Add(new TCOVM(areaLink, PPKId));
                        continue;
                    case ScriptLink scriptLink:
                        InternalChildren.Add(new TCOVM(scriptLink, PPKId));
                        continue;
                }

                //если аналоговый, то добавляем ссылку на AU из графоканала
                if (tco.ID.IsAddrAnalogTCO())
                {
                    // The line number and address taken from the TCO ID locate the AU on the
                    // panel.
                    var line = tco.ID.AddrGetLineNumber();
                    var addr = tco.ID.GetAddressFromSNID();

                    var au = TreeHelper.GetAU(PPKId, tco.DeviceID, line, addr);
                    if (au != null)
                        tco.AUType = au.Type;
                }

                InternalChildren.Add(new TCOVM(tco, PPKId));
            }
            // Each technical means subscribes to its panel, as AddChild does; AddChild itself would
            // add its TCO to CFG again. ClearChildren above disposes the old subscriptions.
            foreach (var child in Children)
                child.UnSubscriber = TreeHelper.SubscribeToPPK(PPKId, child);
            // Both counts are raised because the whole child list was replaced.
            RaisePropertyChanged("TCOCount");
            RaisePropertyChanged("ScriptsCount");
        }

        /// <summary>
        /// Отображение найденных статусов объекта и его дочерних
        /// </summary>
        public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
        {
            var searchedStatustList = statusesCollection.ToList();
            // Only entries with area ID 0 and object ID equal to this area's ID belong to the area
            // itself; if several match, the last one assigned wins.
            var selfStatuses = searchedStatustList.Where(s => s.AreaSNID.ID == 0 && s.ObjSNID.ID == CFG.AreaID);
            foreach (var status in selfStatuses)
            {
                _statusTracker.Status = status.Status;
            }

            // The list is built once above, so each child reuses it instead of enumerating the
            // input again.
            foreach (var child in Children)
            {
                child.ShowStatuses(searchedStatustList);
            }
        }

        public void ResetStatuses()
        {
            // Only text and image are reset here; the status tracker keeps its last value.
            StatusInfo = Hint = string.Empty;
            Img = _defaultUri;
            foreach (var child in Children)
            {
                child.ResetStatuses();
            }
        }

        /// <summary>
        /// Only the children are asked to apply changes; nothing is applied to CFG directly.
        /// </summary>
        public override void ApplyChanges()
        {
            foreach (var tco in Children)
            {
                tco.ApplyChanges();
            }
        }

        public void AddTCO(TCOVM tco)
        {
            // AddChild reaches OnAddChild, which also appends the TCO to CFG, so the counts raised
            // next already include it.
            AddChild(tco);
            RaisePropertyChanged("TCOCount");
            RaisePropertyChanged("ScriptsCount");
            RaiseChanges();
        }

        public override IFilepackable GetFile()
        {
            // The TCO list in the file follows the order of Children.
            return new AreaFile(CFG, Children.Select(t => t.CFG).ToList());
        }

        public override void UpdateNameInDictionary()
        {
            // The area ID fills the top 16 bits and the panel's complex ID the low 48, so one
            // dictionary holds names for areas of every panel.
            ulong key = ((ulong)CFG.AreaID << 48) | TreeHelper.GetPPKComplexID(PPKId);
            AllDevicesNames[key] = Name;
        }

        /// <summary>
        /// Looks up a public property of the Area by name and returns null when there is none.
        /// </summary>
        protected override object GetValueFromCFG(string propName) => CFG.GetType().GetProperty(propName)?.GetValue(CFG);

        protected override Task<ICmdResponce<Area>> readConfiguration()
        {
            return RubiconConnection.Read.OneArea((FileIDS)CFG.AreaID);
        }

        public Vertex Vertex
        {
            // Built once from the AreaLink targets as children and ParentsLinkAreas as parents;
            // assigning null makes the next read rebuild it.
            get
            {
                if ( _vertex != null )
                    return _vertex;
                _vertex = new Vertex(CFG.AreaID, Name);
                var childs = CFG.TCOs.OfType<AreaLink>().Select(a => a.Area);
                _vertex.AddChildren(childs.Select(a => new Vertex(a.AreaID, a.Name)));
                var parentsLinks = ParentsLinkAreas.ToList();
                _vertex.AddParents(parentsLinks.Select(p => new Vertex(p.AreaID, p.Name)));
                return _vertex;
            }
            set => SetProperty(ref _vertex, value);
        }

        public void UpdateLinks(Area link)
        {
            // Only the child link that targets the given area is refreshed; CFG is then raised so
            // bindings on the config re-read it.
            var childVM = Children.FirstOrDefault(t => t.CFG is AreaLink al && al.Area.AreaID.Equals(link.AreaID));
            if (childVM != null)
                childVM.RefreshView();
            RaisePropertyChanged("CFG");
        }

        public bool ContainsAU(AUType auType, byte address)
        {
            // True when some TCO has the given AU type and its ID yields the given address.
            return CFG.TCOs.Where(t => t.AUType == auType).Any(t => t.ID.GetAddressFromSNID() == address);
        }

        protected override void OnAddChild(TCOVM child)
        {
            // The base runs first, then the TCO is appended to CFG.
            base.OnAddChild(child);
            CFG.AddTCO(child.CFG);
        }

        protected override void OnRemoveChild(TCOVM child)
        {
            // The TCO leaves CFG before any graph is reset, so rebuilt graphs no longer see the
            // link.
            CFG.RemoveTCO(child.CFG);
            // A removed area link leaves both graphs; each is rebuilt from the links when next read.
            if (child.CFG is AreaLink link)
            {
                Vertex = null;
                if (TreeHelper.GetArea(PPKId, link.Area.AreaID) is AreaVM linked)
                    linked.Vertex = null;
                RaisePropertyChanged(nameof(ChildAreaLinks));
            }
            RaiseChanges();
        }

        public override void WriteConfiguration()
        {
            base.WriteConfiguration();
            // After the base write, every child is marked as saved and written.
            foreach (var child in Children) child.StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        void showAddTCODialog()
        {
            // Opens the TCO picker limited to one area; chosen TCOs arrive in onTCOWindowClosed.
            TreeHelper.AddTCO(PPKId, onTCOWindowClosed, TCOSelectMode.OneArea);
        }

        IEnumerable<Area> getParents(Area area) => TreeHelper.GetAreasConfigs(PPKId).Except(new[] { CFG }).Where(a => a.Exist(area.AreaID));

        void onAddTCODialogClosed(IDialogResult res)
        {
            // Any result other than OK leaves the area unchanged.
            if (res.Result != ButtonResult.OK) return;


            // An "Areas" result is handled before "Scripts", so a result carrying both keys adds
            // only areas.
            if (res.Parameters.ContainsKey("Areas"))
            {
                var areas = res.Parameters.GetValue<IEnumerable<ushort>>("Areas");
                foreach (var a in areas)
                {
                    var area = TreeHelper.GetArea(PPKId, a);
                    var areaLink = new AreaLink(area.CFG);
                    AddChild(new TCOVM(areaLink, PPKId));
                    // The Vertex getter may first build the graph from CFG, which by now already
                    // holds the new link.
                    Vertex.AddChild(new Vertex(area.CFG.AreaID, area.Name));
                    // The linked area's cached graph lacks this new parent; it is rebuilt when next read.
                    area.Vertex = null;
                }
                RaisePropertyChanged("TCOCount");
                RaisePropertyChanged(nameof(ChildAreaLinks));
            }
            else if (res.Parameters.ContainsKey("Scripts"))
            {
                var scripts = res.Parameters.GetValue<IEnumerable<ushort>>("Scripts");
                foreach (var scr in scripts)
                {
                    var script = TreeHelper.GetScript(PPKId, scr);
                    // Script numbers that the panel cannot resolve are skipped.
                    if (script == null) continue;
                    var link = new ScriptLink(script.FileID, TreeHelper.GetPPKComplexID(PPKId), "");
                    AddChild(new TCOVM(link, PPKId));
                }
                RaisePropertyChanged("ScriptsCount");
            }
            RaiseChanges();
        }

        private void onTCOWindowClosed(IDialogResult res)
        {
            if (res.Result != ButtonResult.OK) return;

            var tcoList = res.Parameters.GetValue<IEnumerable<TCOVM>>("TCO");
            // TCOs that are already children are skipped.
            foreach (var tco in tcoList.Where(t => !Children.Contains(t)))
            {
                AddTCO(tco);
            }
        }

        private void addTCO(string prm)
        {
            // "area" offers areas; any other non-null value offers scripts, and both dialogs
            // report back to onAddTCODialogClosed, which tells them apart by parameter key.
            if (prm == null) return;
            switch (prm)
            {
                case "area":
                    var allAreaeas = TreeHelper.GetAreasConfigs(PPKId).ToList();
                    var parentLinks = new List<Area>();
                    var areaLinks = CFG.TCOs.OfType<AreaLink>().Select(a => a.Area);
                    getParentsRecursive(parentLinks, CFG);
                    // Candidates exclude this area, its current links and every ancestor; if A
                    // links B and B links this area C, both A and B are excluded, so C cannot link
                    // A and close the loop A→B→C→A.
                    var res = allAreaeas
                        .Except(new[] { CFG })
                        .Except(areaLinks)
                        .Except(parentLinks);
                    DialogWindowService.ShowAddAreaDialog(res, onAddTCODialogClosed);
                    break;
                default:
                    {
                        // A script is offered only when no child has an ID equal to its FileID.
                        var existScripts = Children.Select(t => t.CFG.ID);
                        var scripts = TreeHelper.GetScriptsConfigs(PPKId).Where(s => !existScripts.Contains(s.FileID));
                        DialogWindowService.ShowAddAreaDialog(scripts, onAddTCODialogClosed);
                    }
                    break;
            }
        }

        private void childLinkDoubleClick(Area area)
        {
            if (area == null) return;
            // Selecting the linked area's VM moves the tree to it; unknown IDs do nothing.
            var childArea = TreeHelper.GetArea(PPKId, area.AreaID);
            if (childArea != null)
                childArea.IsSelected = true;
        }

        private void sendCommand(string cmd)
        {
            // Unknown command names stay at NOCOMMAND and nothing is sent.
            CMDCODE command = CMDCODE.NOCOMMAND;
            switch (cmd)
            {
                case "Reset":
                    command = CMDCODE.CMDCODE_RESET;
                    break;
                case "Arm":
                    command = CMDCODE.CMDCODE_ARM;
                    break;
                case "Disarm":
                    command = CMDCODE.CMDCODE_DISARM;
                    break;
                case "Bypass":
                    command = CMDCODE.CMDCODE_DISABLE;
                    break;
                case "Onduty":
                    command = CMDCODE.CMDCODE_ENABLE;
                    break;
                default:
                    break;
            }

            if (command != CMDCODE.NOCOMMAND)
            {
                // The serial number is refreshed before sending so the command targets this panel.
                CFG.ObjSNID.SerialNumber = TreeHelper.GetPPKComplexID(PPKId);
                RubiconConnection.SendCommand(CFG, 0, command);
            }
        }

        /// <summary>
        /// Depth-first walk up the parent links; an area reached by several paths is added once per
        /// path, which Except in addTCO tolerates.
        /// </summary>
        private void getParentsRecursive(List<Area> result, Area area)
        {
            var parents = getParents(area).ToList();
            result.AddRange(parents);
            foreach (var par in parents)
                getParentsRecursive(result, par);
        }
    }
}

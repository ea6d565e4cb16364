/*
 * Holds a device's Area configurations and shows each one as an RvoArea child node in the tree. It
 * keeps the cfgs list and the children in step as areas are added or removed. Construction and
 * Update both clear the children, rebuild cfgs through InitCFGs and create one RvoArea per config.
 * Construction also installs a name-prefix filter on the children view, which the PhilterText
 * setter re-runs. GetConfigs applies pending child edits before handing back the list, and Clone
 * builds a detached copy of every area and its TCOs. Commands add areas and TCOs through dialogs,
 * and status calls are passed on to each area child.
 */
using Prism.Commands;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extentions;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.ViewModels;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Enums;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class RvoAreas : RubiconVisualObject, IVirtConfig, IGetCFG, IStatus
    {
        DelegateCommand addTCO;
        /// <summary>
        /// Backing list for CFGs. addArea_Executed adds to it together with a new child, and
        /// RemoveChild drops an area's config from it when that area's node is removed.
        /// </summary>
        List<Area> cfgs;
        bool assignIDAuto;
        string philterText;
        DelegateCommand resetPhilterCommand;
        DelegateCommand addArea;

        public DelegateCommand AddArea => addArea ?? (addArea = new DelegateCommand(addArea_Executed));

        public DelegateCommand AddTCOCommand => addTCO ?? (addTCO = new DelegateCommand(addTCO_Executed));

        /// <summary>
        /// Chosen by addArea_Executed: true picks the first free ID automatically, false asks the
        /// user through the area ID dialog.
        /// </summary>
        public bool AssignIDAuto { get => assignIDAuto; set => SetProperty(ref assignIDAuto, value); }

        public override ContextMenu ContextMenu
        {
            get
            {
                return (ContextMenu)Application.Current.Resources["AreasMenu"];
            }
        }

        public IEnumerable<Area> CFGs => cfgs;

        public override Request Request => Request.AREAS;

        public RvoAreas(RubiconVisualObject parent)
            : this(new List<Area>(), parent)
        { }

        public RvoAreas(IEnumerable<Area> areas, RubiconVisualObject parent) : base(parent, ObjectState.NEW)
        {
            Name = Notifications.Areas;
            ImgUri = new Uri("..\\Images\\Areas.png", UriKind.Relative);
            HasChildren = true;
            initTCOs(areas);
        }

        /// <summary>
        /// Добавляет/Обновляет данные
        /// </summary>
        public void Update(IEnumerable<ConfigObjectBase> cfgs)
        {
            // Queued with InvokeAsync on the calling thread's dispatcher, so the rebuild runs
            // after Update returns rather than during the call.
            Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                ClearChilds();
                this.cfgs = InitCFGs<Area>(cfgs).ToList();
                foreach (var cfg in this.cfgs)
                {
                    AddChild((new RvoArea(cfg, this)));
                }
            });
        }

        public IEnumerable<TCO> GetAllTCOConfigs()
        {
            // Flattens across every area child, taking only children that are RvoTCO nodes and
            // returning their configs.
            return Children.SelectMany(
                area => area.Children.OfType<RvoTCO>()).Select(
                tco => tco.CFG);
        }

        public override object Clone()
        {
            List<Area> areas = new List<Area>();
            foreach (Area area in CFGs)
            {
                // The copy gets a fresh ObjSNID built from 0 and the source AreaID, and
                // NameEditable is carried over by hand.
                Area clonedArea = new Area(Utils.CloneData(area));
                ((ConfigObjectBase)clonedArea).ObjSNID = new SolsaRio.SNIDs.SNID(0, area.AreaID);
                clonedArea.NameEditable = area.NameEditable;
                foreach (var tco in area.TCOs)
                {
                    TCO clonedTco = null;
                    // Picks the TCO subtype by runtime type so each copy keeps its concrete class;
                    // AreaLink copies are built with the source link's Area.
                    switch (tco)
                    {
                        case AreaLink link:
                            clonedTco = new AreaLink(link.Area, Utils.CloneData(tco));
                            break;
                        case ScriptLink _:
                            clonedTco = new ScriptLink(Utils.CloneData(tco), "");
                            break;
                        default:
                            clonedTco = new TCO(Utils.CloneData(tco));
                            break;
                    }
                    clonedArea.TCOs.Add(clonedTco);
                }
                areas.Add(clonedArea);
            }

            return areas.AsEnumerable();
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            // Only children whose State reports changes are applied; the result is the live cfgs
            // list itself, not a new collection.
            foreach (RubiconVisualObject area in Children.Where(a => a.State.HasChanges))
            {
                area.Apply();
            }
            return CFGs;
        }

        /// <summary>
        /// Detaches the node from its current parent before adding it to the new one.
        /// </summary>
        internal void ChangeParent(RvoArea area, RubiconVisualObject newParent)
        {
            area.Parent.RemoveChild(area);
            newParent.AddChild(area);
        }

        /// <summary>
        /// Adds the config only; no child node is created for it.
        /// </summary>
        internal void AddCFG(Area cfg)
        {
            if (cfg == null)
            {
                throw new ArgumentNullException();
            }
            cfgs.Add(cfg);
        }

        private void initTCOs(IEnumerable<Area> cfgs)
        {
            ClearChilds();
            this.cfgs = InitCFGs<Area>(cfgs).ToList();

            // The filter is set on the default view of Children, the same view the PhilterText
            // setter refreshes.
            CollectionViewSource.GetDefaultView(Children).Filter = areaFilter;

            // Invoke runs synchronously on the application dispatcher, so the child nodes exist
            // when the constructor returns.
            MainWindowViewModel.AppDispatcher.Invoke(() =>
            {
                foreach (var area in this.cfgs)
                {
                    AddChild((new RvoArea(area, this)));
                }
                // Runs once every area node has been created.
                Utils.RefreshAreaLinkNames(Children.OfType<RvoArea>());
            });
        }

        bool areaFilter(object obj)
        {
            if (string.IsNullOrEmpty(PhilterText))
            {
                return true;
            }
            // With PhilterText "ar", an item named "Area 1" passes because the comparison ignores
            // case; any item that is not a RubiconVisualObject is hidden whenever the text is
            // non-empty.
            return (obj is RubiconVisualObject rvo && rvo.Name.StartsWith(PhilterText, StringComparison.OrdinalIgnoreCase));
        }


        void addArea_Executed()
        {
            // Only the low 12 bits of each AreaID are compared, so an AreaID of 0x1005 counts as
            // ID 5.
            var currIds = CFGs.Select(a => a.AreaID & 0xFFF);
            int? newid = AssignIDAuto ? Shared.Utils.FindEmptyId<int>(currIds) : DialogWindowService.ShowAreaIdDialog(currIds);
            // A null ID means no ID was obtained, so nothing is added.
            if (!newid.HasValue)
            {
                return;
            }
            var tmp = new RvoArea(newid.Value, this);
            cfgs.Add(tmp.CFG);
            AddChild(tmp);
            SaveToSD();
        }

        internal override void RemoveChild(RubiconVisualObject child)
        {
            base.RemoveChild(child);
            // The Contains check keeps removal of nodes that are not areas, or whose config is not
            // in the list, from touching cfgs.
            if (child is RvoArea area && cfgs.Contains(area.CFG))
            {
                cfgs.Remove(area.CFG);
            }
        }

        void addTCO_Executed()
        {
            var devs = PPK.GetDevices();
            var areas = GetChildren<RvoArea>().ToList();
            // The add-TCO window needs at least one area to place TCOs into, so the command stops
            // here with a warning.
            if (!areas.Any())
            {
                MessageBox.Show("В устройстве нет ни одной области, для добавления ТС добавьте область", "Рубикон Конфигуратор",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            var allTcoCfgs = GetAllTCOConfigs();
            DialogWindowService.ShowAddTcoWindow(areas, devs, allTcoCfgs, onTCOWindowClosed, true);
        }

        void onTCOWindowClosed(Prism.Services.Dialogs.IDialogResult res)
        {
            // Any button other than OK leaves the tree unchanged.
            if (res.Result != Prism.Services.Dialogs.ButtonResult.OK)
            {
                return;
            }
            var areas = GetChildren<RvoArea>().ToList();
            foreach (var tco in res.Parameters.GetValue<IEnumerable<RvoTCO>>("TCO").ToList())
            {
                // First throws if a returned TCO's Parent is not one of this node's areas; the
                // Contains check below skips TCOs that are already in their area.
                var area = areas.First(a => a == tco.Parent);
                if (!area.GetChildren<RvoTCO>().Contains(tco))
                {
                    area.AddTCO(tco);
                }
            }
        }

        void resetPhilter()
        {
            PhilterText = string.Empty;
        }

        public string PhilterText
        {
            get { return philterText; }
            set
            {
                SetProperty(ref philterText, value);
                // Refreshing the view makes areaFilter run again with the new text.
                CollectionViewSource.GetDefaultView(Children).Refresh();
            }
        }

        public DelegateCommand ResetPhilterCommand => resetPhilterCommand ?? (resetPhilterCommand = new DelegateCommand(resetPhilter));

        public RvoArea this[ushort id]
        {
            get
            {
                // Compares the full AreaID, without the 12-bit mask used when adding; returns null
                // when no area matches.
                return GetChildren<RvoArea>().FirstOrDefault(a => a.CFG.AreaID == id);
            }
        }

        public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
        {
            // Materialised once so that every area walks the same list instead of enumerating the
            // source again.
            var statusList = statusesCollection.ToList();
            foreach (var area in Children.OfType<RvoArea>())
            {
                area.ShowStatuses(statusList);
            }
        }

        public void ResetStatuses()
        {
            foreach (var area in Children.OfType<RvoArea>())
            {
                area.ResetStatuses();
            }
        }
    }
}

/*
 * Edits one access level of a panel. The level's rules live in CFG.AccessRules and are mirrored,
 * as the same objects, in the observable ALAccessRules list that the view binds to. Adding or
 * removing a rule updates both lists, and init fills in each rule's display name from the panel's
 * areas. Selecting the node makes the area and time-zone pick lists rebuild from the panel's tree.
 */
using Prism.Commands;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;
using SolsaRio.Configurations.AccessLevels;
using RubiconConfigurator.UI.Helpers;

namespace RubiconConfigurator.UI.Models.Children
{
    sealed class AccessLevelVM : RubiconObject<AccessLevel>
    {
        const string _defaultUri = "AccessLevel.png";
        /// <summary>
        /// Static, so every instance shares this list. Its first entry (ID 16384, which is 0x4000)
        /// is kept, and each read of Areas appends the current panel's areas after it.
        /// </summary>
        static List<Area> _areas = new List<Area>() { new Area(16384) { Name = "Любая область" } };
        /// <summary>
        /// Time zone 0 stays first, and each read of TimeZones appends the panel's time zones after
        /// it.
        /// </summary>
        List<TimeZone> _timeZones = new List<TimeZone>() { new TimeZone(0) { Name = "Всегда" } }; 

        AccessRule _selectedAccessRule;
        ObservableCollection<AccessRule> _alAccessRules;
        /// <summary>
        /// Read from the application resources once, when the type is first used, so
        /// Application.Current must already hold this key.
        /// </summary>
        static readonly ContextMenu _contextMenu = Application.Current.Resources["AccessLevelMenu"] as ContextMenu;
        DelegateCommand<AccessRule> _removeRule;
        DelegateCommand<Area> _areaChanged;
        DelegateCommand _addRule;

        #region Commands
        public DelegateCommand<AccessRule> RemoveRuleCommand
        {
            get { return _removeRule ?? (_removeRule = new DelegateCommand<AccessRule>(removeRule)); }
        }
        public DelegateCommand AddRuleCommand
        {
            get { return _addRule ?? (_addRule = new DelegateCommand(addRule)); }
        }
        public DelegateCommand<Area> AreaChanged
        {
            get { return _areaChanged ?? (_areaChanged = new DelegateCommand<Area>(areaChanged)); }
        }
        #endregion

        public AccessLevelVM(byte id, Guid ppkid) : this(new SolsaRio.Configurations.AccessLevels.AccessLevel(id), ppkid) { }

        public AccessLevelVM(AccessLevel cfg, Guid ppkid) : base(cfg, ppkid)
        {
            Img = _defaultUri;
            ContextMenu = _contextMenu;
            init();
        }

        protected override void OnUpdate()
        {
            // Cleared first because init appends every rule again; without it a reload would
            // duplicate the rows.
            ALAccessRules.Clear();
            init();
        }

        public override IFilepackable GetFile()
        {
            return new AccessLevelFile(CFG);
        }

        public override void UpdateNameInDictionary()
        {
            // The level ID plus 0x6000 goes into the top 16 bits and the panel's complex ID is
            // ORed below; for example, level 3 gives 0x6003 followed by 48 bits holding the
            // complex ID.
            ulong compoundId = (CFG.ID + 0x6000ul) << 48 | TreeHelper.GetPPKComplexID(PPKId);
            RubiconVisualObjectBase.AllDevicesNames[compoundId] = Name;
        }

        #region Methods
        void addRule()
        {
            // A new rule starts with ID 0x4000, the ID that init shows with the any-area name. It
            // is added to both lists so that removeRule finds it in each.
            var ar = new AccessRule_Area() { ID = 0x4000 };
            ALAccessRules.Add(ar);
            CFG.AccessRules.Add(ar);
            SelectedAccessRule = ar;
            RaiseChanges();
        }

        void removeRule(AccessRule accessRule)
        {
            if (accessRule is null)
                return;

            if (ALAccessRules.Contains(accessRule))
                ALAccessRules.Remove(accessRule);

            // The change flag is raised only when the configuration actually held the rule.
            if (CFG.AccessRules.Contains(accessRule))
            {
                CFG.AccessRules.Remove(accessRule);
                RaiseChanges();
            }
        }

        protected override Task<ICmdResponce<AccessLevel>> readConfiguration()
        {
            return RubiconConnection.Read.OneAccessLevel((FileIDS)CFG.FileID);
        }

        void areaChanged(Area area)
        {
            if (SelectedAccessRule is null || area is null)
                return;
            // Only the displayed name follows the chosen area here; this method does not change
            // the rule's ID.
            SelectedAccessRule.ObjectName = area.Name;
        }

        void init()
        {
            var areas = TreeHelper.GetAreas(PPKId).ToList();
            foreach (var rule in CFG.AccessRules)
            {
                string name;
                // A rule with ID 0x4000 gets the fixed any-area name. Any other rule takes the
                // name of the panel area with the same AreaID, or null when no area matches.
                if (rule.ID.Equals(0x4000))
                    name = "Любая область";
                else
                {
                    var area = areas.Find(a => a.CFG.AreaID == rule.ID);
                    name = area?.Name;
                }
                rule.ObjectName = name;
                // The same rule object goes into both lists, so a change made to a rule through
                // ALAccessRules is also seen in CFG.AccessRules.
                ALAccessRules.Add(rule);
            }
        }
        #endregion

        #region Props
        public override FileIDS FileID => (FileIDS)CFG.FileID;

        /// <summary>
        /// Access level 0 cannot be deleted.
        /// </summary>
        public override bool CanDelete => !CFG.ID.Equals(0);

        public ObservableCollection<AccessRule> ALAccessRules
        {
            get { return _alAccessRules ?? (_alAccessRules = new ObservableCollection<AccessRule>()); }
        }

        public IEnumerable<Area> Areas
        {
            get
            {
                _areas = _areas.Take(1).ToList();
                _areas.AddRange(TreeHelper.GetAreasConfigs(PPKId));
                return _areas;
            }
        }

        public IEnumerable<TimeZone> TimeZones
        {
            get
            {
                // Each read clears the selected rule as a side effect, so the grid selection is
                // lost whenever TimeZones is read.
                SelectedAccessRule = null;
                _timeZones = _timeZones.Take(1).ToList();
                _timeZones.AddRange(TreeHelper.GetTimeZoneConfigs(PPKId));
                return _timeZones;
            }
        }
        /// <summary>
        /// Selected AccessRule in DataGrid
        /// </summary>
        public AccessRule SelectedAccessRule
        {
            get => _selectedAccessRule;
            set => SetProperty(ref _selectedAccessRule, value);
        }

        public override string Name
        {
            get => CFG?.Name;
            set { CFG.Name = value; RaisePropertyChanged("Name"); UpdateNameInDictionary(); }
        }

        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                if (value)
                {
                    // Raising these makes the bindings re-read both getters, which rebuild the
                    // lists from the panel's current areas and time zones each time the node is
                    // selected.
                    RaisePropertyChanged("TimeZones");
                    RaisePropertyChanged("Areas");
                }

                base.IsSelected = value;
            }
        }
        #endregion
    }
}

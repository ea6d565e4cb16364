/*
 * Groups every access level under one tree node and keeps the `_cfgs` list parallel to its child
 * `RvoAccessLevel` nodes. Other nodes, such as user nodes, read the levels through `CFGs`.
 * `Update` rebuilds both the list and the children and makes sure a level with ID 0 exists.
 * `CreateChild` adds a new level, saves it to SD and attaches its node.
 */
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.ViewModels;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Enums;
using Shared.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models.Objects
{
    internal sealed class RvoAccessLevels : RubiconVisualObject, IVirtConfig, IGetCFG
    {
        public override ContextMenu ContextMenu => (ContextMenu)System.Windows.Application.Current.Resources["AccessLevelsMenu"];

        public override string Name => Notifications.AccessLevels;

        public override bool HasChildren => true;
        public override Request Request => Request.GET_ACCESS_LEVELS;

        public IEnumerable<AccessLevel> CFGs => _cfgs;
        private List<AccessLevel> _cfgs;

        /// <summary>
        /// Even an empty start goes through `Update`, so a new container still gets the ID 0 level.
        /// </summary>
        public RvoAccessLevels(RvoPPK parent) : base(parent, ObjectState.NEW)
        {
            Init(null);

            Update(new List<AccessLevel>());
        }

        public RvoAccessLevels(IEnumerable<AccessLevel> cfgs, RvoPPK parent) : base(parent, ObjectState.SAVED_WRITED)
        {
            Init();
            Update(cfgs);

            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfgs = new List<AccessLevel>();
            ImgUri = new System.Uri("..\\Images\\AccessLevels.png", System.UriKind.Relative);
        }

        internal override void CreateChild()
        {
            
            // ID 0 is filtered out of the IDs passed to `FindEmptyId`, since the level with ID 0
            // is always present.
            var acl = new RvoAccessLevel(Shared.Utils.FindEmptyId(_cfgs.Select(al => al.ID).Where(id => id != 0)), this);
            _cfgs.Add(acl.CFG);
            PPK.SaveToSd(acl.CFG);

            AddChild(acl);
            IsExpanded = true;
        }

        /// <summary>
        /// The record leaves `_cfgs` before the node is detached, so `CFGs` never lists a level
        /// that has no node.
        /// </summary>
        internal override void RemoveChild(RubiconVisualObject child)
        {
            if ((child is RvoAccessLevel acl) && _cfgs.Contains(acl.CFG))
                _cfgs.Remove(acl.CFG);

            base.RemoveChild(child);
        }

        /// <summary>
        /// Clears both the children and `_cfgs`, then adds them back in the same order. For
        /// example, input with IDs 2 and 5 yields levels 0, 2 and 5, with 0 inserted first.
        /// </summary>
        public void Update(IEnumerable<ConfigObjectBase> cfgs)
        {
            ClearChilds();

            _cfgs.Clear();
            var allCFGs = InitCFGs<AccessLevel>(cfgs).ToList();
            if (!allCFGs.Exists(c => c.ID == 0))
                allCFGs.Insert(0, new AccessLevel(0));

            foreach (var item in allCFGs)
            {
                AddChild(new RvoAccessLevel(item, this));
                _cfgs.Add(item);
            }
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return CFGs;
        }
    }
}

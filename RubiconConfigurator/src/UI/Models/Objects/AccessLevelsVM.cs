/*
 * View model for the access-level node of a PPK tree that keeps the Configs list in step with its
 * child AccessLevelVM nodes. Construction and OnUpdate both ensure an access level with ID 0 is
 * present. CreateChild builds a child with a free ID, registers it through AddChild and saves its
 * config. Removing a child drops its config and deletes its file through ConfigManager.
 */
#region

using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using SolsaRio;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Enums;
using ResourceLibrary.Utils;
using System.Linq;
using RubiconConfigurator.UI.Models.Children;
using System.Windows;
using System.Windows.Controls;
using RubiconConfigurator.UI.Helpers;

#endregion

namespace RubiconConfigurator.UI.Models.Objects
{
    #region AccessLevels
    internal sealed class AccessLevelsVM : RubiconVirtualObject<AccessLevel, AccessLevelVM>
    {
        #region RubiconVirtualObjectBase Implementation

        public override FileIDS FileID => FileIDS.ACCESSLEVELS;
        public override bool CanDelete => false;

        public AccessLevelsVM(System.Guid ppkid) : base(ppkid) => init();

        private void init()
        {
            Img = "AccessLevels.png";
            Name = ResourceLibrary.Properties.Notifications.AccessLevels;
            ContextMenu = Application.Current.Resources["AccessLevelsMenu"] as ContextMenu;
            // Insert at index 0 puts the level-0 entry first when it is missing.
            if (!Configs.Exists(al => al.ID == 0))
                Configs.Insert(0, new AccessLevel(0));
        }

        public override void CreateChild()
        {
            // Level 0 is filtered out before the IDs reach Helper.FindEmptyId.
            var ids = Configs.Select(al => al.ID).Where(id => id != 0);
            AccessLevelVM child = new AccessLevelVM(Helper.FindEmptyId(ids), PPKId);
            AddChild(child);
            // Only the new child's config is saved, under this PPK's ID.
            ConfigManager.Save(PPKId, child.CFG);
        }

        protected override void OnAddChild(AccessLevelVM child)
        {
            base.OnAddChild(child);
            // Appends the child's config after base handling, so CreateChild's new level joins
            // Configs before it is saved.
            Configs.Add(child.CFG);
        }

        protected override void OnUpdate()
        {
            // The same level-0 guard as in init, applied before child view models are built from
            // Configs.
            if (!Configs.Exists(al => al.ID == 0))
                Configs.Insert(0, new AccessLevel(0));
            var ppkVM = TreeHelper.GetPPK(PPKId);
            foreach (var al in Configs.Select(al => new AccessLevelVM(al, PPKId)))
            {
                // The unsubscriber returned by the PPK node is kept on the child.
                al.UnSubscriber = ppkVM.Subscribe(al);
                InternalChildren.Add(al);
            }
        }

        protected override Task<System.Collections.Generic.IEnumerable<AccessLevel>> readChildrenConfigurations()
        {
            return RubiconConnection.Read.AccessLevels();
        }

        protected override void OnRemoveChild(AccessLevelVM child)
        {
            Configs.Remove(child.CFG);
            // The file is deleted by the FileID of the removed child's config.
            ConfigManager.Delete(PPKId, child.CFG.FileID);
        }
        #endregion
    }
    #endregion
}

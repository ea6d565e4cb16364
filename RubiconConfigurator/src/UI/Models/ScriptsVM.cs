/*
 * Tree node for a panel's scripts: it keeps Script configs in Configs and one ScriptVM child per
 * config. New scripts get a free ID and are saved locally through ConfigManager. Removal drops the
 * config and deletes its saved file. OnUpdate builds the children from Configs and subscribes each
 * one to the panel's connection state.
 */
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class ScriptsVM : RubiconVirtualObject<Script, ScriptVM>
    {
        #region Overrided Properties

        public override FileIDS FileID => FileIDS.SCRIPTS;

        public override bool CanDelete => false;

        #endregion Overrided Properties

        public ScriptsVM(Guid ppkid) : base(ppkid)
        {
            Img = "Script.png";
            Name = Notifications.Scripts;
            ContextMenu = (ContextMenu)Application.Current.Resources["ScriptsMenu"];
        }

        public ushort GetEmptyID()
        {
            // Picks a free script number from those already used in Configs; script N has the ID
            // 0x3000 + N (ID_SCRIPT_0 is script 1).
            var sn = Configs.Select(s => (ushort)(s.ID & 0xfff));
            // If FindEmptyId returns n, the ID is ID_SCRIPT_0 + n - 1, so n = 1 gives ID_SCRIPT_0
            // itself.
            return (ushort)((ushort)FileIDS.ID_SCRIPT_0 - 1 + Helper.FindEmptyId(sn));
        }
        #region Индексаторы

        /// <summary>
        /// Matches on the config ID and returns null when no script has it.
        /// </summary>
        internal ScriptVM this[ushort id] => InternalChildren.FirstOrDefault(s => s.CFG.ID.Equals(id));
        #endregion
        public override void CreateChild()
        {
            var id = GetEmptyID();
            var scr = new ScriptVM(id, PPKId);
            AddChild(scr);
            // The config is saved after AddChild, when OnAddChild has already put it in Configs.
            ConfigManager.Save(PPKId, scr.CFG);
        }

        protected override void OnAddChild(ScriptVM child)
        {
            base.OnAddChild(child);
            Configs.Add(child.CFG);
        }

        protected override void OnRemoveChild(ScriptVM child)
        {
            Configs.Remove(child.CFG);
            ConfigManager.Delete(PPKId, new[] { child.CFG.FileID });
        }

        protected override void OnUpdate()
        {
            var ppk = TreeHelper.GetPPK(PPKId);
            var scripts = Configs.Select(s => new ScriptVM(s, PPKId));
            foreach (var script in scripts)
            { 
                // The handle is kept in UnSubscriber, and through the subscription Connected
                // follows the panel.
                script.UnSubscriber = ppk.Subscribe(script);
                InternalChildren.Add(script);
            }
        }

        protected override Task<IEnumerable<Script>> readChildrenConfigurations() =>
            RubiconConnection.Read.Scripts();
    }
}

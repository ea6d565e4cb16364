/*
 * Keeps the scripts node, whose private list of Script configs is paired with RvoScript children.
 * Scripts arrive from the constructor, from Update, or from CreateChild using a free id.
 * OnAddChild records each added child's Script in the list and saves, and RemoveChild takes it
 * back out. GetEmptyID and GetConfigs both read that list rather than the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Enums;
using Shared;
using Shared.Helpers;
using Shared.Properties;
using IFilepackable = SolsaRio.Interfaces.IFilepackable;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class RvoScripts : RubiconVisualObject, IVirtConfig, IGetCFG
    {
        #region private поля

        private List<Script> _scripts;

        #endregion

        #region public свойства

        public override ContextMenu ContextMenu => (ContextMenu) Application.Current.Resources["ScriptsMenu"];

        #endregion

        /// <summary>
        /// Exposes the live list, not a copy.
        /// </summary>
        public IEnumerable<Script> CFGs => _scripts;

        public override Request Request => Request.GETSCRIPTSINFO;

        #region ctors

        public RvoScripts(RvoPPK parent) : this(new List<Script>(), parent)
        {
        }

        /// <summary>
        /// The list starts empty and is filled only through the children's configs. A null scripts
        /// argument leaves the node with no children.
        /// </summary>
        public RvoScripts(List<Script> scripts, RvoPPK parent) : base(parent, ObjectState.NEW)
        {
            _scripts = new List<Script>();
            ImgUri = new Uri(@"..\Images\Script.png", UriKind.Relative);
            Name = Notifications.Scripts;
            HasChildren = true;
            if (scripts == null)
                return;
            foreach (var script in scripts)
                AddChild(new RvoScript(script, this));
        }

        #endregion

        #region internal свойства

        /// <summary>
        /// Looks a child up by its script ID and returns null if no child has that ID.
        /// </summary>
        internal RvoScript this[ushort id] => GetChildren<RvoScript>().FirstOrDefault(s => s.CFG.ID.Equals(id));

        #endregion

        #region internal методы

        internal override void CreateChild()
        {
            var id = GetEmptyID();
            AddChild(new RvoScript(id, this, false));
        }

        /// <summary>
        /// Runs after each addition, so a batch of scripts from the constructor or Update triggers
        /// one save per script.
        /// </summary>
        protected override void OnAddChild<T>(T obj)
        {
            var script = (obj as RvoScript)?.CFG;
            _scripts.Add(script);
            SaveToSD();
        }

        /// <summary>
        /// Free ids are chosen from the recorded Script list, not from the children, so the list
        /// and the children must stay in step.
        /// </summary>
        internal ushort GetEmptyID()
        {
            return Utils.FindEmptyId(_scripts.Select(s => s.ID));
        }

        internal override void RemoveChild(RubiconVisualObject child)
        {
            var script = child as RvoScript;
            if (script != null && _scripts.Contains(script.CFG))
                _scripts.Remove(script.CFG);
            base.RemoveChild(child);
        }

        #endregion

        #region public методы

        /// <summary>
        /// The incoming configs are materialised with ToList before any child is added, then each
        /// one becomes an RvoScript.
        /// </summary>
        public void Update(IEnumerable<ConfigObjectBase> cfgs)
        {
            ClearChilds();
            foreach (var script in InitCFGs<Script>(cfgs).ToList())
                AddChild(new RvoScript(script, this));
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return CFGs;
        }

        #endregion
    }
}

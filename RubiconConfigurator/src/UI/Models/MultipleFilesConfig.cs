/*
 * Base for tree nodes whose configuration is a list of config objects, shown next to an observable
 * collection of child view models. The PPK is resolved through the parent chain. ReadConfiguration
 * takes the overridable readConfiguration result, replaces the configs, saves them locally and
 * marks the node saved and written. WriteConfiguration applies edits, deletes the device file,
 * then writes all configs. Children subscribe to their PPK's connection stream when added and
 * dispose that subscription when removed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.Configurations;

namespace RubiconConfigurator.UI.Models
{
    internal abstract class MultipleFilesConfig<TConfig, TChild, TParent>
        : RubiconVisualObject, IHasChildren<TConfig, TChild>, IVirtConfig<TConfig>
        where TConfig : ConfigObjectBase
        where TChild : RubiconVisualObject
        where TParent : RubiconVisualObject
    {
        private DelegateCommand _createChild;
        private TParent _parent;

        public TParent Parent
        {
            get { return _parent; }
            set { SetProperty(ref _parent, value); }
        }


        public override PPKVM PPK
        {
            // A parent that is the PPKVM is used directly; any other parent is asked for its own
            // PPK, recursively. A null Parent throws here.
            get { return Parent as PPKVM ?? Parent.PPK; }
        }


        protected ObservableCollection<TChild> InternalChildren { get; }

        /// <summary>
        /// The setter is private because Update swaps in a new list rather than refilling this one.
        /// </summary>
        protected List<TConfig> InternalConfigs { get; private set; }

        public DelegateCommand CreateChildCommand
        {
            get { return _createChild ?? (_createChild = new DelegateCommand(CreateChild)); }
        }

        public IEnumerable<TConfig> Configs
        {
            get { return InternalConfigs; }
        }

        public bool CanRemoveSelectedChild { get; protected set; }

        public ObservableCollection<TChild> Children
        {
            get { return InternalChildren; }
        }


        protected MultipleFilesConfig(TParent parent)
        {
            Parent = parent;
            InternalChildren = new ObservableCollection<TChild>();
            InternalConfigs = new List<TConfig>();
        }

        protected MultipleFilesConfig(IEnumerable<TConfig> cfgs, TParent parent)
        {
            Parent = parent;
            InternalChildren = new ObservableCollection<TChild>();
            InternalConfigs = new List<TConfig>(cfgs);
        }


        public virtual void Update(IEnumerable<TConfig> cfgs)
        {
            // Existing children are dropped and the new configs are copied; the base does not
            // build children from them.
            ClearChilds();
            InternalConfigs = cfgs.ToList();
        }

        public void AddChild(TChild child)
        {
            // The IDisposable returned by the subscription is stored so RemoveChild can end it;
            // OnNext then keeps the child's Connected flag current.
            child.UnSubscriber = child.PPK.Subscribe(child);
            InternalChildren.Add(child);
            OnAddChild(child);
        }
        public virtual void RemoveChild(TChild child)
        {
            if (child == null) return;
            // A child not added through AddChild has no UnSubscriber, and this line throws for it.
            child.UnSubscriber.Dispose();
            InternalChildren.Remove(child);
            OnRemovedChild(child);
        }

        public virtual void CreateChild()
        {
        }
        internal IEnumerable<T> GetChildren<T>() where T : RubiconVisualObject
        {
            return Children.OfType<T>();
        }

        /// <summary>
        /// Only empties the collection; it neither disposes subscriptions nor calls OnRemovedChild.
        /// </summary>
        public void ClearChilds()
        {
            InternalChildren.Clear();
        }

        protected virtual void OnAddChild(TChild child)
        {
        }
        protected virtual void OnRemovedChild(TChild child)
        {
            
        }
        public override void Save()
        {
            // All configs of this node are saved in one call under the PPK's config.
            ConfigManager.Save(PPK.CFG, Configs);
        }

        /// <summary>
        /// Sealed, so subclasses change reading only through readConfiguration and Update. As async
        /// void, its exceptions cannot be awaited by the command that runs it.
        /// </summary>
        public sealed override async void ReadConfiguration()
        {
            var items = await readConfiguration();
            // A null result, which the base readConfiguration always returns, leaves configs,
            // children and state untouched.
            if (items == null) return;
            Update(items);
            Save();
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        public override async void WriteConfiguration()
        {
            ApplyChanges();
            // The old file is removed first, so the device ends up holding exactly the current
            // Configs.
            await PPK.RubiconConnection.RemoveConfiguration(GetID());
            await PPK.RubiconConnection.WriteConfiguration(GetID(), Configs);
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        protected virtual Task<IEnumerable<TConfig>> readConfiguration()
        {
            return Task.FromResult((IEnumerable<TConfig>) null);
        }
    }
}

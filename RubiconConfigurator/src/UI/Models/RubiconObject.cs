/*
 * Tree nodes for one configuration panel, each tied to it by PPKId, keep their configuration both
 * in local files through ConfigManager and on the panel through RubiconConnection.
 * RubiconObject<T> holds one config. RubiconVirtualObject holds a list of child configs next to
 * the child nodes shown in the tree. RubiconObject<T, TChild, TView> combines the two: it wraps a
 * RubiconObject<T> for its own config and inherits the list. An edit calls RaiseChanges, which
 * usually marks the node NOTSAVED and lists it in App.ChangedObjects. Save writes the local files
 * and moves the node to SAVEDNOTWRITED, WriteConfiguration sends the config to the panel, and
 * ReadConfiguration replaces it with what the panel returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using Utils = RubiconConfigurator.UI.Helpers.Utils;

namespace RubiconConfigurator.UI.Models
{
    /// <summary>
    /// Its own config lives in a wrapped RubiconObject&lt;T&gt;, and the child list and child nodes
    /// come from the base class, so saving, reading and writing each handle both parts.
    /// </summary>
    internal abstract class RubiconObject<T, TChild, TView> : RubiconVirtualObject<TChild, TView>, ICloneable where TChild : ConfigObjectBase where T : ConfigObjectBase where TView : RubiconObjectBase, IObserver<bool>
    {
        protected RubiconObject<T> ConfigComponent { get; }
        /// <summary>
        /// This only forwards to the wrapped component, so a change notification for CFG is raised
        /// on the component and not on this node.
        /// </summary>
        public T CFG => ConfigComponent.CFG;

        protected RubiconObject(RubiconObject<T> @object, Guid ppkid): base(ppkid)
        {
            ConfigComponent = @object;
        }

        /// <summary>
        /// The wrapped component ignores a null cfg, but this node's OnUpdate still runs
        /// afterwards, even for null.
        /// </summary>
        public void Update(T cfg)
        {
            ConfigComponent.Update(cfg);

            OnUpdate();
        }

        public override void Save(bool changeState = true)
        {
            // The component's Save stores the single config and, when changeState is true, moves
            // the component's own state; the child list and this node's state follow.
            ConfigComponent.Save(changeState);
            ConfigManager.Save(PPKId, Configs);
            if (changeState)
                StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
        }

        public override async void ReadConfiguration()
        {
            // Pending edits are dropped rather than saved, because the read overwrites them.
            if (StateContext.IsDirty)
                App.ChangedObjects.Remove(PPKId, this);

            var responce = await readConfiguration();
            // On a failed read, the config, the state and the local files stay as they were.
            if (!responce.IsSuccessful) return;

            // The panel's answer replaces the config in the tree and in the component before
            // anything is saved, so the local file receives what was read.
            TreeHelper.ReplaceConfig(PPKId, ID, CFG, responce.Result);
            Update(responce.Result);
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
            // Called with the default argument, so the component's own state becomes
            // SAVEDNOTWRITED, while this node's state was set to SAVED_WRITED just before.
            ConfigComponent.Save();

            // The hook runs after the single config is saved and before the child list is saved,
            // so an override can still change Configs.
            OnReadConfiguration();
            ConfigManager.Save(PPKId, Configs);
            // CFG here only forwards to the component, so bindings on this node have to be told
            // about the new config by hand.
            RaisePropertyChanged(nameof(CFG));
            // Children take this node's Connected value, as new children do in OnAddChild.
            SetChildrenConnectionState(Connected);
        }

        protected virtual void OnReadConfiguration()
        {
            // Override me
        }

        public override async void WriteConfiguration()
        {
            if (StateContext.IsDirty)
                App.ChangedObjects.SaveChanges(PPKId);

            // The result of the list write is not checked; only the answer to the single-config
            // write decides the state.
            await RubiconConnection.WriteConfiguration(FileID, Configs);
            var written = await RubiconConnection.WriteConfiguration(FileID, CFG);
            // A write the panel refuses leaves the object saved locally but not written.
            StateContext.ChangeState(written.IsSuccessful ? ObjectState.SAVED_WRITED : ObjectState.SAVEDNOTWRITED);
        }

        /// <summary>
        /// Subclasses supply the panel request for their single config.
        /// </summary>
        protected virtual Task<ICmdResponce<T>> readConfiguration()
        {
            return null;
        }

        /// <summary>
        /// Clones the wrapped config, not this node; the result is a T config object built by
        /// RubiconObject&lt;T&gt;.Clone.
        /// </summary>
        public object Clone()
        {
            return ConfigComponent.Clone();
        }
    }

    /// <summary>
    /// A node holding one config object of type T; its concrete type decides how it is read,
    /// written and saved.
    /// </summary>
    internal class RubiconObject<T> : RubiconObjectBase, ICloneable where T : ConfigObjectBase
    {
        T _cfg;

        public virtual T CFG
        {
            get => _cfg;
            protected set => SetProperty(ref _cfg, value);
        }


        public RubiconObject(T cfg, Guid ppkid) : base(ppkid)
        {
            CFG = cfg;
        }

        /// <summary>
        /// A null cfg keeps the current config and skips OnUpdate.
        /// </summary>
        public void Update(T cfg)
        {
            if (cfg == null) return;

            CFG = cfg;

            OnUpdate();
        }

        protected virtual Task<ICmdResponce<T>> readConfiguration()
        {
            return null;
        }

        /// <summary>
        /// The copy is made by passing the CloneData result to a constructor of T, so T needs a
        /// public constructor that takes that buffer; the result is a config, not a node.
        /// </summary>
        public virtual object Clone()
        {
            var buffer = Utils.CloneData(CFG);
            return Activator.CreateInstance(typeof(T), buffer);
        }

        /// <summary>
        /// Sealed, so subclasses change only readConfiguration, not this dispatch.
        /// </summary>
        public sealed override async void ReadConfiguration()
        {
            if (StateContext.IsDirty)
                App.ChangedObjects.Remove(PPKId, this);

            // A technical means has no file of its own: it is read with its area, as it is saved. An
            // IP device is read with the panel's list of IP devices, as the Ethernet node reads them.
            switch (this)
            {
                case TCOVM _:
                    TreeHelper.GetAreaByTCOID(PPKId, ID)?.ReadConfiguration();
                    return;
                case Objects.Children.IpDeviceVM _:
                    TreeHelper.GetPPK(PPKId).EthernetVm.ReadIpDevicesCommand.Execute();
                    return;
            }

            // For every other type, a successful answer first replaces the config in the tree so
            // that parent lists hold the new object.
            var responce = await readConfiguration();
            if (responce.IsSuccessful)
            {
                TreeHelper.ReplaceConfig(PPKId, ID, CFG, responce.Result);
                Update(responce.Result);
            }

            // Save(false) stores the config in the local file without touching the state, which is
            // set on the next line.
            Save(false);
            StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        public override async void WriteConfiguration()
        {
            if (StateContext.IsDirty)
                App.ChangedObjects.SaveChanges(PPKId);

            // Network devices are written together with the panel's RS485 settings and a technical
            // means with its area; every other type is written by its FileID.
            ICmdResponce written = null;
            switch (this)
            {
                case NetDeviceVM netDevice:
                    var rs485 = TreeHelper.GetRS485CFG(PPKId);
                    written = await RubiconConnection.WriteNetDevice(netDevice.CFG, rs485);
                    break;
                // written stays null here, so written?.IsSuccessful == false evaluates to false
                // and this node becomes SAVED_WRITED; the area's own write sets the area's state.
                case TCOVM _:
                    TreeHelper.GetAreaByTCOID(PPKId, ID)?.WriteConfiguration();
                    break;
                default:
                    written = await RubiconConnection.WriteConfiguration(FileID, CFG);
                    break;
            }

            // A write the panel refuses leaves the node saved locally but not written.
            StateContext.ChangeState(written?.IsSuccessful == false ? ObjectState.SAVEDNOTWRITED : ObjectState.SAVED_WRITED);
        }

        public override void Save(bool changeState = true)
        {
            switch (this)
            {
                // Users are stored as one list held by the panel's Users node, so saving a single
                // user writes the whole list.
                case Children.UserVM _:
                    var ppk = TreeHelper.GetPPK(PPKId);
                    ConfigManager.Save(PPKId, ppk.Users.Configs);
                    break;
                default:
                    ConfigManager.Save(PPKId, CFG);
                    break;
            }

            if (changeState)
                StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
        }
    }

    /// <summary>
    /// Shared base of the panel-bound nodes: the panel link and connection, deletion locally and on
    /// the panel, and change marking.
    /// </summary>
    internal abstract class RubiconObjectBase : RubiconVisualObjectBase, Interfaces.IDeletable
    {
        AdditionalParamsManager _additionalParamsManager;

        public virtual SolsaRio.Enums.FileIDS FileID { get; }
        /// <summary>
        /// Looked up on every access, so it always uses whatever connection TreeHelper holds for
        /// the panel at that moment.
        /// </summary>
        public SolsaRio.IDeviceConnection RubiconConnection => TreeHelper.GetConnection(PPKId);
        public override Guid PPKId { get; }
        public override bool CanDelete => true;
        /// <summary>
        /// Taken from the panel's node on first use and cached after that.
        /// </summary>
        public sealed override AdditionalParamsManager AdditionalParamsManager => _additionalParamsManager ?? (_additionalParamsManager = TreeHelper.GetPPK(PPKId).AdditionalParamsManager);

        protected RubiconObjectBase(Guid ppkid)
        {
            PPKId = ppkid;
            // Every instance gets a fresh ID, which TreeHelper calls and ContainsChild use to find
            // the node.
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Removes the file from the panel, whereas Delete removes only the tree node and the local
        /// file.
        /// </summary>
        protected override async void RemoveConfiguration()
        {
            bool result = false;

            Helpers.DialogWindowService.ShowConfirmDialog(string.Format(ResourceLibrary.Properties.Notifications.DeleteFromPPKPattern, Name), res => result = res.Result == Prism.Services.Dialogs.ButtonResult.Yes, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);

            // result is read right after ShowConfirmDialog returns, so only a Yes given by then
            // counts; anything else leaves result false and the panel untouched.
            if (!result) return;
            await RubiconConnection.RemoveConfiguration(FileID);
        }

        public override void Delete()
        {
            if (!AllowDelete()) return;

            TreeHelper.Remove(PPKId, ID);

            // Only the local file is deleted; the panel keeps its copy until RemoveConfiguration
            // removes it.
            ConfigManager.Delete(PPKId, FileID);
        }

        /// <summary>
        /// Returns false at once for nodes that forbid deletion; otherwise it asks, and either OK
        /// or Yes counts as consent.
        /// </summary>
        public virtual bool AllowDelete()
        {
            if (!CanDelete)
                return CanDelete;

            bool confirm = false;

            Helpers.DialogWindowService.ShowConfirmDialog(string.Format(ResourceLibrary.Properties.Notifications.DeleteLocalPattern, Name), dr =>
            {
                if (dr.Result == Prism.Services.Dialogs.ButtonResult.OK || dr.Result == Prism.Services.Dialogs.ButtonResult.Yes)
                {
                    confirm = true;
                };
            }, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);

            return confirm;
        }

        /// <summary>
        /// A wire under a KA2 device marks the KA2 as changed instead of itself, so saving the KA2
        /// picks up the wire edit; if no KA2 is found, nothing is marked. A TCO marks its area the same way.
        /// </summary>
        protected override void RaiseChanges(object prop = null)
        {
            // hook for couple KA2 and wire states
            if (this is Children.WireVM wire && wire.ParentType == SolsaRio.Enums.NetDevType.KA2)
            {
                KA2VM ka2 = TreeHelper.GetKA2ByWireID(PPKId, wire.ID);
                if (ka2 == null) return;

                ka2.StateContext.ChangeState(ObjectState.NOTSAVED);
                App.ChangedObjects.Add(PPKId, ka2);
            }
            // a technical means has no file of its own: it is saved in its area's file
            else if (this is TCOVM)
                TreeHelper.GetAreaByTCOID(PPKId, ID)?.RaiseChanges();
            else
            {
                // The node is listed among the panel's changed objects, and WriteConfiguration
                // saves that list before it writes.
                StateContext.ChangeState(ObjectState.NOTSAVED);
                App.ChangedObjects.Add(PPKId, this);
            }
        }

        public virtual void RemoveChild(Guid id)
        {
            // Inherit me
        }

        public virtual void ReplaceConfig(ConfigObjectBase old, ConfigObjectBase cfg)
        {
            // Inherit me
        }

        public virtual bool ContainsChild(Guid id)
        {
            return false;
        }
    }

    /// <summary>
    /// A node whose content is a list of child configs (Configs), with child nodes of type TView
    /// shown in the tree under it.
    /// </summary>
    internal class RubiconVirtualObject<TChild, TView> : RubiconObjectBase, Interfaces.IChildren where TChild : ConfigObjectBase where TView : RubiconObjectBase, IObserver<bool>
    {
        Prism.Commands.DelegateCommand _createChildCommand;

        public override Prism.Commands.DelegateCommand CreateChildCommand => _createChildCommand ?? (_createChildCommand = new Prism.Commands.DelegateCommand(CreateChild));

        /// <summary>
        /// Configs and InternalChildren are kept apart: reads and updates replace Configs as a
        /// whole, while child nodes are added and removed one at a time.
        /// </summary>
        public List<TChild> Configs { get; protected set; }

        protected System.Collections.ObjectModel.ObservableCollection<TView> InternalChildren { get; }
        /// <summary>
        /// Коллекция дочерних элементов аггрегата
        /// </summary>
        public IEnumerable<TView> Children => InternalChildren;

        /// <summary>
        /// Explicit interface version that gives the same children typed as base nodes.
        /// </summary>
        IEnumerable<RubiconObjectBase> Interfaces.IChildren.Children => InternalChildren;

        public RubiconVirtualObject(Guid ppkid) : base(ppkid)
        {
            InternalChildren = new System.Collections.ObjectModel.ObservableCollection<TView>();
            Configs = new List<TChild>();
        }

        /// <summary>
        /// Each child subscribes to its panel's bool notifications, and the handle is kept in
        /// UnSubscriber so that RemoveChild and ClearChildren can end the subscription.
        /// </summary>
        public void AddChild(TView child)
        {
            InternalChildren.Add(child);
            child.UnSubscriber = TreeHelper.GetPPK(PPKId).Subscribe(child);
            OnAddChild(child);
        }

        public void RemoveChild(TView child)
        {
            if (child == null) return;

            // The subscription ends before the child leaves the collection, so a removed child
            // receives no more panel notifications.
            child.UnSubscriber?.Dispose();
            InternalChildren.Remove(child);
            // A removed node's pending edits must not write its file back on the next save.
            App.ChangedObjects.Remove(PPKId, child);
            OnRemoveChild(child);
        }

        public override void RemoveChild(Guid id)
        {
            // Finds the first child with that ID; an unknown ID changes nothing.
            var child = InternalChildren.FirstOrDefault(ch => ch.ID.Equals(id));
            if (child == null) return;

            RemoveChild(child);
        }

        public virtual void CreateChild()
        {
            // Override me
        }

        /// <summary>
        /// Запись конфигурации
        /// </summary>
        /// <returns></returns>
        public override async void WriteConfiguration()
        {
            // Pending edits are saved only when some child is dirty; this node's own state is not
            // checked.
            if (Children.Any(ch => ch.StateContext.IsDirty))
                App.ChangedObjects.SaveChanges(PPKId);

            // The write result is not checked: afterwards this node and every child are set to
            // SAVED_WRITED.
            await RubiconConnection.WriteConfiguration(FileID, Configs);
            Save(false);
            StateContext.ChangeState(ObjectState.SAVED_WRITED);

            foreach (TView child in Children)
                child.StateContext.ChangeState(ObjectState.SAVED_WRITED);
        }

        protected void SetChildrenConnectionState(bool connected)
        {
            foreach (var child in Children)
                child.Connected = connected;
        }

        #region Реализация IReadConfiguration
        /// <summary>
        /// Чтение конфигурации
        /// </summary>
        /// <returns></returns>
        public override async void ReadConfiguration()
        {
            if (StateContext.IsDirty)
                App.ChangedObjects.Remove(PPKId, Children);

            var childConfigs = await readChildrenConfigurations();
            // With the default readChildrenConfigurations, which yields null, Update empties both
            // collections, the old local file is deleted and an empty list is saved.
            Update(childConfigs);
            ConfigManager.Delete(PPKId, FileID);
            ConfigManager.Save(PPKId, Configs);

            SetChildrenConnectionState(Connected);
        }

        public void Update(IEnumerable<TChild> children)
        {
            // Clearing comes before the null check, so a null input empties the node instead of
            // keeping the old children.
            ClearChildren();
            if (children == null) return;

            // ToList copies the sequence into a new list, so later changes to the caller's
            // collection do not reach Configs.
            Configs = children.ToList();

            OnUpdate();
        }

        public void ClearChildren()
        {
            // Subscriptions end before the collection is cleared, so dropped children stop
            // receiving panel notifications.
            foreach (var item in InternalChildren)
                item.UnSubscriber?.Dispose();

            InternalChildren.Clear();
            Configs.Clear();
        }

        #endregion

        /// <summary>
        /// changeState is ignored here: this writes the list file only and leaves the state as it
        /// is.
        /// </summary>
        public override void Save(bool changeState = true)
        {
            ConfigManager.Save(PPKId, Configs);
        }

        protected virtual Task<IEnumerable<TChild>> readChildrenConfigurations()
        {
            return Task.FromResult((IEnumerable<TChild>)null);
        }

        protected virtual void OnAddChild(TView child)
        {
            // A new child takes this node's current connection state.
            child.Connected = this.Connected;
        }

        protected virtual void OnRemoveChild(TView child)
        {
            // Override me
        }

        public override bool ContainsChild(Guid id)
        {
            return InternalChildren.Any(ch => ch.ID.Equals(id));
        }

        /// <summary>
        /// A child read alone from the panel gets a new config object; the list takes it in place
        /// of the old one, so saving and writing the list send what was read.
        /// </summary>
        public override void ReplaceConfig(ConfigObjectBase old, ConfigObjectBase cfg)
        {
            // If old is not found in the list, or cfg is not a TChild, the list stays unchanged.
            var index = Configs.IndexOf(old as TChild);
            if (index >= 0 && cfg is TChild child)
                Configs[index] = child;
        }
    }   
}

/*
 * Shared base for the configurator's tree nodes. It provides bindable display state (name, image,
 * hint, visibility, expansion and status), lazily created commands that call the abstract or
 * virtual operations subclasses fill in, and connection tracking as an IObserver<bool>. Static
 * members are shared by every node: the name dictionaries keyed by ulong, the event service, and
 * the Ctrl-click multi-select state, which the IsSelected setter keeps in step with the list of
 * selected items. Most virtual hooks do nothing here, so a subclass overrides only what it
 * supports.
 */
using Prism.Commands;
using Prism.Mvvm;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.State;
using SolsaRio;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RubiconConfigurator.UI.Models
{
    internal abstract class RubiconVisualObjectBase : BindableBase, IObserver<bool>, IRubiconVisualObject
    {
        #region Constants

        internal const int IdOffset = 48;

        internal const int NdOffset = 32;

        internal const int UserOffset = 32;

        internal const string ImgPathPattern = "/ResourceLibrary;component/Images/";

        #endregion Constants

        #region Static Properties


        internal static Dictionary<ulong, string> AllUsersNames { get; } = new Dictionary<ulong, string>();


        /// <summary>
        /// Shared by all nodes; RS485VM writes its settings name in here under a ulong key.
        /// </summary>
        internal static Dictionary<ulong, string> AllDevicesNames { get; } = new Dictionary<ulong, string>();


        internal static EventService EventService { get; } = EventService.GetEventService();


        /// <summary>
        /// Holds the nodes picked in the current multi-select session; a click without Ctrl clears
        /// it.
        /// </summary>
        protected static List<RubiconVisualObjectBase> MultiSelectModeSelectedItems { get; } = new List<RubiconVisualObjectBase>();


        internal static MultiSelectModeHelper MultiSelect { get; } = new MultiSelectModeHelper();

        #endregion Static Properties

        #region Fields



        private StateContext _stateContext;

        private string _hint, _statusInfo;

        private Uri _imgUri;

        private string _name;

        private bool _isSelected, _isExpanded;

        private Visibility _visibility;

        private bool _connected;

        private DelegateCommand _cloneCommand;

        private DelegateCommand _getHelpCommand;

        private DelegateCommand<object> _raiseChangesCommand;

        private DelegateCommand _deleteCommand;

        private DelegateCommand _readConfigurationCommand;

        private DelegateCommand _removeConfigurationCommand;

        private DelegateCommand _writeConfigurationCommand;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Each command is created on first access and then cached, so bindings always see the same
        /// instance.
        /// </summary>
        public DelegateCommand WriteConfigurationCommand => _writeConfigurationCommand ??= new DelegateCommand(WriteConfiguration);
        
        public DelegateCommand ReadConfigurationCommand => _readConfigurationCommand ??= new DelegateCommand(ReadConfiguration);

        public abstract void ReadConfiguration();
        public DelegateCommand RemoveConfigurationCommand => _removeConfigurationCommand ??= new DelegateCommand(RemoveConfiguration);

        protected abstract void RemoveConfiguration();

        public DelegateCommand CloneCommand => _cloneCommand ??= new DelegateCommand(CreateClone);

        public DelegateCommand GetHelpCommand => _getHelpCommand ??= new DelegateCommand(GetHelp);

        public DelegateCommand<object> RaiseChangesCommand => _raiseChangesCommand ??= new DelegateCommand<object>(RaiseChanges);

        /// <summary>
        /// The can-execute check reads CanDelete, so subclasses that return false keep Delete
        /// disabled.
        /// </summary>
        public DelegateCommand DeleteCommand => _deleteCommand ??= new DelegateCommand(Delete, () => CanDelete);

        public abstract void Delete();

        /// <summary>
        /// Null by default, so nodes that can't create children expose no command.
        /// </summary>
        public virtual DelegateCommand? CreateChildCommand { get; } = null;

        public abstract bool CanDelete { get; }

        public abstract AdditionalParamsManager AdditionalParamsManager { get; }

        public Guid ID { get; protected set; }

        public abstract Guid PPKId { get; }
        /// <summary>
        /// True only when this object's exact runtime type equals the type that started
        /// multi-select; subclasses of that type don't qualify.
        /// </summary>
        public bool CanMultiSelect => GetType() == MultiSelect.SelectionObjectType;

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public virtual StateContext StateContext
        {
            get => _stateContext;
            set => SetProperty(ref _stateContext, value);
        }

        public string StatusInfo
        {
            get => _statusInfo;
            set => SetProperty(ref _statusInfo, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public virtual bool IsSelected
        {
            get => _isSelected;
            set
            {
                // While Ctrl is held, a node that doesn't implement IMultiSelect is locked during
                // multi-select and otherwise selects as normal.
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if ((this as IMultiSelect) == null)
                    {
                        if (MultiSelect.IsMultiSelectMode)
                            return;
                        SetProperty(ref _isSelected, value);
                        return;
                    }

                    // The first Ctrl-click on an IMultiSelect node opens multi-select mode and
                    // fixes the allowed type to this node's type.
                    if (!MultiSelect.IsMultiSelectMode)
                    {
                        MultiSelect.IsMultiSelectMode = true;
                        MultiSelect.SelectionObjectType = GetType();
                        MultiSelectModeSelectedItems.Add(this);
                    }

                    // Deselecting with Ctrl, or Ctrl-clicking a node of another type, leaves the
                    // selection as it is.
                    if (!value || !CanMultiSelect) return;
                    SetProperty(ref _isSelected, true);
                    MultiSelectModeSelectedItems.Add(this);
                }
                else
                {
                    if (MultiSelect.IsMultiSelectMode && MultiSelectModeSelectedItems != null)
                    {
                        // The mode flag is cleared before the ForEach. Each item's recursive
                        // IsSelected = false then skips this branch instead of clearing the list
                        // while it is being iterated.
                        MultiSelect.IsMultiSelectMode = false;
                        if (MultiSelectModeSelectedItems.Count > 0)
                        {
                            MultiSelectModeSelectedItems.ForEach(a => a.IsSelected = false);
                            MultiSelectModeSelectedItems.Clear();
                        }
                    }

                    // A click without Ctrl ends any multi-select and then sets this node's own
                    // selection.
                    SetProperty(ref _isSelected, value);
                }
            }
        }

        /// <summary>
        /// True when the runtime type implements IChildren, however many children it actually
        /// holds.
        /// </summary>
        public bool HasChildren => this is IChildren;

        public bool Connected
        {
            get => _connected;
            set => SetProperty(ref _connected, value);
        }

        public virtual ContextMenu ContextMenu { get; protected set; } = null;

        public virtual string Name
        {
            get
            {
                return _name;
            }

            set { SetProperty(ref _name, value); }
        }

        public string Hint
        {
            get => _hint;
            set => SetProperty(ref _hint, value);
        }

        public Uri ImgUri
        {
            get => _imgUri;
            set => SetProperty(ref _imgUri, value);
        }

        public string Img
        {
            // Write-only; it prepends the resource path, so "Rs485.png" becomes
            // "/ResourceLibrary;component/Images/Rs485.png".
            set => ImgUri = new Uri(ImgPathPattern + value, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Holds the subscription to the panel's observable, as set by RS485VM and ScriptsVM.
        /// </summary>
        public IDisposable UnSubscriber { get; set; }
        #endregion Properties

        protected RubiconVisualObjectBase()
        {
            // Every node starts visible, with its own StateContext bound to it.
            StateContext = new StateContext(this);
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Receives the connection state pushed by the panel subscription; errors and completion
        /// are ignored.
        /// </summary>
        public void OnNext(bool value)
        {
            Connected = value;
        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }

        public void ChangeImg(string uri)
        {
            // Takes a full relative path as it is, without the ImgPathPattern prefix that the Img
            // setter adds.
            ImgUri = new Uri(uri, UriKind.Relative);
        }

        public virtual void UpdateNameInDictionary()
        {
        }

        public virtual void WriteConfiguration()
        {
        }

        protected virtual void OnChangedState()
        {
        }

        public virtual void ApplyChanges()
        {
        }

        public virtual void Save(bool changeState = true)
        {
        }

        public virtual IFilepackable GetFile()
        {
            // Null by default; nodes that have a config file override this, as RS485VM does.
            return null;
        }

        protected virtual object GetValueFromCFG(string propName)
        {
            return null;
        }

        protected virtual void CreateClone()
        {
        }

        #region Help

        public virtual void GetHelp()
        {
        }
        #endregion Help

        protected virtual void OnUpdate()
        {
        }

        protected virtual void RaiseChanges(object prop = null)
        {
        }
    }
}

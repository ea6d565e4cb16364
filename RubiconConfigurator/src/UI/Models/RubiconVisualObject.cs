/*
 * Common base of every configurator tree node. It holds the bindable display state (name, image,
 * hint, visibility, expansion, selection), lazily built Prism commands wired to virtual or
 * abstract hooks, and a StateContext tracking save and write status. It also receives the
 * connection flag as an IObserver<bool>. The name dictionaries, the multi-select helper and the
 * selected-items list are static and shared by every instance. Subclasses supply PPK, GetID, Save
 * and WriteConfiguration.
 */
using Prism.Commands;
using Prism.Mvvm;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.State;
using SolsaRio;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ResourceLibrary.Properties;
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Interfaces;

namespace RubiconConfigurator.UI.Models
{
    internal abstract class RubiconVisualObject : BindableBase, IObserver<bool>, ICloneable
    {
        internal const int IdOffset = 48;
        internal const int NdOffset = 32;
        internal const int UserOffset = 32;
        /// <summary>
        /// Prefix of the pack URI that Img appends file names to; for example, Img = "a.png" yields
        /// "/ResourceLibrary;component/Images/a.png".
        /// </summary>
        internal const string ImgPathPattern = "/ResourceLibrary;component/Images/";

        private DelegateCommand _readFromDev;
        private DelegateCommand _cloneCommand;
        private DelegateCommand _getHelpCommand;
        private DelegateCommand _writeConfigurationCommand;
        private DelegateCommand _removeConfigurationCommand;
        private StateContext _stateContext;
        private string _hint;
        private string _statusInfo;
        private Uri _imgUri;
        private string _name;
        private bool _isSelected;
        private bool _isExpanded;
        private bool _connected;
        private Visibility _visibility;

        public abstract PPKVM PPK { get; }
        public abstract void WriteConfiguration();
        public abstract void Save();
        protected abstract FileIDS GetID();

        /// <summary>
        /// Static maps shared across all nodes, created in the static constructor.
        /// </summary>
        internal static Dictionary<ulong, string> AllUsersNames { get; }
        internal static Dictionary<ulong, string> AllDevicesNames { get; }

        internal static EventService EventService { get; } = EventService.GetEventService();

        /// <summary>
        /// Each command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand GetHelpCommand => _getHelpCommand ?? (_getHelpCommand = new DelegateCommand(GetHelp));
        public DelegateCommand RemoveConfigurationCommand =>
            _removeConfigurationCommand ?? (_removeConfigurationCommand = new DelegateCommand(removeConfiguration));

        public DelegateCommand ReadConfigurationCommand =>
            _readFromDev ?? (_readFromDev = new DelegateCommand(ReadConfiguration));

        public DelegateCommand WriteConfigurationCommand =>
            _writeConfigurationCommand ?? (_writeConfigurationCommand = new DelegateCommand(WriteConfiguration));

        public DelegateCommand CloneCommand =>
            _cloneCommand ?? (_cloneCommand = new DelegateCommand(CreateClone));


        /// <summary>
        /// Compares exact runtime types, so a subclass of the type that started multi-selection
        /// does not qualify.
        /// </summary>
        public bool CanMultiSelect { get { return GetType() == MultiSelect.SelectionObjectType; } }

        public Visibility Visibility
        {
            get { return _visibility; }
            set { SetProperty(ref _visibility, value); }
        }

        public StateContext StateContext
        {
            get { return _stateContext; }
            protected set { SetProperty(ref _stateContext, value); }
        }

        public string StatusInfo
        {
            get { return _statusInfo; }
            set { SetProperty(ref _statusInfo, value); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetProperty(ref _isExpanded, value); }
        }

        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Holding left Ctrl selects for multi-selection; any other selection change ends
                // multi-select mode.
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (this is IMultiSelect)
                    {
                        // The first Ctrl selection of an IMultiSelect node starts the mode and
                        // fixes the allowed type to this node's type.
                        if (!MultiSelect.IsMultiSelectMode)
                        {
                            MultiSelect.IsMultiSelectMode = true;
                            MultiSelect.SelectionObjectType = GetType();
                            MultiSelectModeSelectedItems.Add(this);
                        }

                        // While in the mode, deselection and nodes of another type are ignored, so
                        // items only accumulate until a plain click.
                        if (!value || !CanMultiSelect) return;
                        SetProperty(ref _isSelected, true);
                        MultiSelectModeSelectedItems.Add(this);
                    }
                    else
                    {
                        // Nodes that cannot multi-select ignore Ctrl clicks while the mode is
                        // active.
                        if (MultiSelect.IsMultiSelectMode) return;
                        SetProperty(ref _isSelected, value);
                    }
                }
                else
                {
                    if (MultiSelect.IsMultiSelectMode && MultiSelectModeSelectedItems != null)
                    {
                        // The mode is switched off before the items are deselected. Each
                        // a.IsSelected = false re-enters this setter, and with the mode still on,
                        // that call would clear the list while ForEach is enumerating it.
                        MultiSelect.IsMultiSelectMode = false;
                        if (MultiSelectModeSelectedItems.Count > 0)
                        {
                            MultiSelectModeSelectedItems.ForEach(a => a.IsSelected = false);
                            MultiSelectModeSelectedItems.Clear();
                        }
                    }

                    SetProperty(ref _isSelected, value);
                }
            }
        }
        /// <summary>
        /// Because TView is invariant, this is true only for nodes implementing the interface with
        /// TView exactly RubiconVisualObject.
        /// </summary>
        public bool HasChildren { get { return (this as IHasChildren<ConfigObjectBase, RubiconVisualObject>) != null; } }



        public bool Connected
        {
            get { return _connected; }
            protected set { SetProperty(ref _connected, value); }
        }
        public virtual ContextMenu ContextMenu { get; protected set; }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
                // Runs after every assignment; the base UpdateNameInDictionary does nothing.
                UpdateNameInDictionary();
            }
        }

        public string Hint
        {
            get { return _hint; }
            set { SetProperty(ref _hint, value); }
        }

        public Uri ImgUri
        {
            get { return _imgUri; }
            set { SetProperty(ref _imgUri, value); }
        }

        public string Img
        {
            // Write-only: it builds ImgUri from ImgPathPattern plus the given file name.
            set { ImgUri = new Uri(ImgPathPattern + value, UriKind.RelativeOrAbsolute); }
        }


        /// <summary>
        /// Set by MultipleFilesConfig.AddChild and disposed by its RemoveChild.
        /// </summary>
        public IDisposable UnSubscriber { get; set; }

        protected static List<RubiconVisualObject> MultiSelectModeSelectedItems { get; }
        internal static MultiSelectModeHelper MultiSelect { get; }

        public virtual AdditionalParamsManager AdditionalParamsManager
        {
            get { return PPK.AdditionalParamsManager; }
        }


        protected RubiconVisualObject()
        {
            // Each node gets its own StateContext bound to itself.
            StateContext = new StateContext(this);
            Visibility = Visibility.Visible;
        }


        static RubiconVisualObject()
        {
            AllUsersNames = new Dictionary<ulong, string>();
            AllDevicesNames = new Dictionary<ulong, string>();
            MultiSelectModeSelectedItems = new List<RubiconVisualObject>();
            MultiSelect = new MultiSelectModeHelper();
        }


        public void OnNext(bool value)
        {
            // Connection updates arrive here; errors and completion are ignored.
            Connected = value;
        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }

        public virtual object Clone()
        {
            return null;
        }

        public void ChangeImg(string uri)
        {
            ImgUri = new Uri(uri, UriKind.Relative);
        }

        public virtual void UpdateNameInDictionary()
        {
        }

        public virtual void ReadConfiguration()
        {
        }

        protected virtual async Task RemoveConfiguration()
        {
            var result = false;
            // result stays false unless the dialog callback has run by the time ShowConfirmDialog
            // returns, so anything but a Yes answer removes nothing.
            DialogWindowService.ShowConfirmDialog(string.Format(ResourceLibrary.Properties.Notifications.DeleteFromPPKPattern, Name),
                res => { result = res.Result == Prism.Services.Dialogs.ButtonResult.Yes; }, System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Warning);
            if (!result) return;
            await PPK.RemoveCfg(GetID());
            // After removal from the device, the node counts as saved locally but not written.
            StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
        }

        protected virtual void OnChangedState()
        {
        }

        public virtual void ApplyChanges()
        {
        }

        public virtual IFilepackable GetFile()
        {
            return null;
        }

        /// <summary>
        /// Returns the binding source property name for a TextBox's Text, a CheckBox's IsChecked or
        /// a ComboBox's SelectedValue. Any other element gives an empty string, and a supported but
        /// unbound element gives null.
        /// </summary>
        protected string GetPropertyName(FrameworkElement uiElement)
        {
            DependencyProperty property;
            switch (uiElement)
            {
                case TextBox _:
                    property = TextBox.TextProperty;
                    break;
                case CheckBox _:
                    property = ToggleButton.IsCheckedProperty;
                    break;
                case ComboBox _:
                    property = Selector.SelectedValueProperty;
                    break;
                default:
                    return string.Empty;
            }

            var expr = uiElement.GetBindingExpression(property);
            return expr?.ResolvedSourcePropertyName;
        }

        protected virtual object GetValueFromCFG(string propName)
        {
            return null;
        }

        protected virtual void CreateClone()
        {
        }

        protected virtual void GetHelp()
        {
        }

        /// <summary>
        /// DelegateCommand takes an Action, so this async void wrapper lets the command run the
        /// awaitable RemoveConfiguration.
        /// </summary>
        async private void removeConfiguration()
        {
            await RemoveConfiguration();
        }
    }
}

/*
 * Drives the object tree of PPK and KD2 Std nodes. The constructor builds the commands and
 * registers each one with an application-wide composite command, so toolbars and menus can invoke
 * them, then loads the configurations into the tree. SelectionChanged sets Selected and swaps
 * Content for the editor view of that node. Most other commands act on the PPK that owns the
 * selection, found through Selected.PPKId and TreeHelper. Unsaved state lives in
 * App.ChangedObjects: CanExitApp consults it, and saveAll and onAppExit flush it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FluentValidation.Results;
using Prism.Commands;
using Prism.Mvvm;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Properties;
using RubiconConfigurator.UI.Validators;
using Unity;
using System.Windows.Forms;
using ResourceLibrary.Properties;


namespace RubiconConfigurator.UI.ViewModels
{
    internal class ObjectsTreeViewModel : BindableBase
    {
        private ContentControl _content;
        private RubiconVisualObjectBase _selected;

        #region Commands

        private DelegateCommand _saveAllCommand;

        private DelegateCommand _loadConfiguration;

        private DelegateCommand _checkConfiguration;

        private ConfigValidator _validator;
        private readonly IUnityContainer _container;
        private DelegateCommand _connect;
        private DelegateCommand _disconnect;
        private DelegateCommand _copySettingsCommand;
        private DelegateCommand _readConfiguration;
        private DelegateCommand _writeConfiguration;
        private DelegateCommand<bool?> _onAppExit;

        public DelegateCommand CreatePPKCommand { get; set; }

        public ContentControls ContentControls { get; set; }

        public DelegateCommand RemoveSelected { get; set; }

        public DelegateCommand SaveAllCfgCommand => _saveAllCommand ?? (_saveAllCommand = new DelegateCommand(saveAll));

        public DelegateCommand<RubiconVisualObjectBase> SelectionChanged { get; set; }

        /// <summary>
        /// CanExecute is re-evaluated whenever Selected changes. The command is enabled only when
        /// the selection belongs to a PPK, meaning its PPKId is not Guid.Empty.
        /// </summary>
        public DelegateCommand CheckConfigurationCommand => _checkConfiguration ?? (_checkConfiguration = new DelegateCommand(checkConfiguration, canCheckConfiguration).ObservesProperty(() => Selected));

        /// <summary>
        /// Resolved from the container on first use and cached in _validator, so construction does
        /// not need a validator.
        /// </summary>
        private ConfigValidator Validator => _validator ?? (_validator = _container.Resolve<ConfigValidator>());

        public DelegateCommand LoadConfiguration => _loadConfiguration ?? (_loadConfiguration = new DelegateCommand(loadConfigurationsAsync));

        public DelegateCommand ConnectCommand => _connect ?? (_connect = new DelegateCommand(connect));

        public DelegateCommand DisconnectCommand => _disconnect ?? (_disconnect = new DelegateCommand(disconnect));

        public DelegateCommand CopySettingsCommand => _copySettingsCommand ?? (_copySettingsCommand = new DelegateCommand(copySettings));

        /// <summary>
        /// ObservesProperty re-evaluates CanExecute whenever Selected or its Connected flag changes,
        /// so read and write are enabled only for a connected selection.
        /// </summary>
        public DelegateCommand ReadConfiguration => _readConfiguration ?? (_readConfiguration = new DelegateCommand(readConfiguration, connected).ObservesProperty(() => Selected.Connected));

        public DelegateCommand WriteConfiguration => _writeConfiguration ?? (_writeConfiguration = new DelegateCommand(writeConfiguration, connected).ObservesProperty(() => Selected.Connected));

        public DelegateCommand<bool?> OnAppExit => _onAppExit ?? (_onAppExit = new DelegateCommand<bool?>(onAppExit));
        
        #endregion

        public ContentControl Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        public RubiconVisualObjectBase Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

       

        /// <summary>
        /// initCommands runs before registration so that CreatePPKCommand and RemoveSelected
        /// already exist when they are registered. The lazily built commands are created on first
        /// access inside the RegisterCommand calls.
        /// </summary>
        public ObjectsTreeViewModel(IUnityContainer container, ContentControls contentControls)
            : base()
        {
            ContentControls = contentControls;
            _container = container;
            initCommands();

            ApplicationCommands.AddObject.RegisterCommand(CreatePPKCommand);
            ApplicationCommands.RemoveSelected.RegisterCommand(RemoveSelected);
            ApplicationCommands.SaveAll.RegisterCommand(SaveAllCfgCommand);
            ApplicationCommands.LoadConfigurations.RegisterCommand(LoadConfiguration);
            ApplicationCommands.CheckConfiguration.RegisterCommand(CheckConfigurationCommand);
            ApplicationCommands.Connect.RegisterCommand(ConnectCommand);
            ApplicationCommands.Disconnect.RegisterCommand(DisconnectCommand);
            ApplicationCommands.CopySettings.RegisterCommand(CopySettingsCommand);
            ApplicationCommands.ReadConfiguration.RegisterCommand(ReadConfiguration);
            ApplicationCommands.WriteConfiguration.RegisterCommand(WriteConfiguration);

            ApplicationCommands.OnAppExit.RegisterCommand(OnAppExit);

            // The tree is filled as soon as the view model is constructed, with no separate load
            // step.
            loadConfigurationsAsync();
        }

        /// <summary>
        /// Returns true at once when nothing is unsaved. Otherwise it shows the unsaved objects and
        /// maps Yes to true, No to false and any other button to null. res is read after
        /// ShowUnsavedOjectsDialog returns, so only a callback that has already run by then affects
        /// the result; if it has not, null is returned.
        /// </summary>
        public bool? CanExitApp()
        {
            if (!App.ChangedObjects.HasUnsavedObjects)
            {
                return true;
            }

            var inf = App.ChangedObjects.GetUnsavedObjects();     

            bool? res = null;
            DialogWindowService.ShowUnsavedOjectsDialog(inf, (r) => {
                switch(r.Result)
                {
                    case Prism.Services.Dialogs.ButtonResult.Yes:
                        res = true;
                        break;
                    case Prism.Services.Dialogs.ButtonResult.No:
                        res = false;
                        break;
                    default:
                        res = null;
                        break;
                }
                
            }, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
            return res;
        }
        

        /// <summary>
        /// Used as the per-object callback of ConfigManager.LoadConfigurations and by createPPK. A
        /// PPKVM is subscribed to the status bar, which is resolved from the container, before it
        /// is added. A KD2StdVM is added without a subscription, and any other type is ignored.
        /// </summary>
        public void AddPPK(RubiconVisualObjectBase rubiconObject)
        {
            var statusBar = _container.Resolve<StatusBarViewModel>();

            if (rubiconObject is PPKVM ppk)
            {
                ppk.Subscribe(statusBar);
                TreeHelper.Add(ppk);
              
            }
            else if (rubiconObject is KD2StdVM kd2)
            {
                TreeHelper.Add(kd2);
            }
        }

        private void initCommands()
        {
            CreatePPKCommand = new DelegateCommand(createPPK);

            // Enabled only when the selection implements IDeletable and reports CanDelete. It is
            // re-checked whenever Selected changes.
            RemoveSelected = new DelegateCommand(removeSelected, canRemoveObj).ObservesProperty(() => Selected);

            SelectionChanged = new DelegateCommand<RubiconVisualObjectBase>(selectionChanged);
        }

        private void readConfiguration()
        {
            Selected.ReadConfiguration();
        }

        private bool canRemoveObj()
        {
            if (Selected == null)
            {
                return false;
            }

            return Selected is IDeletable deletable && deletable.CanDelete;
        }

        private void removeSelected()
        {
            // A selection that is not IDeletable is ignored even if the command is executed
            // directly.
            if (!(Selected is IDeletable deletable))
                return;

            deletable.Delete();

        }

        private void writeConfiguration()
        {
            Selected.WriteConfiguration();
        }

        private bool connected()
        {
            return Selected != null && Selected.Connected;
        }

        /// <summary>
        /// A null argument is ignored. In multi-select mode, an object that cannot be
        /// multi-selected is ignored, so Selected and Content keep their previous values. Otherwise
        /// the editor for the object becomes Content and gets the object as its DataContext. A node
        /// with no editor leaves Content null.
        /// </summary>
        private void selectionChanged(RubiconVisualObjectBase obj)
        {
            if (obj == null)
            {
                return;
            }

            if (RubiconVisualObjectBase.MultiSelect.IsMultiSelectMode)
            {
                if (!obj.CanMultiSelect)
                {
                    return;
                }
            }
                

            Selected = obj;
            Content = ContentControls.GetContent(obj);

            if (Content != null)
            {
                Content.DataContext = obj;
            }
        }

        /// <summary>
        /// A null result from the type dialog means the user cancelled. KD2 Std gets neither an id
        /// nor a configuration. Every other type gets the first free id from FindEmptyId over the
        /// existing serial numbers and is built as a PPKVM: KD2 uses the one-argument constructor,
        /// while PPK and ZDV pass their PPKType. The new object is added to the tree and a
        /// configuration is created for its CFG.
        /// </summary>
        private void createPPK()
        {
            var createPpkType = DialogWindowService.ShowSelectPPKTypeDialog();

            if (!createPpkType.HasValue)
                return;

            if (createPpkType == RubiconObjType.KD2Std)
            {
                TreeHelper.Add(new KD2StdVM());
            }
            else
            {
                uint id = Helper.FindEmptyId(TreeHelper.GetPPKSerialNumbers());

                PPKVM ppkObj;

                switch (createPpkType)
                {
                    case RubiconObjType.KD2:
                        ppkObj = new PPKVM(id);
                        break;

                    case RubiconObjType.PPK:
                        ppkObj = new PPKVM(id, SolsaRio.Enums.PPKType.PPK);
                        break;

                    case RubiconObjType.ZDV:
                        ppkObj = new PPKVM(id, SolsaRio.Enums.PPKType.ZDV);
                        break;

                    default:
                        // Any RubiconObjType value other than the four handled here throws.
                        throw new ArgumentException();

                }

                AddPPK(ppkObj);

                ConfigManager.CreateConfiguration(ppkObj.CFG); 
            }
        }

        /// <summary>
        /// Notifies the status bar that loading has started and clears the tree, so a reload
        /// replaces the tree contents instead of duplicating them. It then feeds each loaded
        /// configuration to AddPPK and posts the completion notice.
        /// </summary>
        private void loadConfigurationsAsync()
        {
            ApplicationCommands.Notify.Execute(new Msg(Notifications.LoadConfigs));

            TreeHelper.Clear();

            ConfigManager.LoadConfigurations(AddPPK);

            ApplicationCommands.Notify.Execute(new Msg(Notifications.LoadConfigsComplete));
        }

        /// <summary>
        /// Saves changes for the PPK that owns the current selection only, and does nothing when no
        /// node is selected.
        /// </summary>
        private void saveAll()
        {
            if (Selected == null)
                return;
          
            App.ChangedObjects.SaveChanges(Selected.PPKId);           
        }

        private void connect()
        {
            // A node with no panel (KD2 Std) is left alone, as no selection is.
            if (Selected == null || Selected.PPKId == Guid.Empty)
                return;

            var ppk = TreeHelper.GetPPK(Selected.PPKId);
            // Connection is requested only by setting ConnectCheck on the owning PPK; disconnect
            // clears the same flag.
            ppk.ConnectCheck = true;
        }

        private void disconnect()
        {
            if (Selected == null || Selected.PPKId == Guid.Empty)
                return;

            var ppk = TreeHelper.GetPPK(Selected.PPKId);
            ppk.ConnectCheck = false;
        }

        private bool canCheckConfiguration()
        {
            return Selected != null && Selected.PPKId != Guid.Empty;
        }

        private void checkConfiguration()
        {
            if (Selected == null || Selected.PPKId == Guid.Empty)
                return;

            // Validates the whole PPK that owns the selection, not just the selected node.
            var res = Validator.Validate(TreeHelper.GetPPK(Selected.PPKId));

            if (!res.IsValid)
            {
                // Only the first error message is shown. A valid result produces no message here.
                System.Windows.MessageBox.Show(res.Errors[0].ErrorMessage);
            }
        }
      
        /// <summary>
        /// Offers the PPKs from GetPPKs(Selected.PPKId) as targets for the current selection. On OK
        /// it reads the target from the "SelectedPPK" dialog parameter and copies from the
        /// selection's own PPK into it, passing the selection as the ICloneable part. Any result
        /// other than OK, or a selection that is not ICloneable, copies nothing. Selected is read
        /// inside the callback, so the selection at callback time is the one used.
        /// </summary>
        private void copySettings()
        {
            if (Selected == null)
                return;

            var ppks = TreeHelper.GetPPKs(Selected.PPKId);

            DialogWindowService.ShowCopySettingsDialog(ppks, Selected,

                (res) =>
                {
                    if (res.Result != Prism.Services.Dialogs.ButtonResult.OK)
                        return;

                    var targerPPK = res.Parameters.GetValue<PPKVM>("SelectedPPK");

                    if (!(Selected is ICloneable cloneable))
                        return;

                    Helpers.Extensions.RVOExtensions.CopyTo(TreeHelper.GetPPK(Selected.PPKId), targerPPK, cloneable);
                });

        }

        /// <summary>
        /// Every PPK is disconnected if connected, then its additional parameters and CFG are
        /// saved, whatever the choice. Afterwards only false skips App.ChangedObjects.SaveChanges.
        /// For example, No keeps the configs but discards the unsaved object changes, while true or
        /// null saves them.
        /// </summary>
        private void onAppExit(bool? save)
        {
            foreach (var ppk in TreeHelper.GetPPKs())
            {
                if (ppk.Connected)
                {
                    ppk.Disconnect();
                }

                ppk.AdditionalParamsManager.Serialize();
                
                ConfigManager.SaveOrUpdate(ppk.CFG);
            }

            if (save.HasValue && !save.Value)
                return;

            App.ChangedObjects.SaveChanges();                        
        }
    }
}

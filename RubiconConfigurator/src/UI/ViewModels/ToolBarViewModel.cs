/*
 * Backs the toolbar. Most commands forward to application-wide composite commands such as SaveAll,
 * LoadConfigurations, CheckConfiguration, Connect and Disconnect, or open a dialog. HasChanges is
 * computed from App.ChangedObjects and re-raised when that object signals changes or
 * OnRaiseChangesCommand runs. SearchMode and HasErrors follow a check started here until the
 * validator's OnCFGChecked event reports its result.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Prism.Commands;
using Prism.Mvvm;
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Properties;
using RubiconConfigurator.UI.Validators;

namespace RubiconConfigurator.UI.ViewModels
{
    internal class ToolBarViewModel : BindableBase
    {
        private bool? _hasErrors;
        private bool _searchMode;
        private DelegateCommand _openFolder;
        private DelegateCommand _checkCFGCommand;
        private readonly ConfigValidator _validator;
        private DelegateCommand _openUserGuideCommand;
        private bool _connect;
        private DelegateCommand _openAboutBoxCommand;
        private DelegateCommand _onRaiseChanges;

        public bool HasChanges => App.ChangedObjects.HasUnsavedObjects;

        /// <summary>
        /// Only transitions are forwarded. Going from false to true executes Connect once, and from
        /// true to false executes Disconnect once; setting the current value again executes
        /// nothing. The new value is stored even if the command did nothing, for example when no
        /// PPK is selected.
        /// </summary>
        public bool Connected
        {
            get => _connect;
            set
            {
                if (value)
                {
                    if (!_connect)
                    {
                        ApplicationCommands.Connect.Execute(null);
                    }
                }
                else
                {
                    if (_connect)
                    {
                        ApplicationCommands.Disconnect.Execute(null);
                    }
                }

                SetProperty(ref _connect, value);
            }
        }

        public DelegateCommand OnRaiseChangesCommand => _onRaiseChanges ?? (_onRaiseChanges = new DelegateCommand(onRaiseChanges));

        public DelegateCommand OpenAboutBoxCommand => _openAboutBoxCommand ?? (_openAboutBoxCommand = new DelegateCommand(openAboutBox));

        public DelegateCommand OpenUserGuideCommand => _openUserGuideCommand ?? (_openUserGuideCommand = new DelegateCommand(openUserGuide));

        public DelegateCommand SaveAllCommand { get; set; }

        public DelegateCommand OpenFolderCommand => _openFolder ?? (_openFolder = new DelegateCommand(openFolder));

        public DelegateCommand CheckCFGCommand => _checkCFGCommand ?? (_checkCFGCommand = new DelegateCommand(checkConfiguration));

        /// <summary>
        /// Stays null until the first check completes, then holds whether the last check found
        /// errors.
        /// </summary>
        public bool? HasErrors
        {
            get => _hasErrors;
            set => SetProperty(ref _hasErrors, value);
        }

        public bool SearchMode
        {
            get => _searchMode;
            set => SetProperty(ref _searchMode, value);
        }

        public ToolBarViewModel(ConfigValidator validator)
        {
            _validator = validator;
            _validator.OnCFGChecked += _validator_OnCFGChecked;

            SaveAllCommand = new DelegateCommand(saveAll);

            App.ChangedObjects.HasChanges += ChangedObjects_HasChanges;
        }

        private void ChangedObjects_HasChanges()
        {
            RaisePropertyChanged("HasChanges");
        }

        private void _validator_OnCFGChecked(FluentValidation.Results.ValidationResult res)
        {
            SearchMode = false;
            // Ends the search mode that checkConfiguration started and records the result for the
            // toolbar.
            HasErrors = !res.IsValid;
        }

        /// <summary>
        /// The dialog starts at the saved path. On OK the chosen folder is saved to settings and
        /// the configurations are reloaded; cancelling changes nothing.
        /// </summary>
        private static void openFolder()
        {    
            var path = new FolderBrowserDialog() { SelectedPath = Settings.Default.Path };

            if (path.ShowDialog() == DialogResult.OK)
            {
                Settings.Default.Path = path.SelectedPath;
                Settings.Default.Save();

                ApplicationCommands.LoadConfigurations.Execute(null);
            }
        }

        private static void saveAll()
        {
            ApplicationCommands.SaveAll.Execute(null);
        }

        private static void openAboutBox()
        {
            DialogWindowService.ShowAboutBox();
        }

        /// <summary>
        /// Looks for the DocumentationCatalog folder in the parent of the executable's directory;
        /// for an executable in ...\App\bin, it looks under ...\App. It opens the first PDF found
        /// there with the system's default handler. A missing folder or a folder without PDFs shows
        /// a warning, and any exception is swallowed, so other failures are silent.
        /// </summary>
        private static void openUserGuide()
        {
            try
            {
                var filepath = Process.GetCurrentProcess().MainModule?.FileName;

                if (filepath == null)
                    return;

                var dir = Directory.GetParent(Path.GetDirectoryName(filepath));

                string catalogpath = Path.Combine(dir.FullName, Notifications.DocumentationCatalog);

                if (!Directory.Exists(catalogpath))
                {
                    DialogWindowService.ShowConfirmDialog(Notifications.DocumentationNotFound, null, 
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    return;
                }

                var pdfPaths = Directory.GetFiles(catalogpath, "*.pdf");

                if (pdfPaths.Length == 0)
                {
                    DialogWindowService.ShowConfirmDialog(Notifications.DocumentationNotFound, null, 
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    return;
                }

                Process.Start(pdfPaths[0]);
            }
            catch { }
        }

        /// <summary>
        /// CanExecute is checked first so SearchMode turns on only when a check will actually run.
        /// It stays on until OnCFGChecked clears it.
        /// </summary>
        private void checkConfiguration()
        {
            if (!ApplicationCommands.CheckConfiguration.CanExecute(null))
                return;

            SearchMode = true;
            ApplicationCommands.CheckConfiguration.Execute(null);
        }

        /// <summary>
        /// Lets the view force a refresh of HasChanges without a change signal from
        /// App.ChangedObjects.
        /// </summary>
        private void onRaiseChanges()
        {
            RaisePropertyChanged("HasChanges");
        }
    }
}

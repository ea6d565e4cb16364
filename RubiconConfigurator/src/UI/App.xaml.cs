/*
 * Boots the WPF application through Prism with the Unity container. The static constructor creates
 * the shared changed-objects container and captures a dispatcher that other code reaches through
 * App. Prism calls the overrides during startup: ConfigureViewModelLocator ties views to their
 * view models, RegisterTypes adds the shared singletons and every dialog that can be opened by
 * name, and CreateShell comes last. CreateShell logs the start, sets the UI language from the OS
 * culture, and returns the main window built by the container.
 */
using NLog;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Unity;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Validators;
using RubiconConfigurator.UI.ViewModels;
using RubiconConfigurator.UI.Views;
using RubiconConfigurator.ViewModels;
using RubiconConfigurator.Views.Dialogs;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace RubiconConfigurator.UI
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        #region Fields

        /// <summary>
        /// The logger is named after this class, so entries from here carry the App type name.
        /// </summary>
        private Logger _logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructors
        public App()
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Get-only and static, so its only assignment is in the static constructor below.
        /// </summary>
        public static Dispatcher AppDispatcher { get; }
        #endregion
        
        /// <summary>
        /// One container for the whole process, shared through App by internal code.
        /// </summary>
        internal static ChangedObjectsContainer ChangedObjects { get; }

        /// <summary>
        /// Runs once, before App's statics are first used or an App is created.
        /// Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread and creates
        /// one if there is none, so AppDispatcher belongs to whichever thread first touches App,
        /// normally the startup UI thread.
        /// </summary>
        static App()
        {
            ChangedObjects = new ChangedObjectsContainer();
            AppDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Each explicit pair overrides Prism's naming convention for that view. This matters where
        /// the view model lives in another namespace or assembly, as SMSCommandDialog's does.
        /// </summary>
        protected override void ConfigureViewModelLocator()
        {
            // Kept first so the default convention resolver still serves every view not listed
            // below.
            base.ConfigureViewModelLocator();
            ViewModelLocationProvider.Register<CreateInstruction, CreateInstructionViewModel>();
            ViewModelLocationProvider.Register<SMSCommandDialog, SolsaRioControls.ViewModels.SMSCommandDialogViewModel>();
            ViewModelLocationProvider.Register<AddTCODialog, AddTCODialogViewModel>();
            ViewModelLocationProvider.Register<SelectAreaID, SelectAreaIDViewModel>();
            ViewModelLocationProvider.Register<SelectPPKType, SelectPPKTypeViewModel>();
            ViewModelLocationProvider.Register<CardReaderDialog, CardReaderDialogViewModel>();
            ViewModelLocationProvider.Register<RubiconConfigurator.Views.NetDevicesCtrls.RkBinding, RkBindingViewModel>();
            ViewModelLocationProvider.Register<ConfirmationDialog, ConfirmationDialogViewModel>();
            ViewModelLocationProvider.Register<UnsavedObjectsDialog, RubiconConfigurator.UI.ViewModels.UnsavedObjectsDialogViewModel>();
            ViewModelLocationProvider.Register<CopySettingsDialog, RubiconConfigurator.UI.ViewModels.CopySettingsDialogViewModel>();
            ViewModelLocationProvider.Register<FindAUSerialsWindow, RubiconConfigurator.UI.ViewModels.FindAUSerialsWindowViewModel>();
            ViewModelLocationProvider.Register<AddTCOWindow, RubiconConfigurator.UI.ViewModels.AddTCOWindowViewModel>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // One instance each: the toolbar listens to the validator the tree uses, and the tree
            // subscribes every panel to the one status bar.
            containerRegistry.RegisterSingleton<ObjectsTreeViewModel>();
            containerRegistry.RegisterSingleton<StatusBarViewModel>();
            containerRegistry.RegisterSingleton<ConfigValidator>();
            // Registered as a singleton as well, so every resolve returns the same ContentControls
            // instance.
            containerRegistry.RegisterSingleton<ContentControls>();

            // DialogWindowService opens each dialog by its view's class name.
            containerRegistry.RegisterDialog<ConfirmationDialog, ConfirmationDialogViewModel>();
            containerRegistry.RegisterDialog<UnsavedObjectsDialog, UnsavedObjectsDialogViewModel>();
            containerRegistry.RegisterDialog<AboutBox, AboutBoxViewModel>();
            containerRegistry.RegisterDialog<SelectAreaID, SelectAreaIDViewModel>();
            containerRegistry.RegisterDialog<SelectPPKType, SelectPPKTypeViewModel>();
            containerRegistry.RegisterDialog<CopySettingsDialog, CopySettingsDialogViewModel>();
            containerRegistry.RegisterDialog<AddTCOWindow, AddTCOWindowViewModel>();
            containerRegistry.RegisterDialog<AddTCODialog, AddTCODialogViewModel>();
            containerRegistry.RegisterDialog<SMSCommandDialog, SolsaRioControls.ViewModels.SMSCommandDialogViewModel>();
            containerRegistry.RegisterDialog<FindAUSerialsWindow, FindAUSerialsWindowViewModel>();
            // AUSettingsDialog, AboutBox and ChangeVersionDialog are paired with their view models
            // only here, not in ConfigureViewModelLocator.
            containerRegistry.RegisterDialog<AUSettingsDialog, AUSettingsDialogViewModel>();
            containerRegistry.RegisterDialog<CreateInstruction, CreateInstructionViewModel>();
            containerRegistry.RegisterDialog<CardReaderDialog, CardReaderDialogViewModel>();
            containerRegistry.RegisterDialog<RubiconConfigurator.Views.NetDevicesCtrls.RkBinding, RkBindingViewModel>();
            containerRegistry.RegisterDialog<ChangeVersionDialog, ChangeVersionDialogViewModel>();
        }

        protected override Window CreateShell()
        {
            _logger.Info("AppStarted");
            // Without this, WPF formats numbers and dates in bindings with en-US rather than the
            // user's culture. OverrideMetadata throws if metadata for the type is already
            // overridden, so this must run only once. It also has to come before any element is
            // created, which is why it precedes resolving MainWindow.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
            // Resolving through the container injects MainWindow's dependencies, including the
            // singletons registered above. Prism then shows the returned window.
            return Container.Resolve<MainWindow>();
        }
    }
}

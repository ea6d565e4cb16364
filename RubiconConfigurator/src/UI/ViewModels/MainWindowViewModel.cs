using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Properties;
using RubiconConfigurator.UI.Views;


namespace RubiconConfigurator.UI.ViewModels
{
    internal class MainWindowViewModel : BindableBase
    {
        private DelegateCommand _onWindowClosed;
        private readonly ObjectsTreeViewModel _objectsTreeViewModel;

        public DelegateCommand OnWindowClosed => _onWindowClosed ?? (_onWindowClosed = new DelegateCommand(onClosed));
    

        public MainWindowViewModel(IRegionManager regionManager, ObjectsTreeViewModel objectsTreeViewModel)
        {
            _objectsTreeViewModel = objectsTreeViewModel;
            regionManager.RegisterViewWithRegion("LogEventsViewer", typeof(LogEventsViewer));
        }

        private void onClosed()
        {
            Settings.Default.Save();
        }

        /// <summary>
        /// Returns true (MainWindow then cancels its closing) when CanExitApp gives null, which it does
        /// for Cancel; for Yes or No it runs OnAppExit with that choice and returns false.
        /// </summary>
        public bool GetCanClose()
        {
            var res = _objectsTreeViewModel.CanExitApp();

            if (!res.HasValue)
                return true;

            ApplicationCommands.OnAppExit.Execute(res);

            return false;
        }

    }
}

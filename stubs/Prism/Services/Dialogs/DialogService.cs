// Stand-in for Prism (not served by the package registry here): shows a registered dialog view
// with its view model in a window of its own.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Prism.Mvvm;
using Unity;

namespace Prism.Services.Dialogs
{
    public class DialogService : IDialogService
    {
        #region Fields
        private readonly IUnityContainer _container;
        #endregion

        #region Constructors
        public DialogService(IUnityContainer container)
        {
            _container = container;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Resolves the view registered under <paramref name="name"/>, gives it its view model, calls
        /// OnDialogOpened and shows it modally. RequestClose closes the window if CanCloseDialog allows; closing
        /// by the window's X asks CanCloseDialog too and hands ButtonResult.None to the callback.
        /// </summary>
        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            if (!_container.IsRegistered(typeof(object), name))
                throw new InvalidOperationException($"No dialog is registered under the name '{name}'.");
            var view = _container.Resolve<object>(name) as FrameworkElement
                ?? throw new InvalidOperationException($"The dialog '{name}' is not a FrameworkElement.");
            if (view.DataContext == null && ViewModelLocator.GetAutoWireViewModel(view) == null)
                ViewModelLocator.Wire(view);
            var viewModel = view.DataContext as IDialogAware
                ?? throw new InvalidOperationException($"The view model of the dialog '{name}' does not implement IDialogAware.");

            IDialogResult result = null;
            bool closeRequested = false;
            Window window = null;
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            Action<IDialogResult> requestClose = r => dispatcher.Invoke(() =>
            {
                if (!viewModel.CanCloseDialog())
                    return;
                result = r;
                closeRequested = true;
                window?.Close();
            });
            void finish()
            {
                viewModel.RequestClose -= requestClose;
                viewModel.OnDialogClosed();
                callback?.Invoke(result ?? new DialogResult());
            }

            // Subscribed first, so a view model that closes itself while opening is heard.
            viewModel.RequestClose += requestClose;
            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            if (closeRequested)
            {
                finish();
                return;
            }

            window = new Window
            {
                Content = view,
                DataContext = viewModel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            // Bound, so a title the view model changes later is shown too.
            window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)) { Source = viewModel, Mode = BindingMode.OneWay });
            Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w.IsVisible)
                ?? Application.Current?.MainWindow;
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            window.Closing += (s, e) =>
            {
                // A close asked for by RequestClose has already passed CanCloseDialog.
                if (!closeRequested && !viewModel.CanCloseDialog())
                    e.Cancel = true;
            };
            window.Closed += (s, e) =>
            {
                window.Content = null;
                finish();
            };

            window.ShowDialog();
        }
        #endregion
    }
}

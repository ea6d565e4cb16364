using System.Windows;
using System.Windows.Controls;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.ViewModels;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AddTCOWindow.xaml
    /// </summary>
    public partial class AddTCOWindow : UserControl
    {
        public AddTCOWindow()
        {
            InitializeComponent();
        }

        private void TreeDevices_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A tree's selection cannot be bound, so it is handed to the view model's command here.
            (DataContext as AddTCOWindowViewModel)?.OnSelectedChanged.Execute(e.NewValue as RubiconVisualObjectBase);
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the CommonSettingsVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class CommonSettingsCtrl : UserControl
    {
        public CommonSettingsCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a PIN the user types goes to the node; clearing the box for another node does not.
        /// </summary>
        private void PbPin_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!pbPin.IsKeyboardFocused || !(DataContext is CommonSettingsVM vm)) return;
            vm.PasswordChanged.Execute(pbPin.Password);
            vm.RaiseChangesCommand.Execute(pbPin);
        }

        private void CommonSettingsCtrl_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) => pbPin.Clear();
    }
}

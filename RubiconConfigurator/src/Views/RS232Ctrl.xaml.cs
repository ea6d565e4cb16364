using System.Windows;
using System.Windows.Controls;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the RS232VM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class RS232Ctrl : UserControl
    {
        public RS232Ctrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a password the user types goes to the node; clearing the box for another node does not.
        /// </summary>
        private void PbPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!pbPassword.IsKeyboardFocused || !(DataContext is RS232VM vm)) return;
            vm.SetPassword.Execute(pbPassword);
            vm.RaiseChangesCommand.Execute(pbPassword);
        }

        private void RS232Ctrl_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) => pbPassword.Clear();
    }
}

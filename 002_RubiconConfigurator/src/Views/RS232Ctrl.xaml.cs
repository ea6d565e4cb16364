using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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
            // An edit written back to the node marks it changed; the edited element goes along.
            AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>(onSourceUpdated));
        }

        private void onSourceUpdated(object sender, DataTransferEventArgs e) =>
            (DataContext as RubiconVisualObjectBase)?.RaiseChangesCommand.Execute(e.TargetObject);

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

using System;
using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the UserVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class UserCtrl : UserControl
    {
        public UserCtrl()
        {
            InitializeComponent();
            // An edit written back to the node marks it changed; the edited element goes along.
            AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>(onSourceUpdated));
        }

        private void onSourceUpdated(object sender, DataTransferEventArgs e) =>
            (DataContext as RubiconVisualObjectBase)?.RaiseChangesCommand.Execute(e.TargetObject);
    }
}

using System;
using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Children;
using SolsaRio.Configurations.Areas;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the AccessLevelVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class AccessLevelCtrl : UserControl
    {
        public AccessLevelCtrl()
        {
            InitializeComponent();
            // An edit written back to the node marks it changed; the edited element goes along.
            AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>(onSourceUpdated));
        }

        private void onSourceUpdated(object sender, DataTransferEventArgs e) =>
            (DataContext as RubiconVisualObjectBase)?.RaiseChangesCommand.Execute(e.TargetObject);

        /// <summary>
        /// The area chosen for the edited rule gives the rule its shown name.
        /// </summary>
        private void ComboArea_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            (DataContext as AccessLevelVM)?.AreaChanged.Execute(((ComboBox)sender).SelectedItem as Area);
    }
}

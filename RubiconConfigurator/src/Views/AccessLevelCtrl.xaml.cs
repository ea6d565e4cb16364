using System.Windows.Controls;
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
        }

        /// <summary>
        /// The area chosen for the edited rule gives the rule its shown name.
        /// </summary>
        private void ComboArea_OnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            (DataContext as AccessLevelVM)?.AreaChanged.Execute(((ComboBox)sender).SelectedItem as Area);
    }
}

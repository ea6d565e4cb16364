using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор блока СКИУ-01/02/06 (SKIU01VM, SKIU02VM, SKIU06VM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class SKIUCtrl : UserControl
    {
        public SKIUCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An edited value marks the node changed, so that saving applies and stores it.
        /// </summary>
        private void onSourceUpdated(object sender, DataTransferEventArgs e)
        {
            (DataContext as RubiconVisualObjectBase)?.RaiseChangesCommand.Execute(null);
        }
    }
}

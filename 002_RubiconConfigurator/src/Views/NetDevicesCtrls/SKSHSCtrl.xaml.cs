using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор блока СКШС-01/02/04/16 (SKSHS01VM, SKSHS02VM, SKSHS04VM, SKSHS16VM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class SKSHSCtrl : UserControl
    {
        public SKSHSCtrl()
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

using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор модуля ППО (PPOVM); the device has no settings of its own; DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class PPOCtrl : UserControl
    {
        public PPOCtrl()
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

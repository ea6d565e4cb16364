using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор контроллера КД2 (NetKD2VM; KD2StdVM shows its name only); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class KD2Ctrl : UserControl
    {
        public KD2Ctrl()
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

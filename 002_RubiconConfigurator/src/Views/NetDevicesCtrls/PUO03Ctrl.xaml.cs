using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор пульта ПУ-03 / ПУ-03Р (PUO03VM, PU03rVM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class PUO03Ctrl : UserControl
    {
        public PUO03Ctrl()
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

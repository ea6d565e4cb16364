using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор модуля ППД-01 (PPD01VM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class PPD01Ctrl : UserControl
    {
        public PPD01Ctrl()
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

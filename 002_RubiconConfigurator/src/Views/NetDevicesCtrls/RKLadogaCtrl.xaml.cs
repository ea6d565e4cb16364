using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор контроллера радиоканала КР-Ладога (RkLadogaVM): radio devices, adding, removing, binding and erasing (RkBinding dialog); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class RKLadogaCtrl : UserControl
    {
        public RKLadogaCtrl()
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

using System.Windows.Controls;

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
    }
}

using System.Windows.Controls;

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
    }
}

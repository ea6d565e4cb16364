using System.Windows.Controls;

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
    }
}

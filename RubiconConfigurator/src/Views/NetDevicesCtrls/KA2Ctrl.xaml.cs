using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор концентратора КА2 (KA2VM); the address devices of each wire are edited on the wire nodes; DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class KA2Ctrl : UserControl
    {
        public KA2Ctrl()
        {
            InitializeComponent();
        }
    }
}

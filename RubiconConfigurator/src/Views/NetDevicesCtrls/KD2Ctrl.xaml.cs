using System.Windows.Controls;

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
    }
}

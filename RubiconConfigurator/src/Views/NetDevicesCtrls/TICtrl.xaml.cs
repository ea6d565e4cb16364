using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор терминала ТИ (TIVM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class TICtrl : UserControl
    {
        public TICtrl()
        {
            InitializeComponent();
        }
    }
}

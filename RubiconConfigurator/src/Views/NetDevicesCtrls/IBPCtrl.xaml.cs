using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор источника питания ИБП (IBPVM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class IBPCtrl : UserControl
    {
        public IBPCtrl()
        {
            InitializeComponent();
        }
    }
}

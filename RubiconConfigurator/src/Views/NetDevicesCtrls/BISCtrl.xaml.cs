using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор блока индикации БИС-01 / БИС-Р (BIS01VM, BISRVM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class BISCtrl : UserControl
    {
        public BISCtrl()
        {
            InitializeComponent();
        }
    }
}

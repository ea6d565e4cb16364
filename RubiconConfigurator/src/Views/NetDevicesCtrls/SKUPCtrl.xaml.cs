using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор блока СКУП (RvoSKUP); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class SKUPCtrl : UserControl
    {
        public SKUPCtrl()
        {
            InitializeComponent();
        }
    }
}

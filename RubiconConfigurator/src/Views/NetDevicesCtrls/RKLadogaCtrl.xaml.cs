using System.Windows.Controls;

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
    }
}

using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор пульта ПУ-03 / ПУ-03Р (PUO03VM, PU03rVM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class PUO03Ctrl : UserControl
    {
        public PUO03Ctrl()
        {
            InitializeComponent();
        }
    }
}

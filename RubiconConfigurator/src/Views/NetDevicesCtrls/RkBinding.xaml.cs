using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Interaction logic for RkBinding.xaml
    /// </summary>
    public partial class RkBinding : UserControl
    {
        public RkBinding()
        {
            InitializeComponent();
        }
    }
}

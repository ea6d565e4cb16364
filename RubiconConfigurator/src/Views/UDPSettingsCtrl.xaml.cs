using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the UDPVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class UDPSettingsCtrl : UserControl
    {
        public UDPSettingsCtrl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the EthernetVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class EthertnetSettingsCtrl : UserControl
    {
        public EthertnetSettingsCtrl()
        {
            InitializeComponent();
        }
    }
}

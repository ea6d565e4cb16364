using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the AddressWiresVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class AISettingsCtrl : UserControl
    {
        public AISettingsCtrl()
        {
            InitializeComponent();
        }
    }
}

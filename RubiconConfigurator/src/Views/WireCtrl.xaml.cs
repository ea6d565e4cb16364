using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the WireVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class WireCtrl : UserControl
    {
        public WireCtrl()
        {
            InitializeComponent();
        }
    }
}

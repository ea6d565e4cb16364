using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the AreaVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class AreaCtrl : UserControl
    {
        public AreaCtrl()
        {
            InitializeComponent();
        }
    }
}

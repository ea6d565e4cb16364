using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the PeripheryVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class PeripheryCtrl : UserControl
    {
        public PeripheryCtrl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the RS485VM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class RS485Ctrl : UserControl
    {
        public RS485Ctrl()
        {
            InitializeComponent();
        }
    }
}

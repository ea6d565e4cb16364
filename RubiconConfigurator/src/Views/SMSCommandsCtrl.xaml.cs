using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the SMSCommandsVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class SMSCommandsCtrl : UserControl
    {
        public SMSCommandsCtrl()
        {
            InitializeComponent();
        }
    }
}

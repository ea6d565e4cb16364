using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the UserVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class UserCtrl : UserControl
    {
        public UserCtrl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the UsersVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class UsersCtrl : UserControl
    {
        public UsersCtrl()
        {
            InitializeComponent();
        }
    }
}

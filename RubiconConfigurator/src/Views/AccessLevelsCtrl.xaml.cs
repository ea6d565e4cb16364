using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the AccessLevelsVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class AccessLevelsCtrl : UserControl
    {
        public AccessLevelsCtrl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the ScriptsVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class ScriptsCtrl : UserControl
    {
        public ScriptsCtrl()
        {
            InitializeComponent();
        }
    }
}

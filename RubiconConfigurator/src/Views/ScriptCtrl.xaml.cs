using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the ScriptVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class ScriptCtrl : UserControl
    {
        public ScriptCtrl()
        {
            InitializeComponent();
        }
    }
}

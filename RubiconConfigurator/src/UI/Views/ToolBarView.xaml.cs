using System.Windows.Controls;

namespace RubiconConfigurator.UI.Views
{
    /// <summary>
    /// Панель инструментов главного окна; DataContext — ToolBarViewModel.
    /// </summary>
    public partial class ToolBarView : UserControl
    {
        public ToolBarView()
        {
            InitializeComponent();
        }
    }
}

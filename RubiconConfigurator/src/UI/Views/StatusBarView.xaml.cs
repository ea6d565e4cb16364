using System.Windows.Controls;

namespace RubiconConfigurator.UI.Views
{
    /// <summary>
    /// Строка состояния главного окна; DataContext — StatusBarViewModel (один на приложение).
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        public StatusBarView()
        {
            InitializeComponent();
        }
    }
}

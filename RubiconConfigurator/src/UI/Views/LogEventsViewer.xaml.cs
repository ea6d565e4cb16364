using System.Windows.Controls;

namespace RubiconConfigurator.UI.Views
{
    /// <summary>
    /// Журнал событий приборов (регион "LogEventsViewer"); DataContext — LogEventsViewerViewModel.
    /// </summary>
    public partial class LogEventsViewer : UserControl
    {
        public LogEventsViewer()
        {
            InitializeComponent();
        }
    }
}

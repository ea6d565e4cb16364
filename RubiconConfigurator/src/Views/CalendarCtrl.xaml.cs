using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the CalendarVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class CalendarCtrl : UserControl
    {
        public CalendarCtrl()
        {
            InitializeComponent();
        }
    }
}

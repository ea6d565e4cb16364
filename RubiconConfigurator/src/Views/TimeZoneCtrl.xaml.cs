using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the TimeZoneVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class TimeZoneCtrl : UserControl
    {
        public TimeZoneCtrl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the PPKVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class PPKSettingsCtrl : UserControl
    {
        public PPKSettingsCtrl()
        {
            InitializeComponent();
        }
    }
}

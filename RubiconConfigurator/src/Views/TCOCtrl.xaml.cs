using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the TCOVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class TCOCtrl : UserControl
    {
        public TCOCtrl()
        {
            InitializeComponent();
        }
    }
}

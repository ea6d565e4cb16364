using System.Windows.Controls;

namespace RubiconConfigurator.Views
{
    /// <summary>
    /// Editor of the AreasVM node (DataContext is set by the caller of ContentControls.GetContent).
    /// </summary>
    public partial class AreasCtrl : UserControl
    {
        public AreasCtrl()
        {
            InitializeComponent();
        }
    }
}

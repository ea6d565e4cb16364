using System.Windows.Controls;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CopySettingsDialog.xaml
    /// </summary>
    public partial class CopySettingsDialog : UserControl
    {
        public CopySettingsDialog()
        {
            InitializeComponent();
        }
    }
}

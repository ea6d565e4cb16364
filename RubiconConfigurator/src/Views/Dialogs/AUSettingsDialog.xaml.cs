/*
 * Code-behind for the device settings dialog view: it loads its XAML content and moves keyboard
 * focus onto itself once loaded.
 */
using System.Windows;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AUSettingsDialog.xaml
    /// </summary>
    public partial class AUSettingsDialog
    {
        public AUSettingsDialog()
        {
            InitializeComponent();
        }

        private void AUSettingsDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }
    }
}

/*
 * Code-behind for the SMSCommandDialog view: it loads its XAML content and moves keyboard focus
 * onto itself once loaded.
 */
using System.Windows;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SMSCommandDialog.xaml
    /// </summary>
    public partial class SMSCommandDialog
    {
        public SMSCommandDialog()
        {
            InitializeComponent();
        }

        private void SMSCommandDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }
    }
}

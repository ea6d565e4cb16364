/*
 * Code-behind for the AddTCODialog view: the constructor loads the XAML content, and the Loaded
 * handler moves keyboard focus onto the view.
 */
using System.Data.Common;
using System.Windows.Controls;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AddTCODialog.xaml
    /// </summary>
    public partial class AddTCODialog 
    {
        public AddTCODialog()
        {
            InitializeComponent();
        }

        private void AddTCODialog_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Focus();
        }
    }
}

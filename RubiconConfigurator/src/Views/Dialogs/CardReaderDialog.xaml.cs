/*
 * Code-behind for the CardReaderDialog view: it loads its XAML content and takes keyboard focus
 * once it has loaded.
 */
using System.Windows;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CardReaderDialog.xaml
    /// </summary>
    public partial class CardReaderDialog
    {
        public CardReaderDialog()
        {
            InitializeComponent();
        }

        private void CardReaderDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }
    }
}

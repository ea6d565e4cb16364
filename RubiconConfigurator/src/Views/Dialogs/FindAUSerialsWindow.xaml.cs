/*
 * Code-behind only loads this control's XAML layout; what it shows and does comes from markup and
 * bindings.
 */
using System.Windows.Controls;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for FindAUSerialsWindow.xaml
    /// </summary>
    public partial class FindAUSerialsWindow : UserControl
    {
        public FindAUSerialsWindow()
        {
            InitializeComponent();
        }
    }
}

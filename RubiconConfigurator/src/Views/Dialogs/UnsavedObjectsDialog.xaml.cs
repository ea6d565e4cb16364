/*
 * Constructor only builds the XAML-defined content; anything shown or chosen flows through
 * bindings to the host-assigned DataContext.
 */
using System.Windows.Controls;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for UnsavedObjectsDialog.xaml
    /// </summary>
    public partial class UnsavedObjectsDialog : UserControl
    {
        public UnsavedObjectsDialog()
        {
            InitializeComponent();
        }
    }
}

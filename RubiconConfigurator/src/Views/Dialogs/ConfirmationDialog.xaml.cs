namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmationDialog.xaml
    /// </summary>
    public partial class ConfirmationDialog
    {
        public ConfirmationDialog()
        {
            // Builds the controls declared in the XAML; the named elements stay null until this
            // has run.
            InitializeComponent();
        }
    }
}

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ChangeVersionDialog.xaml
    /// </summary>
    public partial class ChangeVersionDialog
    {
        public ChangeVersionDialog()
        {
            // Builds the controls declared in the XAML; the named elements stay null until this
            // has run.
            InitializeComponent();
        }
    }
}

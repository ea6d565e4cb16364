/*
 * Code-behind whose constructor only loads the view's XAML-defined content.
 */
namespace RubiconConfigurator.Views.Dialogs
{
    public partial class SelectPPKType
    {
        public SelectPPKType()
        {

            InitializeComponent();
        }
    }
}

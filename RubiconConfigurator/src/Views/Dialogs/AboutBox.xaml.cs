using System.Windows.Controls;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : UserControl
    {
        public AboutBox()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Automation;
using System.Windows.Controls;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectAreaID.xaml
    /// </summary>
    public partial class SelectAreaID : UserControl
    {
        public SelectAreaID()
        {
            InitializeComponent();
        }

    }
}

/*
 * Code-behind for an AVI settings control that only loads its XAML.
 */
using System.Windows.Controls;

namespace RubiconConfigurator.Views.AUSettings.AUWireSettingsCtrls
{
    /// <summary>
    /// Interaction logic for AVISettingsCtrl.xaml
    /// </summary>
    public partial class AVISettingsCtrl : UserControl
    {
        public AVISettingsCtrl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for an IP PPK settings control that only loads its XAML.
 */
using SolsaRio.SNIDs;
using System.Windows.Controls;

namespace RubiconConfigurator.Views.IPDeviceCtrls
{
    /// <summary>
    /// Interaction logic for IpPPKSettingsCtrl.xaml
    /// </summary>
    public partial class IpPPKSettingsCtrl : UserControl
    {
        public IpPPKSettingsCtrl()
        {
            InitializeComponent();
        }
    }
}

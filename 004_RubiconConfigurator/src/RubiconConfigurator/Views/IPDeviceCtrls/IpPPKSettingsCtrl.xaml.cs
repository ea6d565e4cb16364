using SolsaRio.SNIDs;
using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;

namespace RubiconConfigurator.Views.IPDeviceCtrls
{
    /// <summary>
    /// Interaction logic for IpPPKSettingsCtrl.xaml
    /// </summary>
    public partial class IpPPKSettingsCtrl : UserControl
    {
        /// <summary>
        /// The constructor only loads the XAML, and no DataContext is set here.
        /// </summary>
        public IpPPKSettingsCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An edited value marks the node changed, so that saving applies and stores it.
        /// </summary>
        private void onSourceUpdated(object sender, DataTransferEventArgs e)
        {
            (DataContext as RubiconVisualObjectBase)?.RaiseChangesCommand.Execute(null);
        }
    }
}

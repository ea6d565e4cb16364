using System.Windows.Controls;

namespace RubiconConfigurator.Views.NetDevicesCtrls
{
    /// <summary>
    /// Редактор модуля ППД-01 (PPD01VM); DataContext is the node's view model (ContentControls.GetContent).
    /// </summary>
    public partial class PPD01Ctrl : UserControl
    {
        public PPD01Ctrl()
        {
            InitializeComponent();
        }
    }
}

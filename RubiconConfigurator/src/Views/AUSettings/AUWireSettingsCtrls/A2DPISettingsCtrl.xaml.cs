/*
 * Code-behind for an A2DPI settings control. The constructor only builds the visual tree from the
 * XAML through InitializeComponent.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.Views.AUSettings.AUWireSettingsCtrls
{
    /// <summary>
    /// Interaction logic for A2DPISettingsCtrl.xaml
    /// </summary>
    public partial class A2DPISettingsCtrl : UserControl
    {
        public A2DPISettingsCtrl()
        {
            InitializeComponent();
        }

        private void OnLoaded(Object sender, EventArgs e)
        {
        }              
    }
}

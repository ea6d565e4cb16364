/*
 * Code-behind that only loads the AU settings control's XAML, plus a Slider subclass adding two
 * integer dependency properties, Min and Max.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolsaRioControls.Views.AUSettings
{
    public partial class AUSettingsCtrl : UserControl
    {
        public AUSettingsCtrl()
        {
            InitializeComponent();
        }
    }

    internal class ThresholdSlider : Slider
    {
        /// <summary>
        /// Registered without metadata, so both default to 0 and have no change callback; nothing
        /// here links them to Slider's own Minimum and Maximum.
        /// </summary>
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
                "Min",
                typeof(int),
                typeof(ThresholdSlider));
        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
                "Max",
                typeof(int),
                typeof(ThresholdSlider));

        public int Min {
            get { return (int)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }
        public int Max {
            get { return (int)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }
    }
}

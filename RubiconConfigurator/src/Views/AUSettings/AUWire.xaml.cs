/*
 * A user control for one AU wire that exposes Value, Label, AUType and WireItemsSource as
 * dependency properties, so XAML can bind them. WPF reads and writes these through the registered
 * names and can bypass the CLR wrappers, so the wrappers should only call GetValue and SetValue.
 */
using SolsaRio.Enums;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.Views.AUSettings
{
    /// <summary>
    /// Interaction logic for AUWire.xaml
    /// </summary>
    public partial class AUWire : UserControl
    {

        /// <summary>
        /// The registered name "Value" must match the wrapper's name for bindings to find it. The
        /// default is 0.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int),typeof(AUWire), new PropertyMetadata(0));
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        /// <summary>
        /// Defaults to null, so the label is empty until it is bound.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(AUWire), new PropertyMetadata(null));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Defaults to the first value of the AUType enum.
        /// </summary>
        public static readonly DependencyProperty AUTypeProperty =
            DependencyProperty.Register("AUType", typeof(AUType), typeof(AUWire), new PropertyMetadata(default(AUType)));

        public AUType AUType
        {
            get { return (AUType)GetValue(AUTypeProperty); }
            set { SetValue(AUTypeProperty, value); }
        }

        /// <summary>
        /// Typed as IEnumerable so any collection can feed the wire list. It defaults to null.
        /// </summary>
        public static readonly DependencyProperty WireItemsSourceProperty =
            DependencyProperty.Register( "WireItemsSource", typeof(IEnumerable), typeof(AUWire), new PropertyMetadata(default(IEnumerable)));

        public IEnumerable WireItemsSource
        {
            get { return (IEnumerable)GetValue(WireItemsSourceProperty); }
            set { SetValue(WireItemsSourceProperty, value); }
        }

        public AUWire()
        { 
            InitializeComponent(); 
        }       
    }
}

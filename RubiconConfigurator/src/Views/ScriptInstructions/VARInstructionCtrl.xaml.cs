/*
 * Code-behind for a WPF user control: it loads its XAML and declares InstructionType and
 * ObjectType as dependency properties that a parent can bind.
 */
using System.Windows.Controls;
using SolsaRio.Enums.Script;
using SolsaRio.Enums;

namespace RubiconConfigurator.Views.ScriptInstructions
{
    /// <summary>
    /// Interaction logic for VarInstructionCtrl.xaml
    /// </summary>
    public partial class VARInstructionCtrl : UserControl
    {
        /// <summary>
        /// Until bound, InstructionType reads Command and ObjectType reads SYSTEMCLOCK, the
        /// metadata defaults.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InstructionTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(InstructionType), typeof(InstructionType),
                typeof(VARInstructionCtrl), new System.Windows.PropertyMetadata(InstructionType.Command));

        public static readonly System.Windows.DependencyProperty ObjectTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(ObjectType), typeof(ConfigType),
                typeof(VARInstructionCtrl), new System.Windows.PropertyMetadata(ConfigType.SYSTEMCLOCK));
        public VARInstructionCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain wrappers over GetValue and SetValue; updates that come through a binding skip
        /// them.
        /// </summary>
        public InstructionType InstructionType
        {
            get => (InstructionType)GetValue(InstructionTypeProperty);
            set => SetValue(InstructionTypeProperty, value);
        }

        public ConfigType ObjectType
        {
            get => (ConfigType)GetValue(ObjectTypeProperty);
            set => SetValue(ObjectTypeProperty, value);
        }
    }
}

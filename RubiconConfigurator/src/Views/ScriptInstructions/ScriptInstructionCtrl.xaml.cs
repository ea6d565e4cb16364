/*
 * Code-behind for a WPF user control that loads its XAML and exposes InstructionType and
 * ObjectType as dependency properties, so a parent can bind values into it; it holds no other
 * logic.
 */
using System.Windows.Controls;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;

namespace RubiconConfigurator.Views.ScriptInstructions
{
    /// <summary>
    /// Interaction logic for ScriptInstructionCtrl.xaml
    /// </summary>
    public partial class ScriptInstructionCtrl : UserControl
    {
        /// <summary>
        /// Registered under nameof of the wrapper, so the name a binding uses matches the CLR
        /// property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InstructionTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(InstructionType), typeof(InstructionType),
                typeof(ScriptInstructionCtrl), new System.Windows.PropertyMetadata(InstructionType.Command));

        /// <summary>
        /// Both properties keep their defaults, Command and SYSTEMCLOCK, until bound.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ObjectTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(ObjectType), typeof(ConfigType),
                typeof(ScriptInstructionCtrl), new System.Windows.PropertyMetadata(ConfigType.SYSTEMCLOCK));
        public ScriptInstructionCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings and styles set the value through the dependency property directly, bypassing
        /// these accessors, so logic added here would not run for bound values.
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

using System.Windows.Controls;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;

namespace RubiconConfigurator.Views.ScriptInstructions
{
    /// <summary>
    /// Interaction logic for AreaInstructionCtrl.xaml
    /// </summary>
    public partial class AreaInstructionCtrl : UserControl
    {
        /// <summary>
        /// Panel for area instructions. InstructionType defaults to Command until bound, so the
        /// Usecase row is shown. The XAML collapses that row only when InstructionType is Condition.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InstructionTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(InstructionType), typeof(InstructionType),
                typeof(AreaInstructionCtrl), new System.Windows.PropertyMetadata(InstructionType.Command));

        /// <summary>
        /// ObjectType defaults to SYSTEMCLOCK until a binding supplies the real type.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ObjectTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(ObjectType), typeof(ConfigType),
                typeof(AreaInstructionCtrl), new System.Windows.PropertyMetadata(ConfigType.SYSTEMCLOCK));
        public AreaInstructionCtrl()
        {
            InitializeComponent();
        }

        public InstructionType InstructionType
        {
            get => (InstructionType) GetValue(InstructionTypeProperty);
            set => SetValue(InstructionTypeProperty,value);
        }

        public ConfigType ObjectType
        {
            get => (ConfigType) GetValue(ObjectTypeProperty);
            set => SetValue(ObjectTypeProperty, value);
        }
    }
}

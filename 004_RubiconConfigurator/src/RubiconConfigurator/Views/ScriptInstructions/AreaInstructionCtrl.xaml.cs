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
        /// Panel for area instructions. InstructionType defaults to Outside until bound, so the
        /// Usecase row is shown. The XAML collapses that row only when InstructionType is Inside.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InstructionTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(InstructionType), typeof(InstructionType),
                typeof(AreaInstructionCtrl), new System.Windows.PropertyMetadata(InstructionType.Outside));

        /// <summary>
        /// ObjectType defaults to Event until a binding supplies the real type.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ObjectTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(ObjectType), typeof(ConfigType),
                typeof(AreaInstructionCtrl), new System.Windows.PropertyMetadata(ConfigType.Event));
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

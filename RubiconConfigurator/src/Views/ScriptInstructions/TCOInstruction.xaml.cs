using System.Windows.Controls;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;

namespace RubiconConfigurator.Views.ScriptInstructions
{
    /// <summary>
    /// Interaction logic for TCOInstruction.xaml
    /// </summary>
    public partial class TCOInstruction : UserControl
    {
        /// <summary>
        /// Panel that shows the remote control object name read-only. Its XAML reads neither
        /// InstructionType nor ObjectType. Both keep their defaults, Command and SYSTEMCLOCK, until
        /// bound.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InstructionTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(InstructionType), typeof(InstructionType),
                typeof(TCOInstruction), new System.Windows.PropertyMetadata(InstructionType.Command));

        public static readonly System.Windows.DependencyProperty ObjectTypeProperty =
            System.Windows.DependencyProperty.Register(nameof(ObjectType), typeof(ConfigType),
                typeof(TCOInstruction), new System.Windows.PropertyMetadata(ConfigType.SYSTEMCLOCK));
        public TCOInstruction()
        {
            InitializeComponent();
        }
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

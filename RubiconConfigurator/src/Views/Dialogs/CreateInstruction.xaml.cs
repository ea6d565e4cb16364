/*
 * Hosts four instruction editors in the instructionCtrls panel and shows only the one that fits
 * the selection in comboObjectType. Each editor is built lazily by its property and bound to the
 * selected values of comboType and comboObjectType. Each also gets a style from getStyle that
 * collapses it unless comboObjectType.SelectedIndex equals the editor's number. After
 * InitializeComponent has created the named combos and panel, the constructor queues initControls,
 * which adds all four editors to the panel. Index 0 shows the script editor, 1 the area editor, 2
 * the TCO editor, 3 the VAR editor, and 4 the script editor again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using RubiconConfigurator.Views.ScriptInstructions;

namespace RubiconConfigurator.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateInstruction.xaml
    /// </summary>
    public partial class CreateInstruction
    {

        /// <summary>
        /// Each field is filled on the first read of its property and never reset, so each editor
        /// exists only once.
        /// </summary>
        private TCOInstruction _tcoInstruction;
        private ScriptInstructionCtrl _scriptInstructionCtrl;
        private AreaInstructionCtrl _areaInstructionCtrl;
        private VARInstructionCtrl _varInstructionCtrl;

        /// <summary>
        /// One Binding object is shared by all four editors, so every editor follows the same combo
        /// selection.
        /// </summary>
        private readonly Binding instrTypeBinding = new Binding("SelectedValue")
        {
            ElementName = "comboType"
        };

        private readonly Binding objTypeBinding = new Binding("SelectedValue")
        {
            ElementName = "comboObjectType"
        };

        /// <summary>
        /// Later reads return the cached editor, which the panel already owns; a WPF element can
        /// have only one parent, so it must not be added anywhere else.
        /// </summary>
        public VARInstructionCtrl VarInstCtrl
        {
            get
            {
                if (_varInstructionCtrl != null)
                    return _varInstructionCtrl;

                // Style 3 shows this editor only when comboObjectType.SelectedIndex is 3.
                _varInstructionCtrl = new VARInstructionCtrl
                {
                    Style = getStyle(3)
                };

                _varInstructionCtrl.SetBinding(VARInstructionCtrl.InstructionTypeProperty, instrTypeBinding);
                _varInstructionCtrl.SetBinding(VARInstructionCtrl.ObjectTypeProperty, objTypeBinding);

                return _varInstructionCtrl;
            }
        }

        public ScriptInstructionCtrl ScriptInstrCtrl
        {
            get
            {
                if (_scriptInstructionCtrl != null)
                    return _scriptInstructionCtrl;

                // Starts from the index 4 style and adds a second trigger for index 0, so this
                // editor shows at either index; the Collapsed setter applies only when neither
                // trigger matches.
                Style scriptInstrStyle = getStyle(4);

                scriptInstrStyle.Triggers.Add(new DataTrigger
                {
                    Binding = new Binding("SelectedIndex")
                    {
                        ElementName = "comboObjectType",
                    },
                    Value = 0,
                    Setters =
                    {
                        new Setter
                        {
                            Property = UIElement.VisibilityProperty,
                            Value = Visibility.Visible
                        }
                    }
                });

                _scriptInstructionCtrl = new ScriptInstructionCtrl
                {
                    Style = scriptInstrStyle
                };

                _scriptInstructionCtrl.SetBinding(ScriptInstructionCtrl.InstructionTypeProperty, instrTypeBinding);
                _scriptInstructionCtrl.SetBinding(ScriptInstructionCtrl.ObjectTypeProperty, objTypeBinding);
                return _scriptInstructionCtrl;
            }
        }

        /// <summary>
        /// Same pattern as VarInstCtrl, visible only at index 1.
        /// </summary>
        public AreaInstructionCtrl AreaInstrCtrl
        {
            get
            {
                if (_areaInstructionCtrl != null)
                    return _areaInstructionCtrl;

                _areaInstructionCtrl = new AreaInstructionCtrl
                {
                    Style = getStyle(1)
                };

                _areaInstructionCtrl.SetBinding(AreaInstructionCtrl.InstructionTypeProperty, instrTypeBinding);
                _areaInstructionCtrl.SetBinding(AreaInstructionCtrl.ObjectTypeProperty, objTypeBinding);

                return _areaInstructionCtrl;
            }
        }

        /// <summary>
        /// Visible only at index 2.
        /// </summary>
        public TCOInstruction TcoInstructionCtrl
        {
            get
            {
                if (_tcoInstruction != null)
                    return _tcoInstruction;

                _tcoInstruction = new TCOInstruction()
                {
                    Style = getStyle(2)
                };

                _tcoInstruction.SetBinding(TCOInstruction.InstructionTypeProperty, instrTypeBinding);
                _tcoInstruction.SetBinding(TCOInstruction.ObjectTypeProperty, objTypeBinding);

                return _tcoInstruction;
            }
        }

        public CreateInstruction()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the panel and the combos named in the
            // bindings are created by that call.
            initControls();
        }

        /// <summary>
        /// The constructor does not wait here: InvokeAsync queues the additions on the dispatcher,
        /// and they run after the constructor has returned.
        /// </summary>
        private async void initControls()
        {
            await this.Dispatcher.InvokeAsync(() =>
                 {
                     // The order of adding sets the order inside the panel, and reading each
                     // property here is what first creates each editor.
                     instructionCtrls.Children.Add(ScriptInstrCtrl);
                     instructionCtrls.Children.Add(AreaInstrCtrl);
                     instructionCtrls.Children.Add(TcoInstructionCtrl);
                     instructionCtrls.Children.Add(VarInstCtrl);
                 }
            );
        }

        /// <summary>
        /// Does nothing; visibility follows comboObjectType through the style triggers alone.
        /// </summary>
        private void ComboType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        // стиль для отображения контролов каждой комманды
        // устанавливается при изменении выбранного элемента в списке
        // комманд
        private Style getStyle(int value)
        {
            // Each call builds a new Style, so the extra trigger added for the script editor does
            // not reach the others. Because the target type is UserControl, every editor given
            // this style must derive from UserControl.
            return new Style(typeof(UserControl))
            {
                Setters =
                {
                    new Setter
                    {
                        // Collapsed is the default, so with no selection (SelectedIndex -1) every
                        // editor stays hidden.
                        Property = UIElement.VisibilityProperty,
                        Value = Visibility.Collapsed
                    }
                },
                Triggers =
                {
                    new DataTrigger
                    {
                        // Example: with value 2 and a selected index of 2, the trigger's setter
                        // overrides the Collapsed one, so the TCO editor shows while the rest stay
                        // collapsed.
                        Binding = new Binding("SelectedIndex")
                        {
                            ElementName = "comboObjectType",
                        },
                        Value = value,
                        Setters =
                        {
                            new Setter
                            {
                                Property = UIElement.VisibilityProperty,
                                Value = Visibility.Visible
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Takes keyboard focus once loaded, as the other dialog views do.
        /// </summary>
        private void CreateInstruction_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Focus();
        }
    }
}

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using SolsaRio.Annotations;

namespace AreasVisualGraph
{
    /// <summary>
    /// A box on the canvas with the name of the object it shows. The derived view gives that object
    /// as its Vertex property and the box colour as Fill; both are read by binding when the box is
    /// shown, so a view built before its Vertex is set still shows the right name.
    /// </summary>
    public abstract class ObjectViewBase : UserControl, INotifyPropertyChanged
    {
        #region Fields

        private const string _namePath = "Vertex.DisplayName";
        private const string _fillPath = "Fill";

        private readonly TextBlock _name;
        private readonly Border _box;

        #endregion

        protected ObjectViewBase()
        {
            _name = new TextBlock
            {
                Margin = new Thickness(8, 4, 8, 4),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center
            };
            _name.SetBinding(TextBlock.TextProperty, new Binding(_namePath) { Source = this, Mode = BindingMode.OneWay });

            _box = new Border
            {
                MinWidth = 80,
                MinHeight = 30,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(3),
                Child = _name
            };
            // Without a Fill the box is white, so the whole box still takes the mouse press that
            // starts a drag.
            _box.SetBinding(Border.BackgroundProperty,
                new Binding(_fillPath) { Source = this, Mode = BindingMode.OneWay, TargetNullValue = Brushes.White });

            Content = _box;
            Cursor = Cursors.SizeAll;
            Loaded += objectViewBase_Loaded;
        }

        /// <summary>
        /// The canvas re-adds the box on every rebuild, so the name and colour are read again each
        /// time it is shown.
        /// </summary>
        private void objectViewBase_Loaded(object sender, RoutedEventArgs e)
        {
            BindingOperations.GetBindingExpression(_name, TextBlock.TextProperty)?.UpdateTarget();
            BindingOperations.GetBindingExpression(_box, Border.BackgroundProperty)?.UpdateTarget();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

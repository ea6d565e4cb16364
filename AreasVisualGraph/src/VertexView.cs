/*
 * Displays a vertex on a Canvas, using the attached Left and Top values as its position and
 * copying them into the model's X and Y. Position changes raise PropertyChanged, which connected
 * arrows listen to. Pressing the view starts a move drag that carries the view itself. The
 * canvas-supplied ArrageAction runs on load and after the model's links change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AreasVisualGraph
{
    internal class VertexView : ObjectViewBase
    {
        public Action ArrageAction { get; set; }
        public bool Arranged { get; set; }
        public Brush Fill { get; set; }
        public Vertex Vertex { get; }

        public double X
        {
            // Returns NaN until a Left value has been set, because Canvas.GetLeft does so for an
            // unset position.
            get => Canvas.GetLeft(this);
            set
            {
                Canvas.SetLeft(this, value);

                Vertex.X = value;
                OnPropertyChanged();
            }
        }

        public double Y
        {
            get => Canvas.GetTop(this);
            set
            {
                Canvas.SetTop(this, value);

                Vertex.Y = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads return the rendered size, so layout and arrow ends use measured values, while
        /// writes still set the requested size.
        /// </summary>
        public new double Width
        {
            get => ActualWidth;
            set => base.Width = value;
        }
        public new double Height
        {
            get => ActualHeight;
            set => base.Height = value;
        }

        public VertexView(Vertex vertex)
        {
            Vertex = vertex;
            AllowDrop = false;
            MouseDown += vertexView_MouseDown;
            // A high z-index keeps vertex views drawn above the arrows that share the canvas.
            Panel.SetZIndex(this, 999);
            Loaded += vertexView_Loaded;

            Vertex.PropertyChanged += (sender, args) =>
            {
                // Only a view whose direct visual parent is a DesignerCanvas triggers a rebuild
                // there before the arrangement runs.
                if (VisualTreeHelper.GetParent(this) is DesignerCanvas parent) parent.UpdateChildren();
                ArrageAction?.Invoke();
            };
        }

        private void vertexView_Loaded(object sender, RoutedEventArgs e)
        {
            ArrageAction?.Invoke();
        }

        private void vertexView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragDrop.DoDragDrop(this, this, DragDropEffects.Move);
        }
    }
}

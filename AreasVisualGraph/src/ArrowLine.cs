/*
 * Draws a connector between two vertex views: a line from the centre of the source to a point on
 * the sink, with a small circle marking the sink end. Both endpoints are read live from the views.
 * The shape subscribes to each view's property-change event, so moving either vertex redraws the
 * connector.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using SolsaRio.Annotations;

namespace AreasVisualGraph
{
    internal class ArrowLine : Shape, INotifyPropertyChanged
    {
        private readonly EllipseGeometry _circle;

        public double X1 => Source.X + Source.Width / 2;
        public double Y1 => Source.Y + Source.Height / 2;
        /// <summary>
        /// The end point lands on the sink's left edge when the source lies to its left, and
        /// otherwise on the sink's horizontal centre. With Sink.X 300 and width 80, a source at X
        /// 100 gives 300 and a source at X 400 gives 340.
        /// </summary>
        public double X2 => Source.X < Sink.X ? Sink.X : Sink.X + Sink.Width / 2;
        public double Y2 => Sink.Y + Sink.Height / 2;

        public VertexView Sink { get; }
        public VertexView Source { get; }

        public ArrowLine(VertexView source, VertexView sink)
        {
            Source = source;
            Sink = sink;
            Stroke = Brushes.Black;

            // A 10 by 10 box gives a circle of radius 5. Only its centre is moved later, in
            // DefiningGeometry, so it follows the line's end point.
            _circle = new EllipseGeometry(new Rect(new Size(10, 10)));

            Loaded += (sender, e) => update();

            Source.PropertyChanged += (sender, args) =>
            {
                update();
            };

            Sink.PropertyChanged += (sender, args) =>
            {
                update();
            };
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new GeometryGroup();
                var line = new LineGeometry(new Point(X1, Y1), new Point(X2, Y2));
                _circle.Center = new Point(X2, Y2);

                geometry.Children.Add(_circle);
                geometry.Children.Add(line);

                return geometry;
            }
        }

        private void update()
        {
            InvalidateVisual();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

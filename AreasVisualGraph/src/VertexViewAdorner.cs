/*
 * Declares a covariant contract for a vertex view's element, position, size, fill and arrange
 * flag, and an adorner that paints a blue, crimson-outlined ellipse over its element.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using SolsaRio.Annotations;

namespace AreasVisualGraph
{
    public interface IVertexView<out T> : INotifyPropertyChanged where T : UIElement
    {
        T UIElement { get; }
        bool Arranged { get; set; }
        Brush Fill { get; set; }
        double X { get; }
        double Y { get; }
        double Width { get; set; }
        double Height { get; set; }
    }

    internal class VertexViewAdorner : Adorner
    {
        public VertexViewAdorner([NotNull] UIElement adornedElement) : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Centred at (0, -20) with radii 10 and 25, the ellipse spans y -45 to 5 in the
            // adorned element's coordinates, so it sits mostly above the top-left corner.
            drawingContext.DrawEllipse(Brushes.Blue, new Pen(Brushes.Crimson,2), new Point(0, -20), 10, 25);
        }
    }
}

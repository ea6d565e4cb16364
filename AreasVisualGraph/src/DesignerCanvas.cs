/*
 * Hosts one focal vertex with its direct children, parents and their connectors, and lays them out
 * in three columns. Assigning the Vertex dependency property runs onVertexChanged, which calls
 * UpdateChildren to rebuild the element list. ArrangeChildren then positions the views, either
 * when RefreshCommand executes or when the focal view's ArrageAction fires after loading.
 * UpdateChildren stores the child and parent counts that ArrangeChildren uses for spacing, so it
 * must run first. Dropping a dragged vertex view moves it to the drop point.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AreasVisualGraph
{
    public class DesignerCanvas : Canvas
    {
        public static readonly DependencyProperty VertexProperty;
        private readonly double _xOffset = 20.0;
        private readonly double _yOffset = 150.0;
        private readonly double _minHeight = 500;
        private int _childrenCount;
        private int _parentsCount;

        public ICommand RefreshCommand { get; }

        private static void onVertexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DesignerCanvas canvas)
            {
                // canvas.Vertex already holds the new value here. UpdateChildren had marked the
                // previous focal vertex Base. If it is a child or parent of the new vertex, its
                // role is restored so the layout puts it in the matching column; otherwise it
                // stays Base.
                if (e.OldValue is Vertex old)
                {
                    if (canvas.Vertex.Children.Contains(old)) old.Type = VertexType.Child;
                    else if (canvas.Vertex.Parents.Contains(old)) old.Type = VertexType.Parent;
                }
                canvas.UpdateChildren();
            }
        }

        public Vertex Vertex
        {
            get => (Vertex)GetValue(VertexProperty);
            set => SetValue(VertexProperty, value);
        }

        static DesignerCanvas()
        {
            var fpmd = new FrameworkPropertyMetadata(onVertexChanged);
            VertexProperty = DependencyProperty.Register
            (
                "Vertex",
                typeof(Vertex),
                typeof(DesignerCanvas),
                fpmd
            );
        }

        public DesignerCanvas()
        {
            AllowDrop = true;

            // The binding sits on the canvas itself and is always executable, so executing the
            // command on the canvas re-runs the layout.
            RefreshCommand = new RoutedCommand();
            var b = new CommandBinding(RefreshCommand);
            b.CanExecute += cb_CanExecute;
            b.Executed += cb_Executed;

            CommandBindings.Add(b);
        }

        private void cb_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cb_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ArrangeChildren();
        }

        protected override void OnDrop(DragEventArgs e)
        {
            // VertexView starts the drag with itself as the payload, so the dragged view is read
            // back by type. The drop point becomes its top-left corner, and the X and Y setters
            // also notify the attached arrows.
            var designerItem = (VertexView) e.Data.GetData(typeof(VertexView));
            var position = e.GetPosition(this);

            if (designerItem == null) return;

            designerItem.X = position.X;
            designerItem.Y = position.Y;
        }

        public void UpdateChildren()
        {
            Children.Clear();
            Vertex.Type = VertexType.Base;
            _childrenCount = Vertex.Children.Count();
            _parentsCount = Vertex.Parents.Count();

            // The focal view is added first, then children, parents and arrows. ArrangeChildren
            // depends on this order because its Base case sets maxRight before any child is
            // placed.
            var rawViews = new UIElement[] {Vertex.View}.ToList();
            rawViews.AddRange(Vertex.GetRelatedViews());

            foreach (var element in rawViews)
            {
                Children.Add(element);
            }

            if (!Vertex.View.Arranged)
            {
                // Layout waits until the view has loaded, since ArrangeChildren reads the views'
                // actual sizes.
                Vertex.View.ArrageAction = ArrangeChildren;
            }
        }

        public void ArrangeChildren()
        {
            double centerX; 
            double centerY;
            double step; 
            // Before the canvas is measured its actual size is zero, so a 500 by 500 area is
            // assumed, with its centre at 250, 250.
            if (ActualHeight.Equals(0) || ActualWidth.Equals(0))
            {
                step = _minHeight;
                centerX = centerY = _minHeight / 2;                   
            }
            else
            {
                var aw = ActualWidth;
                step = ActualHeight;

                centerX = aw / 2;
                centerY = step / 2;
            }

            // Parents are right-aligned 150 units left of the centre, and children start 20 units
            // right of the focal view's right edge.
            var maxLeft = centerX - _yOffset;
            var maxRight = 0.0;

            // Rows split the height evenly. On a 600-high canvas, 2 children get a step of 200 and
            // tops at 200 and 400, and 3 parents get tops at 150, 300 and 450.
            var top = step / (_childrenCount + 1);
            var bottom = _parentsCount == 1 ? centerY : step / (_parentsCount + 1);

            var topPosition = 0.0;
            var bottomPosition = 0.0;

            // Arrow lines are not VertexView instances, so they are skipped; their geometry is
            // computed from the views they join.
            foreach (var item in Children)
            {
                if (item is VertexView designer)
                {
                    switch (designer.Vertex.Type)
                    {
                        case VertexType.Base:
                            designer.X = centerX;
                            designer.Y = centerY;
                            maxRight = centerX + designer.Width;
                            break;
                        case VertexType.Child:
                            designer.X = maxRight + _xOffset;
                            designer.Y = topPosition += top;
                            break;
                        case VertexType.Parent:
                            designer.X = maxLeft - designer.Width;
                            designer.Y = bottomPosition += bottom;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            // Once the focal view is marked as laid out, later UpdateChildren calls do not assign
            // ArrageAction again.
            Vertex.View.Arranged = true;
        }
    }
}

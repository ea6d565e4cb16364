/*
 * Models a graph node that keeps its direct children and parents and creates one ArrowLine for
 * each link it adds. Each vertex owns a VertexView. Every Add method raises PropertyChanged once
 * after appending, and the view reacts by rebuilding and rearranging its canvas. Type records the
 * role the vertex was last given relative to whichever vertex is shown as the focus.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace AreasVisualGraph
{
    public enum VertexType { Base, Child, Parent }

    public class Vertex : INotifyPropertyChanged
    {
        private readonly List<ArrowLine> _connections = new List<ArrowLine>();
        private readonly List<Vertex> _children = new List<Vertex>();
        private readonly List<Vertex> _parents = new List<Vertex>();

        public ushort ID { get; }
        public string DisplayName { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public Dictionary<string, string> DisplayInfos { get; set; }
        public IEnumerable<Vertex> Children => _children;
        public IEnumerable<Vertex> Parents => _parents;
        public bool IsInit { get; internal set; }

        internal VertexView View { get; }
        public VertexType Type { get; internal set; }
        /// <summary>
        /// Holds only the arrows this vertex created through its own Add calls, not those created
        /// by its children or parents.
        /// </summary>
        internal IEnumerable<UIElement> Connections => _connections;

        public Vertex(ushort id, string name)
        {
            ID = id;
            DisplayName = name;
            DisplayInfos = new Dictionary<string, string>();
            View = new VertexView(this);
        }
        public void AddChild(Vertex child)
        {
            addVertex(child, VertexType.Child);
            OnPropertyChanged("Children");
        }

        public void AddParent(Vertex parent)
        {
            addVertex(parent, VertexType.Parent);
            OnPropertyChanged("Parents");
        }

        /// <summary>
        /// A single notification is raised after the whole sequence is added, and one is raised
        /// even for an empty sequence.
        /// </summary>
        public void AddChildren(IEnumerable<Vertex> children)
        {
            foreach (var child in children)
            {
                addVertex(child, VertexType.Child);
            }

            OnPropertyChanged("Children");
        }

        public void AddParents(IEnumerable<Vertex> parents)
        {
            foreach (var parent in parents)
            {
                addVertex(parent, VertexType.Parent);
            }

            OnPropertyChanged("Parents");
        }

        /// <summary>
        /// Nothing prevents duplicates: adding the same vertex twice lists it twice and creates two
        /// arrows. Both branches point arrows from parent to child, so a child link starts at this
        /// view and a parent link ends at it. The added vertex's Type is overwritten, even if it
        /// already had another role.
        /// </summary>
        private void addVertex(Vertex vertex, VertexType type)
        {
            if (type == VertexType.Child)
            {
                vertex.Type = VertexType.Child;
                _children.Add(vertex);
                _connections.Add(new ArrowLine(this.View, vertex.View));
            }
            else if (type == VertexType.Parent)
            {
                vertex.Type = VertexType.Parent;
                _parents.Add(vertex);
                _connections.Add(new ArrowLine(vertex.View, this.View));
            }
        }

        /// <summary>
        /// Yields children views, then parent views, then the arrows, which is the order
        /// DesignerCanvas adds them after the focal view.
        /// </summary>
        internal IEnumerable<UIElement> GetRelatedViews()
        {
            return _children
                    .Select(c => c.View)
                    .Concat(_parents.Select(p => p.View))
                    .Cast<UIElement>().Concat(_connections);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

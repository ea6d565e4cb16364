// Stand-in for Prism (not served by the package registry here): watches a property path such as
// () => Element.Code and reports every change of any property along it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Prism.Commands
{
    internal sealed class PropertyObserver
    {
        #region Fields
        private readonly MemberInfo[] _path;
        private readonly PropertyChangedEventHandler[] _handlers;
        private readonly INotifyPropertyChanged[] _owners;
        private readonly Action _onChanged;
        #endregion

        #region Constructors
        private PropertyObserver(object root, MemberInfo[] path, Action onChanged)
        {
            _path = path;
            _onChanged = onChanged;
            _owners = new INotifyPropertyChanged[path.Length];
            _handlers = new PropertyChangedEventHandler[path.Length];
            for (int i = 0; i < path.Length; i++)
            {
                int level = i;
                _handlers[i] = (sender, e) => onPropertyChanged(level, sender, e);
            }
            subscribe(0, root);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts watching the member chain of <paramref name="expression"/>: () => A, () => A.B, ...
        /// The root object is the constant the chain starts from (the owner, "this").
        /// </summary>
        public static void Observe(Expression expression, Action onChanged)
        {
            var path = new List<MemberInfo>();
            Expression node = expression;
            while (node is UnaryExpression unary && (node.NodeType == ExpressionType.Convert || node.NodeType == ExpressionType.ConvertChecked))
                node = unary.Operand;
            while (node is MemberExpression member)
            {
                path.Insert(0, member.Member);
                node = member.Expression;
            }
            if (path.Count == 0 || !(node is ConstantExpression root))
                throw new NotSupportedException("Only property paths such as () => Property or () => Property.Child can be observed: " + expression);
            new PropertyObserver(root.Value, path.ToArray(), onChanged);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// (Re)subscribes every level from <paramref name="level"/> on, starting at <paramref name="owner"/>.
        /// </summary>
        private void subscribe(int level, object owner)
        {
            for (int i = level; i < _path.Length; i++)
            {
                if (_owners[i] != null)
                    _owners[i].PropertyChanged -= _handlers[i];
                _owners[i] = null;
            }
            for (int i = level; i < _path.Length && owner != null; i++)
            {
                if (owner is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged += _handlers[i];
                    _owners[i] = notifier;
                }
                if (i + 1 < _path.Length)
                    owner = getValue(_path[i], owner);
            }
        }

        private void onPropertyChanged(int level, object sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _path[level].Name)
                return;
            if (level + 1 < _path.Length)
                subscribe(level + 1, getValue(_path[level], sender));
            _onChanged();
        }

        private static object getValue(MemberInfo member, object owner) =>
            member is PropertyInfo property ? property.GetValue(owner) : ((FieldInfo)member).GetValue(owner);
        #endregion
    }
}

// Stand-in for Prism (not served by the package registry here): named values passed to and from
// a dialog; supports collection initializers ({ { "Key", value } }).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prism.Services.Dialogs
{
    public class DialogParameters : IDialogParameters, IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Stores the value; a second value under the same key replaces the first.
        /// </summary>
        public void Add(string key, object value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        /// <summary>
        /// False when the key is missing. A stored value of another convertible type (e.g. int for ushort,
        /// a number for an enum) is converted to T.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            if (!_values.TryGetValue(key, out object stored))
                return false;
            if (stored is T typed)
                value = typed;
            else if (stored != null)
            {
                Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                value = (T)(target.IsEnum ? Enum.ToObject(target, stored) : Convert.ChangeType(stored, target));
            }
            return true;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

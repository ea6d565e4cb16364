using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ResourceLibrary.Utils
{
    /// <summary>
    /// A value with the text shown for it in a list; lists of checkable entries bind IsChecked.
    /// </summary>
    public class ComboBoxItem<T> : INotifyPropertyChanged
    {
        #region Fields

        private bool _isChecked;

        #endregion

        #region Properties

        public T Value { get; }

        public string Name { get; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Marks an access level that denies access, so the list can show it apart.
        /// </summary>
        public bool IsDeny { get; set; }

        #endregion

        public ComboBoxItem(T value, string name)
        {
            Value = value;
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

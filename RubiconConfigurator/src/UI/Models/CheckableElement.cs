/*
 * Bindable row for a checkable item with a name, a numeric id, an area label and a TCO. Each
 * setter goes through SetProperty, which raises PropertyChanged only when the value actually
 * changes.
 */
using Prism.Mvvm;
using SolsaRio.Configurations.Areas;

namespace RubiconConfigurator.UI.Models
{
    public class CheckableElement : BindableBase
    {
        private string _name;
        private ushort _id;
        private bool _isChecked;
        private string _area;
        private TCO _tco;
        private bool _isEnabled;

        public string Area
        {
            get => _area;
            set => SetProperty(ref _area, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ushort ID
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public TCO TCO
        {
            get => _tco;
            set => SetProperty(ref _tco, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        /// <summary>
        /// Area and TCO keep their default values; the item starts unchecked and enabled unless the
        /// caller says otherwise.
        /// </summary>
        public CheckableElement(string name, ushort id, bool isChecked = false, bool isEnabled = true)
        {
            Name = name;
            ID = id;
            IsChecked = isChecked;
            IsEnabled = isEnabled;
        }
    }
}

/*
 * Holds a name and a checked flag as a bindable pair. Both setters go through Prism's SetProperty,
 * which raises PropertyChanged only when the new value differs from the stored one.
 */
using Prism.Mvvm;

namespace RubiconConfigurator.Helpers
{
    internal class CheckableElement : BindableBase
    {
        #region Properties

        private string _name;
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        #endregion

        /// <summary>
        /// Both defaults are optional, so a bare call gives a null name and an unchecked element.
        /// </summary>
        public CheckableElement(string name = null, bool isChecked = false)
        {
            Name = name;
            IsChecked = isChecked;
        }
    }
}

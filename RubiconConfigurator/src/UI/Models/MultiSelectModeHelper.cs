/*
 * Holds whether multi-select mode is on, with change notification, and the type of object that the
 * selection holds.
 */
using Prism.Mvvm;
using System;

namespace RubiconConfigurator.UI.Models
{
    internal class MultiSelectModeHelper : BindableBase
    {
        #region Properties

        private bool _multiSelectMode;

        public bool IsMultiSelectMode
        {
            get => _multiSelectMode;
            set => SetProperty(ref _multiSelectMode, value);
        }

        public Type SelectionObjectType { get; set; }

        #endregion
    }
}

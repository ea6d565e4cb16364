/*
 * Dialog view model for choosing an object type. OnDialogOpened reads nothing, so ObjectType
 * starts at its enum default until the view changes it. Accept closes with OK and the type under
 * the key "ObjectType"; Close closes with Cancel.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using System;

namespace RubiconConfigurator.ViewModels
{
    public class SelectPPKTypeViewModel: BindableBase, IDialogAware
    {
        #region Fields

        private DelegateCommand _accept;
        private DelegateCommand _closeCommand;
        /// <summary>
        /// Starts at default(RubiconObjType) because nothing assigns it on open.
        /// </summary>
        private RubiconObjType _objectType;

        #endregion

        #region Public properties

        public string Title => "Выбор типа прибора";

        public RubiconObjType ObjectType
        {
            get => _objectType;
            set => SetProperty(ref _objectType, value);
        }
        
        /// <summary>
        /// No can-execute check, so Accept is always enabled, even when the default type is still
        /// selected.
        /// </summary>
        public DelegateCommand Accept => _accept ?? (_accept = new DelegateCommand(ExecuteAccept));
        
        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(close));
        #endregion

        #region Public methods
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }

        public event Action<IDialogResult> RequestClose;
        #endregion

        #region Private methods
        private void ExecuteAccept()
        {
            // nameof gives the key "ObjectType" for the caller to read.
            var parameters = new DialogParameters
            {
                { nameof(ObjectType), ObjectType}
            };
            var result = new DialogResult(ButtonResult.OK, parameters);
            RequestClose?.Invoke(result);
        }

        private void close()
        {
            // Cancel passes null parameters, unlike Accept.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel, null));
        }
        #endregion
    }
}

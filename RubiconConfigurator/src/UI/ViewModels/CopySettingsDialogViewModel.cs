/*
 * Asks which panel the settings of a given object should be copied to. OnDialogOpened takes the
 * candidate panels and the source object from the dialog parameters; AcceptCommand returns the
 * chosen panel under "SelectedPPK" and is enabled only while one is chosen, and CancelCommand
 * closes with no result parameters.
 */
using Prism.Commands;
using Prism.Services.Dialogs;

using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Objects;
using System.Collections.Generic;
using Prism.Mvvm;
using System;

namespace RubiconConfigurator.UI.ViewModels
{
    internal class CopySettingsDialogViewModel : BindableBase, IDialogAware
    {
        #region Implementation of IDialogAware

        public event Action<IDialogResult> RequestClose;

        #endregion

        #region Properties

        #region Title Property

        /// <summary>
        /// Built on every read from SourceObj, so OnDialogOpened must have set SourceObj first; it
        /// raises no change notification of its own.
        /// </summary>
        public string Title { get => "Перенос настроек '"+SourceObj.Name+"'"; }
        #endregion

        #region PPKs Property
        private IEnumerable<PPKVM> _ppks;
        public IEnumerable<PPKVM> PPKs
        {
            get => _ppks;
            set => SetProperty(ref _ppks, value);
        }
        #endregion
        
        #region SelectedPPK Property
        private PPKVM _selectedPpk;
        public PPKVM SelectedPPK
        {
            get => _selectedPpk;
            set => SetProperty(ref _selectedPpk, value);
        }
        #endregion

        #region SourceObj Property
        private RubiconVisualObjectBase _sourceObj;
        public RubiconVisualObjectBase SourceObj
        {
            get => _sourceObj;
            set => SetProperty(ref _sourceObj, value);
        }
        #endregion
        #endregion

        #region Commands

        private DelegateCommand _acceptCommand;
        /// <summary>
        /// ObservesProperty re-runs canAccept each time SelectedPPK is set, so the command turns on
        /// when a panel is chosen and off when the selection is cleared.
        /// </summary>
        public DelegateCommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new DelegateCommand(accept, canAccept).ObservesProperty(() => SelectedPPK));

        private DelegateCommand _cancelCommand;
        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(cancel));

        #endregion
        #region Implementation of IDialogAware

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {

        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            PPKs = parameters.GetValue<IEnumerable<PPKVM>>("PPKs");
            SourceObj = parameters.GetValue<RubiconVisualObjectBase>("SourceObjSettings");
        }
        #endregion

        private bool canAccept()
        {
            return SelectedPPK != null;
        }

        /// <summary>
        /// Only the chosen panel is returned; the source object is not part of the result.
        /// </summary>
        private void accept()
        {
            DialogParameters parameters = new Prism.Services.Dialogs.DialogParameters()
            {
                { "SelectedPPK", SelectedPPK }
            };
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }
        private void cancel()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
    }
}

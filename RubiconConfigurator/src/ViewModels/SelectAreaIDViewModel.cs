/*
 * Dialog view model for choosing an area ID that is not already taken. The opener passes the used
 * IDs as "AreaIDs", and on open the dialog proposes the value from Helper.FindEmptyId. Every
 * AreaID change re-checks validity, which shows or hides the error image and enables or disables
 * Accept. Accept returns the chosen ID under the key "AreaID"; Close returns Cancel.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using SolsaRioControls.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RubiconConfigurator.ViewModels
{
    public class SelectAreaIDViewModel : BindableBase, IDialogAware
    {
        public SelectAreaIDViewModel()
        {
        }

        #region Public events

        public event Action<IDialogResult> RequestClose;

        #endregion
        #region Fields

        private int _areaID;

        /// <summary>
        /// Read by canAccept on every AreaID change, so it must be set before AreaID is assigned.
        /// </summary>
        private IEnumerable<int> _areaIDs;

        private DelegateCommand _acceptCommand;
        private DelegateCommand _closeCommand;
        private DelegateCommand _findFirstFreeIDCommand;

        private Visibility _errorImgVisibility = Visibility.Collapsed;

        #endregion

        #region Properties

        public string Title => Resources.AreaIDSelecting;

        public Visibility ErrorImgVisibility
        {
            get => _errorImgVisibility;
            set => SetProperty(ref _errorImgVisibility, value);
        }

        public int AreaID
        {
            get => _areaID;
            set
            {
                // Stored first so that canAccept below judges the new value, not the old one.
                SetProperty(ref _areaID, value);
                if (canAccept())
                {
                    ErrorImgVisibility = Visibility.Collapsed;
                }
                else
                {
                    ErrorImgVisibility = Visibility.Visible;
                }
            }
        }
        
        /// <summary>
        /// ObservesProperty re-evaluates canAccept whenever AreaID changes. With used IDs {1,2,3},
        /// entering 2 or 0 disables Accept and shows the error image, while entering 4 enables it.
        /// </summary>
        public DelegateCommand AcceptCommand =>
            _acceptCommand ?? (_acceptCommand = new DelegateCommand(ExecuteAcceptCommand, canAccept).ObservesProperty(() => AreaID));

        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));

        public DelegateCommand FindFirstFreeIDCommand => 
            _findFirstFreeIDCommand ?? (_findFirstFreeIDCommand = new DelegateCommand(ExecuteFindFirstFreeIDCommand));
        
        #endregion


        #region Methods
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The key "AreaIDs" must match the one the opener uses.
            _areaIDs = parameters.GetValue<IEnumerable<int>>("AreaIDs");

            // Going through the AreaID setter also sets the error image and Accept state for the
            // proposed value.
            ExecuteFindFirstFreeIDCommand();
        }

        private bool canAccept ()
        {
            // Zero is rejected outright. Contains re-enumerates the used IDs on every check.
            return AreaID != 0 && !_areaIDs.Contains(AreaID);
        }
        private void ExecuteAcceptCommand()
        {
            // nameof gives the key "AreaID", which the caller must read back.
            var parameters = new DialogParameters
            {
                { nameof(AreaID), AreaID }
            };
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }

        private void ExecuteCloseCommand()
        {
            // Cancel carries no parameters.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        private void ExecuteFindFirstFreeIDCommand()
        {
            AreaID = Helper.FindEmptyId(_areaIDs);
        }

        #endregion
    }
}

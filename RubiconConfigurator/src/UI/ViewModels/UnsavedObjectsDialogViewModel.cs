/*
 * Backs a dialog listing unsaved objects: OnDialogOpened copies the objects, buttons and icon
 * passed by the caller into bindable properties, and Close turns the pressed button's tag into a
 * Yes, No or Cancel result raised through RequestClose. These are the three results that
 * ObjectsTreeViewModel.CanExitApp maps to save, discard or stay.
 */
using Prism.Services.Dialogs;

using RubiconConfigurator.UI.Models;

using RubiconConfigurator.ViewModels;


using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Windows.Forms;
using DialogResult = Prism.Services.Dialogs.DialogResult;
using ResourceLibrary.Properties;

namespace RubiconConfigurator.UI.ViewModels
{
    internal class UnsavedObjectsDialogViewModel : DialogBaseViewModel, IDialogAware
    {
        private ObservableCollection<RubiconVisualObjectBase> _unsavedObjects;

        public ObservableCollection<RubiconVisualObjectBase> UnsavedObjects
        {
            get => _unsavedObjects;
            set => SetProperty(ref _unsavedObjects, value);
        }

        /// <summary>
        /// Raised only by Close; with no subscriber the null-conditional call drops the result.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        public string Title => Notifications.ProgramName;

        public UnsavedObjectsDialogViewModel()
        {            

        }

        /// <summary>
        /// Returning true lets the dialog close without any check.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {          
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Expects the parameters DialogContent, DialogButtons and DialogIcon from the caller.
            UnsavedObjects = new ObservableCollection<RubiconVisualObjectBase>(parameters.GetValue<IEnumerable<RubiconVisualObjectBase>>("DialogContent"));
            BoxButtons = parameters.GetValue<MessageBoxButtons>("DialogButtons");
            MessageBoxIcon = parameters.GetValue<MessageBoxIcon>("DialogIcon");
        }

        protected override void Close(string obj)
        {
            // Maps the button tags yes, no and cancel to dialog results; any other tag leaves the
            // dialog open.
            switch (obj)
            {
                case "yes":
                    RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                    break;

                case "no":
                    RequestClose?.Invoke(new DialogResult(ButtonResult.No));
                    break;

                case "cancel":
                    RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                    break;

                default:
                    break;
            }
        }

    }
}

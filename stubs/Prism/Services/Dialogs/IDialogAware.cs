// Stand-in for Prism (not served by the package registry here): what a dialog's view model
// implements to be shown by IDialogService.
using System;

namespace Prism.Services.Dialogs
{
    public interface IDialogAware
    {
        /// <summary>
        /// The dialog window's title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Raised by the view model to close its dialog with a result.
        /// </summary>
        event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Asked before the dialog closes; false keeps it open.
        /// </summary>
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }
}

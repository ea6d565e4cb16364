// Stand-in for Prism (not served by the package registry here): shows the dialogs registered
// by name with IContainerRegistry.RegisterDialog.
using System;

namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>
        /// Shows the dialog modally; <paramref name="callback"/> gets the result before this returns.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }
}

/*
 * Backs the About dialog that Prism opens by name: it shows the program name from resources and
 * the version of the entry assembly. CloseCommand raises RequestClose with OK, which lets Prism
 * close the window. Nothing is read from the parameters on open.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using ResourceLibrary.Properties;
using System;
using System.Reflection;

namespace RubiconConfigurator.ViewModels
{
    /// <summary>
    /// Сведения о программе: название и версия сборки.
    /// </summary>
    public class AboutBoxViewModel : BindableBase, IDialogAware
    {
        #region Fields

        private DelegateCommand _closeCommand;

        #endregion

        #region Properties

        public string Title => "О программе";

        public string ProgramName => Notifications.ProgramName;

        /// <summary>
        /// GetEntryAssembly can be null when called from unmanaged code, so the executing assembly
        /// is the fallback.
        /// </summary>
        public string Version => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();

        /// <summary>
        /// Created on first read and then reused, so every binding gets the same command.
        /// </summary>
        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(close));

        #endregion

        #region IDialogAware members

        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Always true, so the window's own close button is never blocked.
        /// </summary>
        public bool CanCloseDialog() => true;

        public void OnDialogClosed() { }

        public void OnDialogOpened(IDialogParameters parameters) { }

        #endregion

        #region Private methods

        private void close() => RequestClose?.Invoke(new DialogResult(ButtonResult.OK));

        #endregion
    }
}

namespace RubiconConfigurator.ViewModels
{
    using Prism.Mvvm;
    using Prism.Services.Dialogs;
    using ResourceLibrary.Properties;
    using System;
    using System.Media;
    using System.Windows.Forms;
    using DialogResult = Prism.Services.Dialogs.DialogResult;

    /// <summary>
    /// Логика диалогового окна подтверждения.
    /// </summary>
    public class ConfirmationDialogViewModel : DialogBaseViewModel, IDialogAware
    {
        private string _content;

        /// <summary>
        /// Событие закрытия окна.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Заголовок диалога.
        /// </summary>
        public string Title => Notifications.ProgramName;

        /// <summary>
        /// Содержимое диалога.
        /// </summary>
        public string Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public ConfirmationDialogViewModel() { }

        /// <summary>
        /// Проверка возможности закрытия диалога.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        /// <summary>
        /// Действия по закрытию диалога.
        /// </summary>
        public void OnDialogClosed() { }

        /// <summary>
        /// Действия по открытии диалога.
        /// </summary>
        /// <param name="parameters">Параметры, передаваемые в диалог.</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Button set, text and icon must all be passed in; they drive which buttons the view
            // shows and which response strings reach Close.
            BoxButtons = parameters.GetValue<MessageBoxButtons>("DialogButtons");
            Content = parameters.GetValue<string>("DialogContent");
            MessageBoxIcon = parameters.GetValue<MessageBoxIcon>("DialogIcon");
            // The system beep plays on every opening, matching the behaviour of a standard message
            // box.
            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// Закрытие диалогового окна.
        /// </summary>
        /// <param name="responce">Тип закрытия диалога.</param>
        protected override void Close(string responce)
        {
            // A null response, such as closing without choosing a button, is reported as Cancel.
            if (responce == null)
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                return;
            }

            // Only the exact lowercase string "yes" maps to Yes; any other non-null response,
            // including "ok", is reported as No.
            RequestClose?.Invoke(responce.Equals("yes") ? new DialogResult(ButtonResult.Yes) : new DialogResult(ButtonResult.No));
        }
    }
}

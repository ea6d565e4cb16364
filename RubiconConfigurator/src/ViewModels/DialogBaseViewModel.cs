namespace RubiconConfigurator.ViewModels
{
    using Prism.Commands;
    using Prism.Mvvm;
    using System.Windows.Forms;

    /// <summary>
    /// Базовый класс для диалогов отображения уведомлений.
    /// </summary>
    public class DialogBaseViewModel : BindableBase
    {
        private MessageBoxIcon _messageBoxIcon;

        private MessageBoxButtons _messageBoxButtons;

        /// <summary>
        /// A single command with a string argument serves every button; the string tells which
        /// button was pressed.
        /// </summary>
        private DelegateCommand<string> _closeCommand;

        /// <summary>
        /// Варианты кнопок в диалоговом окне уведомления.
        /// </summary>
        public MessageBoxButtons BoxButtons
        {
            get => _messageBoxButtons;
            set => SetProperty(ref _messageBoxButtons, value);
        }

        /// <summary>
        /// Иконка диалога.
        /// </summary>
        public MessageBoxIcon MessageBoxIcon
        {
            get => _messageBoxIcon;
            set => SetProperty(ref _messageBoxIcon, value);
        }

        /// <summary>
        /// Команда закрытия диалога.
        /// </summary>
        public DelegateCommand<string> CloseCommand => _closeCommand ??
            (_closeCommand = new DelegateCommand<string>(Close));

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public DialogBaseViewModel() { }

        /// <summary>
        /// Закрытие диалогового окна.
        /// </summary>
        /// <param name="obj">Тип закрытия диалога.</param>
        protected virtual void Close(string obj) { }
    }
}

namespace RubiconConfigurator.ViewModels
{
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Services.Dialogs;
    using static RubiconConfigurator.UI.App;
    using SolsaRio;
    using SolsaRio.Enums;
    using SolsaRio.Extensions;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Логика диалогового окна смены версии прибора.
    /// </summary>
    public class ChangeVersionDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Цель смены версии (тип) устройства.
        /// </summary>
        private PPKType _targetVersion;

        private CancellationTokenSource _tokenSource;

        private DelegateCommand _acceptCommand;

        private DelegateCommand _cancelCommand;

        /// <summary>
        /// Событие закрытия диалога.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Целевая версия устройства.
        /// </summary>
        public string TargetVersionString => _targetVersion.GetString();

        /// <summary>
        /// Заголовок диалога.
        /// </summary>
        public string Title => "Смена версии";

        /// <summary>
        /// Флаг завершения вычислений.
        /// Требуется для запрета возможности
        /// принудительного закрытия диалога пользователем
        /// </summary>
        public bool CalculationFinished { get; set; }

        /// <summary>
        /// Коллекция сравниваемых параметров.
        /// </summary>
        public ObservableCollection<ConditionView> CheckableParams { get; set; }

        /// <summary>
        /// Команда подтверждения диалога.
        /// </summary>
        public DelegateCommand AcceptCommand => _acceptCommand ??
            (_acceptCommand = new DelegateCommand(accept));

        /// <summary>
        /// Команда отмены диалога.
        /// </summary>
        public DelegateCommand CancelCommand => _cancelCommand ??
            (_cancelCommand = new DelegateCommand(cancel));

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public ChangeVersionDialogViewModel()
        {
            CheckableParams = new ObservableCollection<ConditionView>();
        }

        /// <summary>
        /// Проверка возможности закрытия диалога.
        /// </summary>
        public bool CanCloseDialog()
        {
            return CalculationFinished;
        }

        /// <summary>
        /// Действие после закрытия диалога.
        /// </summary>
        public void OnDialogClosed() { }

        /// <summary>
        /// Действие по открытию диалога.
        /// </summary>
        /// <param name="parameters">Коллекция параметров, передаваемых в диалоговое окно.</param>
        public async void OnDialogOpened(IDialogParameters parameters)
        {
            // Reads the target device type and the callback that counts how many items of a given
            // kind the current configuration uses; both must be supplied by the caller, and a
            // missing counter fails only once the first check runs.
            _targetVersion = parameters.GetValue<PPKType>("PPKVersion");
            RaisePropertyChanged(nameof(TargetVersionString));
            var counter = parameters.GetValue<Func<CompareCondition, int>>("Counter");

            // A fresh token source per opening; the cancel command relies on it existing, so
            // cancelling before the dialog is opened would throw.
            _tokenSource = new CancellationTokenSource();
            // Checks every value of CompareCondition in enum order, one at a time, so rows appear
            // in the list progressively rather than all at once.
            try
            {
                foreach (var condition in Enumerable.OfType<CompareCondition>(Enum.GetValues(typeof(CompareCondition))))
                {
                    // The count and the limit are computed off the UI thread; the token only prevents
                    // tasks that have not started yet, so a check already running still completes.
                    var ppkParam = await Task.Run(() =>
                    {
                        var curParam = counter(condition);
                        var maxParam = RubiconManager.GetMax(_targetVersion, condition);
                        return new ConditionView
                        {
                            IsSuccess = maxParam >= curParam,
                            Name = condition.GetString(),
                            ErrorInfo = RubiconManager.GetConvertConditionDescription(condition, _targetVersion, curParam, maxParam)
                        };
                    }, _tokenSource.Token);

                    // The collection is bound to the view, so items are added through the dispatcher
                    // rather than from the worker thread.
                    await AppDispatcher.InvokeAsync(() =>
                    {
                        CheckableParams.Add(ppkParam);
                    });
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // Set only after every condition was checked; it raises no change notification, so
            // bindings read it only when they re-query.
            CalculationFinished = true;
        }

        /// <summary>
        /// Подтверждение диалога.
        /// </summary>
        private void accept()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }

        /// <summary>
        /// Отмена диалога.
        /// </summary>
        private void cancel()
        {
            // Stops checks that have not started yet before the dialog closes; accept does not
            // cancel, so OK is expected once the checks are done.
            _tokenSource.Cancel();
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// Класс, Содержащий информацию о неудавшейся или удавшейся 
        /// попытке перейти на новую версию устройства.
        /// </summary>
        public class ConditionView
        {
            /// <summary>
            /// Имя параметра.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Успешна ли конвертация.
            /// </summary>
            public bool IsSuccess { get; set; }

            /// <summary>
            /// Информация об успешной или неудачной конвертации.
            /// </summary>
            public string ErrorInfo { get; set; }
        }
    }
}

// Stand-in for Prism (not served by the package registry here): a command that passes its
// parameter, typed as T, to a delegate.
using System;

namespace Prism.Commands
{
    public class DelegateCommand<T> : DelegateCommandBase
    {
        #region Fields
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;
        #endregion

        #region Constructors
        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }
        #endregion

        #region Public methods
        public void Execute(T parameter) => _execute(parameter);

        public bool CanExecute(T parameter) => _canExecute(parameter);

        #endregion

        #region Protected methods
        // A missing parameter (null) becomes default(T).
        protected override void ExecuteCore(object parameter) => Execute(parameter == null ? default : (T)parameter);

        protected override bool CanExecuteCore(object parameter) => CanExecute(parameter == null ? default : (T)parameter);
        #endregion
    }
}

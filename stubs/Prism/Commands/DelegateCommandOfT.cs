// Stand-in for Prism (not served by the package registry here): a command that passes its
// parameter, typed as T, to a delegate.
using System;
using System.Linq.Expressions;

namespace Prism.Commands
{
    public class DelegateCommand<T> : DelegateCommandBase
    {
        #region Fields
        private readonly Action<T> _execute;
        private Func<T, bool> _canExecute;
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

        /// <summary>
        /// Re-queries CanExecute whenever the property in the expression changes.
        /// </summary>
        public DelegateCommand<T> ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ObservesPropertyCore(propertyExpression);
            return this;
        }

        /// <summary>
        /// Uses the boolean property as CanExecute (for any parameter) and re-queries it whenever it changes.
        /// </summary>
        public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            Func<bool> canExecute = canExecuteExpression.Compile();
            _canExecute = _ => canExecute();
            ObservesPropertyCore(canExecuteExpression);
            return this;
        }
        #endregion

        #region Protected methods
        // A missing parameter (null) becomes default(T).
        protected override void ExecuteCore(object parameter) => Execute(parameter == null ? default : (T)parameter);

        protected override bool CanExecuteCore(object parameter) => CanExecute(parameter == null ? default : (T)parameter);
        #endregion
    }
}

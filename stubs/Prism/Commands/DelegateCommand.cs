// Stand-in for Prism (not served by the package registry here): a command without a parameter
// that runs a delegate.
using System;
using System.Linq.Expressions;

namespace Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        #region Fields
        private readonly Action _execute;
        private Func<bool> _canExecute;
        #endregion

        #region Constructors
        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }
        #endregion

        #region Public methods
        public void Execute() => _execute();

        public bool CanExecute() => _canExecute();

        /// <summary>
        /// Re-queries CanExecute whenever the property in the expression changes.
        /// </summary>
        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyCore(propertyExpression);
            return this;
        }

        /// <summary>
        /// Uses the boolean property as CanExecute and re-queries it whenever it changes.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecute = canExecuteExpression.Compile();
            ObservesPropertyCore(canExecuteExpression);
            return this;
        }
        #endregion

        #region Protected methods
        protected override void ExecuteCore(object parameter) => Execute();

        protected override bool CanExecuteCore(object parameter) => CanExecute();
        #endregion
    }
}

// Stand-in for Prism (not served by the package registry here): the ICommand plumbing shared by
// DelegateCommand and DelegateCommand<T>.
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        #region Fields
        // The context the command was made on (the UI thread's), so CanExecuteChanged reaches
        // bound controls on their own thread even when the observed property changes elsewhere.
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        #endregion

        #region Events
        public event EventHandler CanExecuteChanged;
        #endregion

        #region Public methods
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler == null)
                return;
            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(_ => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }
        #endregion

        #region Protected methods
        protected abstract void ExecuteCore(object parameter);

        protected abstract bool CanExecuteCore(object parameter);

        /// <summary>
        /// Raises CanExecuteChanged whenever a property along the expression's path changes.
        /// </summary>
        protected void ObservesPropertyCore(LambdaExpression propertyExpression) =>
            PropertyObserver.Observe(propertyExpression.Body, RaiseCanExecuteChanged);
        #endregion

        #region ICommand
        void ICommand.Execute(object parameter) => ExecuteCore(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);
        #endregion
    }
}

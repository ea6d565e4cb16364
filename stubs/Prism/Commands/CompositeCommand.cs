// Stand-in for Prism (not served by the package registry here): one command that runs every
// command registered with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public class CompositeCommand : ICommand
    {
        #region Fields
        private readonly List<ICommand> _commands = new List<ICommand>();
        private readonly object _lock = new object();
        // See DelegateCommandBase: CanExecuteChanged is raised on the context the command was made on.
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        #endregion

        #region Events
        public event EventHandler CanExecuteChanged;
        #endregion

        #region Public methods
        /// <summary>
        /// Adds a command (once); its CanExecuteChanged is passed on as this command's.
        /// </summary>
        public void RegisterCommand(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (command == this)
                throw new ArgumentException("A CompositeCommand cannot be registered with itself.", nameof(command));
            lock (_lock)
            {
                if (_commands.Contains(command))
                    return;
                _commands.Add(command);
            }
            command.CanExecuteChanged += onRegisteredCanExecuteChanged;
            raiseCanExecuteChanged();
        }

        public void UnregisterCommand(ICommand command)
        {
            bool removed;
            lock (_lock)
                removed = _commands.Remove(command);
            if (!removed)
                return;
            command.CanExecuteChanged -= onRegisteredCanExecuteChanged;
            raiseCanExecuteChanged();
        }

        /// <summary>
        /// True when at least one command is registered and every registered command can execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            ICommand[] commands = snapshot();
            return commands.Length > 0 && commands.All(c => c.CanExecute(parameter));
        }

        /// <summary>
        /// Executes every registered command with the parameter. Commands may unregister while this runs.
        /// </summary>
        public void Execute(object parameter)
        {
            foreach (ICommand command in snapshot())
                command.Execute(parameter);
        }
        #endregion

        #region Private methods
        private ICommand[] snapshot()
        {
            lock (_lock)
                return _commands.ToArray();
        }

        private void onRegisteredCanExecuteChanged(object sender, EventArgs e) => raiseCanExecuteChanged();

        private void raiseCanExecuteChanged()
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
    }
}

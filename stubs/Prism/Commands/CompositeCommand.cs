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
            if (_commands.Contains(command))
                return;
            _commands.Add(command);
            command.CanExecuteChanged += onRegisteredCanExecuteChanged;
            raiseCanExecuteChanged();
        }

        public void UnregisterCommand(ICommand command)
        {
            if (!_commands.Remove(command))
                return;
            command.CanExecuteChanged -= onRegisteredCanExecuteChanged;
            raiseCanExecuteChanged();
        }

        /// <summary>
        /// True when at least one command is registered and every registered command can execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _commands.Count > 0 && _commands.All(c => c.CanExecute(parameter));
        }

        /// <summary>
        /// Executes every registered command with the parameter. Commands may unregister while this runs.
        /// </summary>
        public void Execute(object parameter)
        {
            foreach (ICommand command in _commands.ToArray())
                command.Execute(parameter);
        }
        #endregion

        #region Private methods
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

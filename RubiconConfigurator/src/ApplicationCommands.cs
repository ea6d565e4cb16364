/*
 * Each property is one Prism CompositeCommand, created once when the class is first used and never
 * replaced. Executing it runs every command registered with it. Its CanExecute is true only while
 * every registered command allows execution.
 */
using Prism.Commands;

namespace RubiconConfigurator
{
    /// <summary>
    /// Application-wide commands: view models register their own commands here, and the
    /// toolbar, the panels and the dialogs execute them without knowing who handles them.
    /// </summary>
    public static class ApplicationCommands
    {
        #region Tree commands
        /// <summary>
        /// Tree commands are executed from the toolbar and act on whatever the registered handlers
        /// treat as the current tree and selection.
        /// </summary>
        public static CompositeCommand AddObject { get; } = new CompositeCommand();
        public static CompositeCommand RemoveSelected { get; } = new CompositeCommand();
        public static CompositeCommand SaveAll { get; } = new CompositeCommand();
        public static CompositeCommand LoadConfigurations { get; } = new CompositeCommand();
        public static CompositeCommand CheckConfiguration { get; } = new CompositeCommand();
        public static CompositeCommand CopySettings { get; } = new CompositeCommand();
        public static CompositeCommand SelectTCO { get; } = new CompositeCommand();
        #endregion

        #region Panel commands
        public static CompositeCommand Connect { get; } = new CompositeCommand();
        public static CompositeCommand Disconnect { get; } = new CompositeCommand();
        public static CompositeCommand ReadConfiguration { get; } = new CompositeCommand();
        public static CompositeCommand WriteConfiguration { get; } = new CompositeCommand();
        #endregion

        #region Notifications
        /// <summary>
        /// Notification commands are executed to broadcast an event, so every handler registered
        /// for it receives the same parameter.
        /// </summary>
        public static CompositeCommand OnAppExit { get; } = new CompositeCommand();
        public static CompositeCommand Notify { get; } = new CompositeCommand();
        public static CompositeCommand OnRaisedLogEvent { get; } = new CompositeCommand();
        public static CompositeCommand OnReadCode { get; } = new CompositeCommand();
        #endregion
    }
}

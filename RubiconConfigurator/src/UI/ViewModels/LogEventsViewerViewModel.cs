/*
 * Keeps a newest-first list of log events for display. The constructor creates the empty
 * collection and registers a command with the application-wide OnRaisedLogEvent composite command,
 * so each event executed through it is added to Events. The clear command empties the list.
 */
using Prism.Commands;

using Prism.Mvvm;

using RubiconConfigurator.UI.Helpers;

using System.Collections.ObjectModel;
using System.Windows.Input;
using ResourceLibrary.Utils;


namespace RubiconConfigurator.UI.ViewModels
{
    internal class LogEventsViewerViewModel : BindableBase
    {
        private DelegateCommand<RubiconLogEvent> _onRaisedEventCommand;
        private DelegateCommand _clearLogsCommand;

        public DelegateCommand<RubiconLogEvent> OnRaisedEventCommand => _onRaisedEventCommand ?? (_onRaisedEventCommand = new DelegateCommand<RubiconLogEvent>(onRaisedEvent));


        public DelegateCommand ClearLogsCommand => _clearLogsCommand ?? (_clearLogsCommand = new DelegateCommand(clearLogs));

        public ObservableCollection<RubiconLogEvent> Events { get; set; }

        public LogEventsViewerViewModel()
        {
            Events = new ObservableCollection<RubiconLogEvent>();

            ApplicationCommands.OnRaisedLogEvent.RegisterCommand(OnRaisedEventCommand);
        }

        private void onRaisedEvent(RubiconLogEvent ev)
        {
            // Inserting at index 0 instead of appending puts the latest event at the top of the
            // bound list.
            Events.Insert(0, ev);
        }

        private void clearLogs()
        {
            Events.Clear();
        }
    }
}

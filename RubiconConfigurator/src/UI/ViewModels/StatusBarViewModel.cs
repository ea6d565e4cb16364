/*
 * Shows the latest status message and clears it after 15 seconds. Messages arrive either through
 * the Notify command, registered with the application-wide Notify composite command, or directly
 * through OnNext as an observer. Error and completion notifications are ignored.
 */
using System;
using System.Timers;
using Prism.Commands;
using Prism.Mvvm;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;

namespace RubiconConfigurator.UI.ViewModels
{
    internal class StatusBarViewModel : BindableBase, IObserver<Msg>
    {
        private readonly Timer _timer;
        private Msg _msg;
        private DelegateCommand<Msg> _notify;

        public DelegateCommand<Msg> Notify => _notify ?? (_notify = new DelegateCommand<Msg>(notify));

        private void notify(Msg msg)
        {
            OnNext(msg);
        }

        public Msg Msg
        {
            get => _msg;
            set => SetProperty(ref _msg, value);
        }

        public StatusBarViewModel()
        {
            _timer = new Timer(15000);
            _timer.Elapsed += _timer_Elapsed;

            ApplicationCommands.Notify.RegisterCommand(Notify);
        }

        public void OnNext(Msg value)
        {
            // A message with empty Info does not replace the current text, but it still starts the
            // timer.
            if (!string.IsNullOrEmpty(value.Info))
            {
                Msg = value;
            }

            _timer.Start();

        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }

        /// <summary>
        /// Clearing Msg and stopping the timer means each start clears the message once rather than
        /// repeatedly.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Msg = null;
            _timer.Stop();
        }
    }
}

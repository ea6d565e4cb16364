/*
 * Dialog view model that runs one of three RkLadoga operations on a radio device: bind, remove or
 * erase. OnDialogOpened reads the device, command, RkLadoga instance and connection, then starts
 * the operation without waiting for it. The library reports through bindProgress and
 * onBindCompleted. Completion is marshalled to the dispatcher captured in the constructor, and the
 * _isBinding flag lets it act only once. Cancelling asks for confirmation while an operation is
 * running, stops it, then closes the dialog.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using RubiconConfigurator.Helpers;
using SolsaRio;
using SolsaRio.Configurations.RkLadoga;
using System;
using System.Windows;
using System.Windows.Threading;
using ResourceLibrary.Properties;

namespace RubiconConfigurator.ViewModels
{
    public class RkBindingViewModel : BindableBase, IDialogAware
    {
        #region Public Events
        
        /// <summary>
        /// Raised with OK and a BindingState flag when an operation completes, or with null when
        /// the user cancels.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        #endregion
        
        #region Private Fields
        
        private string _progressInfo;

        /// <summary>
        /// Decides both which operation startProc launches and which notification onBindCompleted
        /// shows.
        /// </summary>
        private RkBindingCmdType _cmdcode;

        private int _progress;

        private DelegateCommand _cancelBindingCommand;

        private RkLadoga _ladoga;

        private RkDevice _device;
        /// <summary>
        /// True from the start of startProc until the first completion callback. It blocks repeated
        /// completion handling and decides whether cancelling needs confirmation.
        /// </summary>
        private bool _isBinding;
        private IDeviceConnection _connection;
        /// <summary>
        /// The dispatcher of the thread that constructs the view model. Completion callbacks from
        /// the library are pushed through it.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        
        #endregion
        
        #region Public Properties
        
        public string Title => "";

        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        /// <summary>
        /// Created on first read and then reused.
        /// </summary>
        public DelegateCommand CancelBindingCommand => _cancelBindingCommand ?? (_cancelBindingCommand = new DelegateCommand(cancelBinding));

        public RkDevice Device
        {
            get => _device;
            set => SetProperty(ref _device, value);
        }

        public string ProgressInfo
        {
            get => _progressInfo;
            set => SetProperty(ref _progressInfo, value);
        }

        
        #endregion

        #region Constructors

        public RkBindingViewModel()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion


        #region Public Methods
        
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The opener must supply the keys "RkDevice", "BindingCmd", "RkLadoga" and
            // "Connection".
            Device = parameters.GetValue<RkDevice>("RkDevice");
            _cmdcode = parameters.GetValue<RkBindingCmdType>("BindingCmd");
            _ladoga = parameters.GetValue<RkLadoga>("RkLadoga");
            _connection = parameters.GetValue<IDeviceConnection>("Connection");
            // startProc is async void, so OnDialogOpened returns at its first await while the
            // operation keeps running.
            startProc();
        }
        
        #endregion


        #region Private Methods
        
        private async void startProc()
        {
            try
            {
                // Set before the call so that a completion callback arriving during the await
                // passes the guard in onBindCompleted.
                _isBinding = true;
                switch (_cmdcode)
                {
                    case RkBindingCmdType.Binding:
                        await _ladoga.StartBindDeviceAsync(_device.Address, _device.Type, _connection, bindProgress, onBindCompleted);
                        break;
                    case RkBindingCmdType.RemoveRequest:
                        await _ladoga.RemoveDeviceAsync(Device.Address, _connection, bindProgress, onBindCompleted);
                        break;
                    case RkBindingCmdType.ResetRequest:
                        await _ladoga.AsyncErase(_connection, bindProgress, onBindCompleted);
                        break;
                    default:
                        // An unlisted command throws here and is caught below as a message box.
                        // The dialog then stays open with _isBinding still true.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e)
            {
                // Because startProc is async void, this catch is the only handler for failures in
                // starting or awaiting the operation.
                MessageBox.Show(e.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void onBindCompleted(bool state, string error)
        {
             // Invoke is synchronous, so the library's calling thread waits until the UI thread
             // has shown the message and closed the dialog.
             _dispatcher.Invoke(()=>
             {
                 // The first call clears the flag, so any later completion call returns here
                 // without a second message or close.
                 if (!_isBinding) return;
                 _isBinding = false;
                 Progress = 0;
                 string msg = string.Empty;
                 switch (_cmdcode)
                 {
                     case RkBindingCmdType.Binding:
                         msg = Notifications.BindingCompleted;
                         break;
                     case RkBindingCmdType.RemoveRequest:
                         msg = Notifications.BindingDeviceDeleted;
                         break;
                     case RkBindingCmdType.ResetRequest:
                         msg = Notifications.ErasingCompleted;
                         break;
                     default:
                         break;
                 }
                 // A non-empty error becomes the body, with the success text as the caption. For
                 // example, a failed Binding with error "timeout" shows "timeout" under the
                 // BindingCompleted caption.
                 System.Windows.MessageBox.Show(string.IsNullOrEmpty(error) ? msg : error, msg);
                 // The result is always OK; whether the operation succeeded travels only in the
                 // BindingState parameter.
                 RequestClose?.Invoke(new DialogResult(ButtonResult.OK, new DialogParameters()
                 {
                     {"BindingState", state}
                 }));
             });
        }

        /// <summary>
        /// Called by the library with a percentage and status text. Unlike completion, it sets the
        /// bound properties directly, without going through _dispatcher.
        /// </summary>
        private void bindProgress(int progressPercent, string msg)
        {
            Progress = progressPercent;
            ProgressInfo = msg;
        }

        /// <summary>
        /// While an operation is running, the user must answer Yes before it is stopped and the
        /// dialog closed. Once it has finished, the dialog closes at once.
        /// </summary>
        private async void cancelBinding()
        {
            if (_isBinding)
            {
                if (MessageBox.Show(@"Вы уверены, что хотите остановить процесс?", @"Внимание!",
                        MessageBoxButton.YesNo, MessageBoxImage.Question)!=MessageBoxResult.Yes) return;
                await stopBinding();
            }
            // Closing with null passes no parameters, so BindingState is absent.
            RequestClose?.Invoke(null);
        }

        private async System.Threading.Tasks.Task stopBinding()
        {
            // The stop call runs on the thread pool to keep the UI thread free. The close in
            // cancelBinding happens only after this call returns.
            await System.Threading.Tasks.Task.Run(() => { _ladoga.AsyncStopBindDevice(_connection); });
        }
        #endregion
        
        

    }
}

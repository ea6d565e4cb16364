/*
 * Wraps one SMS command with display strings (keyword, area, TCO and command name) as bindable
 * properties. Each setter goes through Prism's SetProperty, which stores the value and raises
 * PropertyChanged only when it differs from the current one.
 */
using Prism.Mvvm;
using SolsaRio.Configurations.SMS;

namespace SolsaRioControls.Helpers
{
    public class SmsCommandView : BindableBase
    {

        private SMSCommand _smsCommand;
        private string _keyWord;
        private string _areaName;
        private string _tcoName;
        private string _commandName;
        public SMSCommand SmsCommand
        {
            get { return _smsCommand; }
            set { SetProperty(ref _smsCommand, value); }
        }
        public string KeyWord
        {
            get { return _keyWord; }
            set { SetProperty(ref _keyWord, value); }
        }
        public string AreaName
        {
            get { return _areaName; }
            set { SetProperty(ref _areaName, value); }
        }
        public string TcoName
        {
            get { return _tcoName; }
            set { SetProperty(ref _tcoName, value); }
        }
        public string CommandName
        {
            get { return _commandName; }
            set { SetProperty(ref _commandName, value); }
        }

        public SmsCommandView()
        {
            // Going through the property rather than the field starts SmsCommand non-null, so
            // bindings to its members have a source from the start.
            SmsCommand = new SMSCommand();
        }

    }
}

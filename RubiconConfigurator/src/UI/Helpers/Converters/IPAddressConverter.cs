using System;
using System.Globalization;
using System.Net;
using System.Windows.Data;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    /// <summary>
    /// Edits an IPAddress as text; text that is not an address is refused (the old address stays).
    /// </summary>
    class IPAddressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IPAddress.TryParse(value as string, out var address) ? address : Binding.DoNothing;
        }
    }
}

/*
 * Shows a progress bar only while its bound value is a double above zero, collapsing it for null,
 * zero or negative values; a non-double value throws on unboxing, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    class ProgressBarVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && (double)value > 0) return Visibility.Visible;
            return Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

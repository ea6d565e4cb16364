/*
 * A WPF value converter that turns a bound double into a fixed-pixel GridLength for grid widths,
 * and turns a GridLength back into its number; null passes through as null both ways.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    class GridWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? null : (object) new GridLength((double) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The nullable cast throws if the value is neither null nor a GridLength, and star or
            // auto widths return only their numeric Value, e.g. 2* comes back as 2.
            var gl = (GridLength?) value;
            return gl?.Value;
        }
    }
}

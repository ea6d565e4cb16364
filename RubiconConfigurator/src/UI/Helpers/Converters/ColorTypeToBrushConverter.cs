/*
 * One-way converter that maps a log event's colour category to a fixed brush. A null value gives a
 * transparent row, and any category without a case gives a white one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    /// <summary>
    /// Turns a log event's colour category (RubiconLogEvent.Background, a ColorType as uint) into the
    /// row background of the log viewer.
    /// </summary>
    class ColorTypeToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no value, the row stays transparent so whatever is behind it shows through.
            if (value == null)
                return Brushes.Transparent;

            // The value is unboxed as uint before the cast, so a boxed int here would throw
            // InvalidCastException.
            switch ((ColorType)(uint)value)
            {
                case ColorType.COLOR_FIRE:
                    return Brushes.LightCoral;
                case ColorType.COLOR_ALARM:
                    return Brushes.Orange;
                case ColorType.COLOR_NOT_READY:
                    return Brushes.Khaki;
                case ColorType.COLOR_FAULT:
                    return Brushes.Yellow;
                case ColorType.COLOR_BYPASS:
                    return Brushes.LightGray;
                case ColorType.COLOR_ON:
                    return Brushes.LightSkyBlue;
                case ColorType.COLOR_TECH:
                    return Brushes.Plum;
                case ColorType.COLOR_ARMED:
                    return Brushes.LightGreen;
                case ColorType.COLOR_COMMAND:
                    return Brushes.LightCyan;
                // Any ColorType value not listed above gets a plain white row.
                default:
                    return Brushes.White;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Brushes are never mapped back to categories.
            throw new NotSupportedException();
        }
    }
}

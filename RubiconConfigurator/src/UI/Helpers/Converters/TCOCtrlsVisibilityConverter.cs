/*
 * A WPF value converter whose Convert and ConvertBack both throw NotSupportedException, so any
 * binding that routes a value through it, in either direction, raises that exception instead of
 * producing a visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SolsaRio.Configurations.Areas;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    class TCOCtrlsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * One-way converter that shows a CMDCODE as its name text, using the GetString extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    /// <summary>
    /// Shows a command code by its name (CMDCODE.GetString).
    /// </summary>
    class CmdCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, null included, is returned unchanged, so the binding shows it as it
            // is.
            return value is CMDCODE code ? code.GetString() : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Names are never parsed back into codes.
            throw new NotSupportedException();
        }
    }
}

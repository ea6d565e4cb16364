using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    /// <summary>
    /// Shows an enum value by its name from the library (SolsaRio.Extensions.Extensions.GetString for
    /// that enum type); an enum without such a name is shown as is.
    /// </summary>
    class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !value.GetType().IsEnum)
                return value;

            var getString = typeof(SolsaRio.Extensions.Extensions).GetMethods()
                .FirstOrDefault(m => m.Name == "GetString" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == value.GetType());
            return getString?.Invoke(null, new[] { value }) ?? value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

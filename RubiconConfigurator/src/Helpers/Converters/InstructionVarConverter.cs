/*
 * Converts between an ArgumentType and a bool for WPF bindings, using the converter parameter to
 * say which case a bound control stands for. A control given the parameter "constant" reads true
 * only for Constant, and one given "var" reads true only for Variable.
 */
using SolsaRio.Enums;
using SolsaRio.Enums.Script;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RubiconConfigurator.Helpers.Converters
{
    class InstructionVarConverter : IValueConverter
    {
        const string constant = "constant";
        const string var = "var";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null parameter skips the switch and yields false. With a parameter set, a null
            // value fails on the unboxing cast.
            if (parameter != null)
                switch ((ArgumentType)value)
                {
                    case ArgumentType.Constant:
                        if (parameter.ToString().Equals(constant))
                            return true;
                        break;

                    case ArgumentType.Variable:
                        if (parameter.ToString().Equals(var))
                            return true;
                        break;
                }

            return false;
        }

        /// <summary>
        /// Only a true value from the "var" control gives Variable. Every other case gives
        /// Constant, including false from "var", true from "constant" and a null parameter. For
        /// example, unchecking the "var" control sends false and so yields Constant.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bool cast is reached only after both parameter checks pass, because && stops
            // early.
            if (parameter != null && parameter.ToString().Equals(var) && (bool)value)
                return ArgumentType.Variable;

            return ArgumentType.Constant;
        }

    }
}

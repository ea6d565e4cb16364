/*
 * Turns a MessageBoxIcon value into a WPF image of the matching Windows system icon, for a
 * dialog's bound icon. Only Error, Question, Warning and Information give an image; these also
 * cover their aliases such as Hand or Asterisk, which share their values. Any other value,
 * including null or an input of another type, gives null. Converting back is refused.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace RubiconConfigurator.UI.Helpers.Converters
{
    /// <summary>
    /// Gives the system image of a message box icon; MessageBoxIcon.None gives no image.
    /// </summary>
    class MessageBoxIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Icon icon;
            // The as-cast yields null for null or for a value of another type, so such input
            // reaches default instead of throwing.
            switch (value as MessageBoxIcon?)
            {
                case MessageBoxIcon.Error:
                    icon = SystemIcons.Error;
                    break;
                case MessageBoxIcon.Question:
                    icon = SystemIcons.Question;
                    break;
                case MessageBoxIcon.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case MessageBoxIcon.Information:
                    icon = SystemIcons.Information;
                    break;
                default:
                    return null;
            }

            // Int32Rect.Empty takes the whole icon and FromEmptyOptions keeps its own size.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The image is display-only, so there is no icon value to recover from it.
            throw new NotSupportedException();
        }
    }
}

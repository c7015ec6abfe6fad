/*
 * Blanks out a zero count in a one-way binding and shows any other value as its text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class ZeroIntToEmptyStringConverter : IValueConverter
    {
        /// <summary>
        /// Shows nothing for 0 or null, and the number's text otherwise.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int is tested for zero, so a long or double 0 shows "0". A negative int
            // such as -3 shows "-3".
            return value is int number && number == 0 ? string.Empty : value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

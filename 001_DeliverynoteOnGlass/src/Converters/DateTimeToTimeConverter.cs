/*
 * Turns a bound DateTime into 24-hour clock text for one-way display.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class DateTimeToTimeConverter : IValueConverter
    {
        /// <summary>
        /// Formats a DateTime as "HH:mm"; null or a non-DateTime gives "".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // HH counts 0 to 23, so half past two in the afternoon gives "14:30". Seconds are cut
            // off, not rounded: 14:30:59 also shows "14:30".
            return value is DateTime dateTime ? dateTime.ToString("HH:mm") : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

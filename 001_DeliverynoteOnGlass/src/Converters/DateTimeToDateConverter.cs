/*
 * Turns a bound DateTime into day-month-year text for one-way display.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class DateTimeToDateConverter : IValueConverter
    {
        /// <summary>
        /// Formats a DateTime as "dd.MM.yyyy"; null or a non-DateTime gives "".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A DateTime? that has a value arrives boxed as a DateTime and formats. Day and month
            // are padded to two digits, the year to four.
            return value is DateTime dateTime ? dateTime.ToString("dd.MM.yyyy") : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

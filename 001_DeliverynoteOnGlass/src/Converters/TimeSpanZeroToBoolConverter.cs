using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class TimeSpanZeroToBoolConverter : IValueConverter
    {
        /// <summary>
        /// True for a non-zero TimeSpan; null, zero or another type gives false. The converter
        /// parameter "invert" negates the result.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool hasTime = value is TimeSpan time && time != TimeSpan.Zero;
            bool invert = string.Equals(parameter as string, "invert", StringComparison.OrdinalIgnoreCase);
            return invert ? !hasTime : hasTime;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class DecimalCommaToPointConverter : IValueConverter
    {
        /// <summary>
        /// Shows the number with a decimal point, whatever the device culture.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts ',' or '.' as decimal separator. Empty text gives 0; a number still being typed
        /// ("1,", "-") or invalid text leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (value as string ?? string.Empty).Trim().Replace(',', '.');
            if (text.Length == 0)
            {
                return 0d;
            }

            if (text.EndsWith(".") || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return Binding.DoNothing;
            }

            return number;
        }
    }
}

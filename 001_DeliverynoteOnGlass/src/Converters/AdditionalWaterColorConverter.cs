/*
 * Colours an additional-water amount: a boxed double or int above 0 gives the ArrivedColor
 * resource, while 0, a negative amount, null or any other type gives PrimaryTextColor; ConvertBack
 * is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class AdditionalWaterColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color fromColor = Color.White;
            Color toColor = Color.Blue;

            // These lookups overwrite the White and Blue starting values, so only the application
            // resources decide the two colours.
            toColor = (Color)Application.Current.Resources["ArrivedColor"];
            fromColor = (Color)Application.Current.Resources["PrimaryTextColor"];

            // Only these exact boxed types match, so a float or decimal amount falls to the
            // default; a double of 0.5 gives ArrivedColor.
            if (value is double)
            {
                double doubleValue = (double)value;
                return doubleValue > 0 ? toColor : fromColor;
            }
            else if (value is int)
            {
                int doubleValue = (int)value;
                return doubleValue > 0 ? toColor : fromColor;
            }
            else
            {
                return fromColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Maps a bool to a button background: true gives the AccentColor resource, and false or any
 * non-bool value gives TertiaryBackgroundColor. Both colours are read from the application
 * resources on every call.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    internal class BoolToButtonBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color appColor = (Color)Application.Current.Resources["AccentColor"];
            Color standardColor = (Color)Application.Current.Resources["TertiaryBackgroundColor"];

            if (value is bool)
            {
                bool val = (bool)value;
                return val ? appColor : standardColor;
            }
            return standardColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

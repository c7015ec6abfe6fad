/*
 * Maps a bool to an icon colour: true gives AccentColor, and false or a non-bool value gives
 * PrimaryTextColor. Both are looked up from the application resources each time Convert runs, and
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    internal class BoolToIconColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color appColor = (Color)Application.Current.Resources["AccentColor"];
            Color standardColor = (Color)Application.Current.Resources["PrimaryTextColor"];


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

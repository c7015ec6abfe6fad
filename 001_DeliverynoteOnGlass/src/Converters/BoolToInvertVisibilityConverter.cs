using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class BoolToInvertVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Visible when the value is false. Unlike BoolToInvertBoolConverter, null or a non-bool
        /// counts as false and so shows the target.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool boolValue && boolValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

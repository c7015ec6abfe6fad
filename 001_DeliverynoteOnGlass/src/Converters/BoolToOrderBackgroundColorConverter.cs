using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class BoolToOrderBackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// The current transport order (true) gets HighlightedBackgroundColor, the others
        /// TertiaryBackgroundColor. A missing resource key throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value is bool isFirst && isFirst ? "HighlightedBackgroundColor" : "TertiaryBackgroundColor";
            return (Color)Application.Current.Resources[key];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

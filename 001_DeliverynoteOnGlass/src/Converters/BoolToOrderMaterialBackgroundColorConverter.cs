using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class BoolToOrderMaterialBackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// A chosen material row (true) gets HighlightedBackgroundColor; otherwise the row stays
        /// transparent so the list background shows.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isChosen && isChosen)
            {
                return (Color)Application.Current.Resources["HighlightedBackgroundColor"];
            }

            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

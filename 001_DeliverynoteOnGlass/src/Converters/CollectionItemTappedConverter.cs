using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class CollectionItemTappedConverter : IValueConverter
    {
        /// <summary>
        /// Passes the tapped item of an ItemTapped event, or the first selected item of a
        /// SelectionChanged event, on as the command parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ItemTappedEventArgs tapped)
            {
                return tapped.Item;
            }

            return (value as SelectionChangedEventArgs)?.CurrentSelection.FirstOrDefault();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

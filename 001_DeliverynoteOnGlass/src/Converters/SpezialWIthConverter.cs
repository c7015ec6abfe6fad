using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class SpezialWIthConverter : IValueConverter
    {
        private const double SideButtonSize = 30;

        /// <summary>
        /// The bound size less the 30 px of the button beside it (the QR-scan button on the login
        /// page). An unmeasured or too small size gives -1, which leaves the request unset.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double size && size > SideButtonSize)
            {
                return size - SideButtonSize;
            }

            return -1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

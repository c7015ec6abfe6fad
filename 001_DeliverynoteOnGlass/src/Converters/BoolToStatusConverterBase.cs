using System;
using System.Globalization;
using DeliverynoteOnGlass.Resources;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    /// <summary>
    /// Base of the status converters: maps a bool to one of two values; null or a non-bool counts
    /// as false.
    /// </summary>
    public abstract class BoolToStatusConverterBase : IValueConverter
    {
        protected abstract object Convert(bool value);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value is bool boolValue && boolValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The translation of the resource key, or the key itself when it has none.
        /// </summary>
        protected static string Text(string key)
        {
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
        }

        /// <summary>
        /// A colour of the current theme; a missing key throws.
        /// </summary>
        protected static Color ThemeColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }
    }
}

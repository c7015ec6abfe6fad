using System;
using System.Globalization;
using DeliverynoteOnGlass.Resources;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class EnumTranslationConverter : IValueConverter
    {
        /// <summary>
        /// Looks up the enum member name as a resource key, like ToLocalizedText. Null gives "", and
        /// a member without a translation shows its name.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var name = value.ToString();
            return AppResources.ResourceManager.GetString(name, AppResources.Culture) ?? name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

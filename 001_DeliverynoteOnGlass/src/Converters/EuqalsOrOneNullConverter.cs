using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class EuqalsOrOneNullConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects [first, second, singleText, combinedText]: gives singleText when first and second
        /// are equal or one of them is null or empty, otherwise combinedText.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool oneNull = string.IsNullOrEmpty(values[0]?.ToString()) || string.IsNullOrEmpty(values[1]?.ToString());
            return oneNull || Equals(values[0], values[1]) ? values[2] : values[3];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

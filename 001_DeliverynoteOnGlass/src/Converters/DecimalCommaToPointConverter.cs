using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class DecimalCommaToPointConverter : IValueConverter
    {
        private string _typedText;
        private double _typedValue;

        /// <summary>
        /// Shows the number with a decimal point, whatever the device culture. While the number is
        /// the one just typed, the typed text is kept, so "4," or "4,0" is not rewritten to "4"
        /// in mid-entry.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (_typedText != null && value is double number && number == _typedValue)
            {
                return _typedText;
            }

            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts ',' or '.' as decimal separator. Empty text gives 0; text that is no number
        /// leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string ?? string.Empty;
            double number = 0;
            if (text.Trim().Length > 0 && !double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return Binding.DoNothing;
            }

            _typedText = text;
            _typedValue = number;
            return number;
        }
    }
}

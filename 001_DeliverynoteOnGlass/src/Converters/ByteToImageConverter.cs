using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class ByteToImageConverter : IValueConverter
    {
        /// <summary>
        /// Turns image bytes (e.g. a signature PNG) into an image source; null or empty gives no image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte[] bytes && bytes.Length > 0)
            {
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

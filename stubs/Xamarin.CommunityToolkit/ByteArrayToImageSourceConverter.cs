// Stand-in for Xamarin.CommunityToolkit: ByteArrayToImageSourceConverter, image bytes to an ImageSource.
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not byte[] gives null here; the toolkit throws ArgumentException
            // for it.
            return value is byte[] bytes ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

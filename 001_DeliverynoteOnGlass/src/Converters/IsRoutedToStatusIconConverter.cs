using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class IsRoutedToStatusIconConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A routed note shows the map-marker icon, otherwise none.
        /// </summary>
        protected override object Convert(bool value)
        {
            return value ? ImageSource.FromFile("map_marker.png") : null;
        }
    }
}

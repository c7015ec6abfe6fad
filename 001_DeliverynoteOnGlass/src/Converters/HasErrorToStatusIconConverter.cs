using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class HasErrorToStatusIconConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A note with an error shows the alert icon, otherwise none.
        /// </summary>
        protected override object Convert(bool value)
        {
            return value ? ImageSource.FromFile("alert.png") : null;
        }
    }
}

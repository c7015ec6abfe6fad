using Xamarin.Forms;

namespace DeliverynoteOnGlass.Converters
{
    public class SignatureDoneToStatusIconConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A signed note shows the "done" icon, otherwise the signatures icon; the paths come from the resources.
        /// </summary>
        protected override object Convert(bool value)
        {
            return ImageSource.FromFile(Text(value ? "ImageSourceDone" : "ImageSourceSignatures"));
        }
    }
}

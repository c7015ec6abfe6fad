/*
 * Maps a signature state, or raw signature bytes, to a color taken from the application's resource
 * dictionary by one of three fixed keys. These resources must exist in
 * Application.Current.Resources and hold Color values, because each method casts the lookup result
 * directly.
 */
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Helpers
{
    public class SignatureStatusColorHelper
    {
        public const string COLOR_RESOURCE_MAY_NOT_SIGNED = "MayNotSignColor";
        public const string COLOR_RESOURCE_SIGNED = "SignedColor";
        public const string COLOR_RESOURCE_NOT_SIGNED = "NotSignedColor";

        public static Color GetSignatureStatusColor(SignatureStatus status)
        {
            switch (status)
            {
                case SignatureStatus.MayNotSign:
                    return (Color)Application.Current.Resources[COLOR_RESOURCE_MAY_NOT_SIGNED];

                case SignatureStatus.Signed:
                    return (Color)Application.Current.Resources[COLOR_RESOURCE_SIGNED];

                case SignatureStatus.NotSigned:
                    return (Color)Application.Current.Resources[COLOR_RESOURCE_NOT_SIGNED];

                // Any status not listed above is shown with the not-signed color.
                default:
                    return (Color)Application.Current.Resources[COLOR_RESOURCE_NOT_SIGNED];
            }
        }

        /// <summary>
        /// A null or zero-length byte array counts as not signed, and any non-empty array counts as
        /// signed. The content is never inspected.
        /// </summary>
        public static Color GetSignatureStatusColor(byte[] signature)
        {
            if (signature == null || signature.Length == 0) return (Color)Application.Current.Resources[COLOR_RESOURCE_NOT_SIGNED];
            return (Color)Application.Current.Resources[COLOR_RESOURCE_SIGNED];
        }
    }
}

// Stand-in for Xamarin.Controls.SignaturePad.Forms: the image formats of a signature.
namespace SignaturePad.Forms
{
    public enum SignatureImageFormat
    {
        Png,
        Jpeg
    }
}

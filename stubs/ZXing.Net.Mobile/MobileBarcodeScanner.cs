// Stand-in for ZXing.Net.Mobile: MobileBarcodeScanner; in place of the camera it decodes the QR code in the image file the host names.
using System.Collections.Generic;
using System.Threading.Tasks;
using SkiaSharp;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        /// <summary>The PNG or JPEG file the camera sees (set by the host's scan command).</summary>
        public static string ImagePath { get; set; }

        public string TopText { get; set; }
        public string BottomText { get; set; }
        public string CancelButtonText { get; set; }
        public string FlashButtonText { get; set; }
        public string CameraUnsupportedMessage { get; set; }

        /// <summary>The QR code in <see cref="ImagePath"/>, or null when no path is set or nothing decodes.</summary>
        public Task<Result> Scan()
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(ImagePath))
                {
                    return null;
                }

                using (var decoded = SKBitmap.Decode(ImagePath))
                using (var bitmap = decoded?.Copy(SKColorType.Bgra8888))
                {
                    if (bitmap == null)
                    {
                        return null;
                    }

                    var reader = new BarcodeReaderGeneric();
                    reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE };
                    reader.Options.TryHarder = true;
                    return reader.Decode(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                }
            });
        }
    }
}

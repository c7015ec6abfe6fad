using System.Threading.Tasks;
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;
using ZXing.Mobile;

[assembly: Dependency(typeof(DeliverynoteOnGlass.Service.QrScanningService))]

namespace DeliverynoteOnGlass.Service
{
    /// <summary>
    /// Scans with the scanner the caller set up; the text of the code, or null when nothing was
    /// scanned.
    /// </summary>
    public class QrScanningService : IQrScanningService
    {
        public async Task<string> ScanAsync(MobileBarcodeScanner scanner)
        {
            var result = await scanner.Scan();

            return result?.Text;
        }
    }
}

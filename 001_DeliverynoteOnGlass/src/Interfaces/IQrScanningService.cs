/*
 * Runs a scan with a given ZXing MobileBarcodeScanner and returns the result as a string.
 */
using System.Threading.Tasks;
using ZXing.Mobile;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IQrScanningService
    {
        Task<string> ScanAsync(MobileBarcodeScanner scanner);
    }
}

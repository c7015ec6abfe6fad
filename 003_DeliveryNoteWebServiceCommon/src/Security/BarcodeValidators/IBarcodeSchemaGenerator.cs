/*
 * Asynchronously builds a barcode string from a dictionary of named string values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DeliveryNoteWebService.Common.Security.BarcodeValidators {
  public interface IBarcodeSchemaGenerator {
    Task<string> GetBarcodeAsStringAsync(Dictionary<string, string> data);
  }
}

/*
 * Asynchronously checks a value against a given regular expression, returning a ValidationResult.
 */
using System.Threading.Tasks;

namespace DeliveryNoteWebService.Common.Security.BarcodeValidators {
  public interface IRegexValidator {
    Task<ValidationResult> ValidateRegexAsync(string regex, string valueToCheck);
  }
}

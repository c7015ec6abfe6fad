/*
 * Reads App, User and Pass fields from a barcode by running the given pattern over the text and
 * splitting each match at its first [ into a name and a value. Only those three names are kept,
 * compared case-insensitively. The result fails unless all three are found; otherwise it carries
 * the name-to-value dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DeliveryNoteWebService.Common.Security.BarcodeValidators
{
    public class SimpleBarcodeValidator : IRegexValidator
    {
        public async Task<ValidationResult> ValidateRegexAsync(string regex, string valueToCheck)
        {
            var resultObjects = new Dictionary<string, string>();
            var matches = new Regex(regex, RegexOptions.IgnoreCase);
            foreach (Match match in matches.Matches(valueToCheck))
            {
                if (!String.IsNullOrEmpty(match.Value))
                {
                    // A count of 2 keeps any later [ inside the value, so App[a[b gives App and
                    // a[b.
                    var splitArray = match.Value.Split(new[] { '[' }, 2);
                    if (splitArray.Length < 2)
                    {
                        return ValidationResult.Create("BarcodeValidator_Error");
                    }

                    if (splitArray[0].ToLower() == "app")
                    {
                        // The dictionary compares keys with case, so a repeated name in the same
                        // case makes Add throw, while App and APP are both kept.
                        resultObjects.Add(splitArray[0], splitArray[1]);
                    }

                    if (splitArray[0].ToLower() == "user")
                    {
                        resultObjects.Add(splitArray[0], splitArray[1]);
                    }

                    if (splitArray[0].ToLower() == "pass")
                    {
                        resultObjects.Add(splitArray[0], splitArray[1]);
                    }
                }
            }

            var foundKeys = new HashSet<string>(resultObjects.Keys, StringComparer.OrdinalIgnoreCase);
            if (!foundKeys.Contains("app") || !foundKeys.Contains("user") || !foundKeys.Contains("pass"))
            {
                return ValidationResult.Create("BarcodeValidator_Error");
            }

            return ValidationResult.Create(true, resultObjects);
        }
    }
}

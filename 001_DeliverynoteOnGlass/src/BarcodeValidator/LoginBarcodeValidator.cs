/*
 * Turns a scanned login barcode into app, user and pass values. ValidateBarcodeAsync decrypts the
 * text with Enigma, and ValidateRegexAsync splits each regex match into a key and a value. The
 * caller then requires exactly three entries and an app entry naming this app's package. Every
 * failure path returns the translated BarcodeValidator_Error text.
 */
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.Security;
using DeliveryNoteWebService.Common.Security.BarcodeValidators;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.BarcodeValidator
{
    public class LoginBarcodeValidator
    {
        private readonly Enigma _enigma;
        private readonly ILocalizationManager _localizationManager;
        private readonly IAppInformation _appInfo;

        public LoginBarcodeValidator(Enigma enigma, ILocalizationManager localizationManager, IAppInformation appInfo)
        {
            _enigma = enigma;
            _localizationManager = localizationManager;
            _appInfo = appInfo;
        }

        /// <summary>
        /// Each non-empty match must have the form key[value. No await runs here, so the task
        /// completes synchronously.
        /// </summary>
        async Task<ValidationResult> ValidateRegexAsync(string regex, string valueToCheck)
        {
            var resultDict = new Dictionary<string, string>();

            var rg = new Regex(regex, RegexOptions.IgnoreCase);
            var matches = rg.Matches(valueToCheck);

            foreach (Match item in matches)
            {
                if (!string.IsNullOrEmpty(item.Value))
                {
                    // The value is everything after the first "[", so a "[" inside it stays.
                    var parts = item.Value.Split(new[] { '[' }, 2);
                    // A single match without "[" rejects the whole barcode instead of being
                    // skipped; the caller replaces this untranslated key with the translated text.
                    if (parts.Length < 2)
                        return ValidationResult.Create("BarcodeValidator_Error", null);

                    // Keys keep their scanned casing, so "App" and "app" become two entries, while
                    // an exact repeat makes Add throw into the caller's catch.
                    if (parts[0].ToLower() == "app")
                        resultDict.Add(parts[0], parts[1]);

                    if (parts[0].ToLower() == "user")
                        resultDict.Add(parts[0], parts[1]);

                    if (parts[0].ToLower() == "pass")
                        resultDict.Add(parts[0], parts[1]);
                }
            }

            // Keys other than app, user and pass are dropped here, and the caller's count check
            // catches missing ones.
            return ValidationResult.Create(true, resultDict);
        }

        public async Task<LoginBarcodeValidationResult> ValidateBarcodeAsync(BarcodeType barcodeType, string barcodeResult)
        {
            try
            {
                var decodedBarCode = _enigma.DecryptString(barcodeResult);

                var checkResult = await ValidateRegexAsync(barcodeType.Regex, decodedBarCode);

                if(!checkResult.IsValid)
                    return LoginBarcodeValidationResult.Create(_localizationManager.GetTranslation("BarcodeValidator_Error"), checkResult.ResultObjects);

                if (checkResult.ResultObjects != null)
                {
                    // A null dictionary skips this check; otherwise exactly three entries are
                    // required, for example one each of app, user and pass.
                    if (checkResult.ResultObjects.Count < 3 
                        || checkResult.ResultObjects.Count > 3)
                        return LoginBarcodeValidationResult.Create(_localizationManager.GetTranslation("BarcodeValidator_Error"), checkResult.ResultObjects);
                }

                var packageTag = checkResult.ResultObjects?.FirstOrDefault(x => x.Key.ToLower() == "app");

                if (!packageTag.HasValue)
                    return LoginBarcodeValidationResult.Create(_localizationManager.GetTranslation("BarcodeValidator_Error"), checkResult.ResultObjects);

                // The comparison ignores case, so an app value of ABC matches a package name abc;
                // both outcomes keep the parsed dictionary.
                return 
                        packageTag?.Value.ToLower() == _appInfo.PackageName.ToLower() ? 
                            LoginBarcodeValidationResult.Create(checkResult.ResultObjects) :
                            LoginBarcodeValidationResult.Create(_localizationManager.GetTranslation("BarcodeValidator_Error"), checkResult.ResultObjects);
            }
            catch
            {
                // Any exception, whether from decryption, a repeated key or elsewhere, yields the
                // error without parsed values.
                return LoginBarcodeValidationResult.Create(_localizationManager.GetTranslation("BarcodeValidator_Error"));
            }
        }
    }
}

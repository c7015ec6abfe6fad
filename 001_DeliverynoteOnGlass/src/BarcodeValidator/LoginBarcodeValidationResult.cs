/*
 * Extends the shared barcode ValidationResult for login codes: it exposes the app, user and pass
 * entries of ResultObjects as properties, and its factories return this derived type.
 */
using DeliveryNoteWebService.Common.Security.BarcodeValidators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass.BarcodeValidator
{
    public class LoginBarcodeValidationResult : ValidationResult
    {
        /// <summary>
        /// Keys match regardless of case. With no matching key, FirstOrDefault yields a default
        /// pair whose Value is null, and a null dictionary also gives null.
        /// </summary>
        public string PackageName => ResultObjects?.FirstOrDefault(x => x.Key.ToLower() == "app").Value;
        public string UserName => ResultObjects?.FirstOrDefault(x => x.Key.ToLower() == "user").Value;
        public string Password => ResultObjects?.FirstOrDefault(x => x.Key.ToLower() == "pass").Value;

        /// <summary>
        /// Failure result: sets the translated message and keeps any parsed values, without setting
        /// IsValid.
        /// </summary>
        public new static LoginBarcodeValidationResult Create(string translatedErrorMessage,Dictionary<string, string> resultObjects = null)
            => new LoginBarcodeValidationResult
            {
                ErrorMessage = translatedErrorMessage,
                ResultObjects = resultObjects
            };

        /// <summary>
        /// Success result: IsValid is true and the parsed values are kept.
        /// </summary>
        public new static LoginBarcodeValidationResult Create(Dictionary<string, string> resultObjects)
            => new LoginBarcodeValidationResult
            {
                IsValid = true,
                ResultObjects = resultObjects
            };
    }
}

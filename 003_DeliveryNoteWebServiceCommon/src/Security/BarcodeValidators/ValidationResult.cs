/*
 * Carries the outcome of a barcode validation: a validity flag, an optional error message and
 * optional result values. Instances are built through the two static factories, since the setters
 * are protected.
 */
using System.Collections.Generic;

namespace DeliveryNoteWebService.Common.Security.BarcodeValidators
{
    public class ValidationResult
    {
        public bool IsValid { get; protected set; }

        public string ErrorMessage { get; protected set; }

        public Dictionary<string, string> ResultObjects { get; protected set; }

        public static ValidationResult Create(bool isBarcodeValid, Dictionary<string, string> resultObjects = null)
        {
            return new ValidationResult { IsValid = isBarcodeValid, ResultObjects = resultObjects };
        }

        /// <summary>
        /// Always marks the result invalid; the bool overload leaves ErrorMessage null.
        /// </summary>
        public static ValidationResult Create(string errorMessage, Dictionary<string, string> resultObjects = null)
        {
            return new ValidationResult { IsValid = false, ErrorMessage = errorMessage, ResultObjects = resultObjects };
        }
    }
}

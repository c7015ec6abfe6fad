/*
 * Pairs each known barcode format's regex with the validator that reads its matches.
 */
namespace DeliveryNoteWebService.Common.Security.BarcodeValidators
{
    public sealed class BarcodeType
    {
        private BarcodeType(string regex, IRegexValidator validator)
        {
            this.Regex = regex;
            this.Validator = validator;
        }

        public string Regex { get; }
        public IRegexValidator Validator { get; }

        /// <summary>
        /// Each match runs up to a ] that comes before App[, User[ or Pass[, or that ends the text.
        /// </summary>
        public static BarcodeType SimpleAppBarcode = new BarcodeType(@"([A-Za-z]+\[.*?)(?=\](?:App|User|Pass)\[|\]$)", new SimpleBarcodeValidator());
    }
}

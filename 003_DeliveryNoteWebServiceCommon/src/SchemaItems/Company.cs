using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Firma wieder.
    /// </summary>
    [JsonObject("Firma")]
    public class Company
    {
        /// <summary>
        /// Ruft die Firmennummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Nr")]
        public string No { get; set; }

        /// <summary>
        /// Ruft den Firmennamen ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Firmenname")]
        public string Name { get; set; }

        /// <summary>
        /// Ruft die Zeile 1 der Adresse ab oder legt sie fest.
        /// </summary>
        [JsonProperty("AdrZeile1")]
        public string AddressLine1 { get; set; }

        /// <summary>
        /// Ruft den Strassenname ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Strasse")]
        public string Street { get; set; }
    }
}

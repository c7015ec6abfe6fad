using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Firmenort wieder.
    /// </summary>
    [JsonObject("FirmaOrt")]
    public class CompanyLocation
    {
        /// <summary>
        /// Ruft die Postleitzahl ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Plz")]
        public string ZipCode { get; set; }

        /// <summary>
        /// Ruft die Ortsbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Bez")]
        public string Name { get; set; }
    }
}

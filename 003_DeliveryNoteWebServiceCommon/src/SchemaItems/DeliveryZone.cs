using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Beladezone wieder.
    /// </summary>
    [JsonObject("AuftragBeladeStelle")]
    public class DeliveryZone
    {
        /// <summary>
        /// Ruft die Beladezonennummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Nr")]
        public string No { get; set; }

        /// <summary>
        /// Ruft die Beladezonenbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Bez")]
        public string Name { get; set; }
    }
}

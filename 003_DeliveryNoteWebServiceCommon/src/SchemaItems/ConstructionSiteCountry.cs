using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Baustellenlandschema wieder.
    /// </summary>
    [JsonObject("BaustelleLand")]
    public class ConstructionSiteCountry
    {
        /// <summary>
        /// Ruft den Landnamen ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Laendername")]
        public string Name { get; set; }

        /// <summary>
        /// Ruft den Ländercode ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Laendercode")]
        public string Code { get; set; }

        /// <summary>
        /// Ruft die Länderkurzbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Laenderkuerzel")]
        public string ShortName { get; set; }

        /// <summary>
        /// Ruft das KFZ-Kennzeichen ab oder legt es fest.
        /// </summary>
        [JsonProperty("KfzKennzeichen")]
        public string VehiclePlate { get; set; }
    }
}

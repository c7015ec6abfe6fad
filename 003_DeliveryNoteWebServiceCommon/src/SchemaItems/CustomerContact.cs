using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema vom Ansprechpartner Kunde wieder.
    /// </summary>
    [JsonObject("AnsprechpartnerKunde")]
    public class CustomerContact
    {
        /// <summary>
        /// Ruft den Ansprechpartnername ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Ruft die Telefonnummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Telefon")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Ruft die Herkunftstyp ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumHerkunft")]
        public string OriginType { get; set; }

        /// <summary>
        /// Ruft die Hekunftsbeschreibung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextHerkunft")]
        public string OriginTypeDescription { get; set; }
    }
}

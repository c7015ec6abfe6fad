using Newtonsoft.Json;


namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema vom Ansprechpartner Baustelle wieder.
    /// </summary>
    [JsonObject("AnsprechpartnerBaustelle")]
    public class ConstructionSiteContact
    {
        /// <summary>
        /// Ruft den Ansprechpartnername ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Ruft die Position ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Funktion")]
        public string Position { get; set; }

        /// <summary>
        /// Ruft die Telefonnummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Telefon")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Ruft die EMail-Adresse ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EMail")]
        public string Email { get; set; }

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

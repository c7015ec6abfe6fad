using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Meta Daten wieder.
    /// </summary>
    [JsonObject("AuftragMetaDaten")]
    public class MetaData
    {
        /// <summary>
        /// Ruft den Mutation Typ ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("EnumMutation")]
        public string EnumMutation { get; set; }

        /// <summary>
        /// Ruft die Mutation Beschreibung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextMutation")]
        public string TextMutation { get; set; }
    }
}

/*
 * Maps one contact attached to an order onto German JSON keys, keeping every value, including the
 * Enum and Text pairs for origin and contact type, as a plain string.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("AnsprechpartnerAuftrag")]
    public class OrderContact
    {
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Telefon")]
        public string PhoneNumber { get; set; }
        [JsonProperty("Mobil")]
        public string CellPhoneNumber { get; set; }
        [JsonProperty("EMail")]
        public string Email { get; set; }
        /// <summary>
        /// The origin code and its text come from two keys and are stored side by side without any
        /// check that they match.
        /// </summary>
        [JsonProperty("EnumHerkunft")]
        public string OriginType { get; set; }
        [JsonProperty("TextHerkunft")]
        public string OriginTypeDescription { get; set; }
        [JsonProperty("EnumAnsprechpartnerTyp")]
        public string CantactType { get; set; }
        [JsonProperty("TextAnsprechpartnerTyp")]
        public string CantactTypeDescription { get; set; }
    }
}

/*
 * Maps a free info text on an order together with its origin code and text, all as strings.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("AuftragInfoText")]
    public class OrderInfoText
    {
        [JsonProperty("InfoText")]
        public string InfoText { get; set; }
        [JsonProperty("EnumInfoTextHerkunft")]
        public string InfoTextOriginType { get; set; }
        [JsonProperty("TextInfoTextHerkunft")]
        public string InfoTextOriginTypeDescription { get; set; }
        /// <summary>
        /// Bound to IsAnzeigeBeiLadebefehl and kept as text rather than bool.
        /// </summary>
        [JsonProperty("IsAnzeigeBeiLadebefehl")]
        public string IsShownOnLoadingCommand { get; set; }
    }
}

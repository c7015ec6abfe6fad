/*
 * Maps an order's loading point settings to German JSON keys as three strings.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("AuftragBeladeStelle")]
    public class OrderLoadingPoint
    {
        [JsonProperty("Beladeleistung")]
        public string LoadingCapacity { get; set; }
        [JsonProperty("IsAusgewaehlt")]
        public string IsChoosen { get; set; }
        /// <summary>
        /// Sequence is text, so sorting by it directly is lexical: "10" comes before "9" unless it
        /// is parsed first.
        /// </summary>
        [JsonProperty("Reihenfolge")]
        public string Sequence { get; set; }
    }
}

/*
 * Maps an order's vehicle type, number and two names, to the keys Nr, KurzBez and Bez, all as
 * strings.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("AuftragFahrzeugtyp")]
    public class OrderVehicleType
    {
        [JsonProperty("Nr")]
        public string No { get; set; }
        [JsonProperty("KurzBez")]
        public string ShortName { get; set; }
        [JsonProperty("Bez")]
        public string Name { get; set; }
    }
}

/*
 * Maps a sort norm's number and name to the keys Nr and Bez as strings.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("SorteNorm")]
    public class SortNorm
    {
        [JsonProperty("Nr")]
        public string No { get; set; }
        [JsonProperty("Bez")]
        public string Name { get; set; }
    }
}

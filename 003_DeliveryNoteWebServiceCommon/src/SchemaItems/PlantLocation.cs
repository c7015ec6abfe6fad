/*
 * Maps a plant location's postal code and name to the keys Plz and Bez as strings.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("WerkOrt")]
    public class PlantLocation
    {
        [JsonProperty("Plz")]
        public string ZipCode { get; set; }
        [JsonProperty("Bez")]
        public string Name { get; set; }
    }
}

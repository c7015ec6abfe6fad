/*
 * Maps a recipe to German JSON keys, keeping its number, name, two flags and three Enum and Text
 * pairs as strings.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("Rezept")]
    public class Recipe
    {
        [JsonProperty("Nr")]
        public string No { get; set; }
        [JsonProperty("Bez")]
        public string Name { get; set; }
        [JsonProperty("WarmwasserIstVerwendbar")]
        public string HotWaterIsUseable { get; set; }
        [JsonProperty("Erstherstellung")]
        public string InitialProduction { get; set; }
        [JsonProperty("EnumProduktionTyp")]
        public string ProductionType { get; set; }
        [JsonProperty("TextProduktionTyp")]
        public string ProductionTypeDescription { get; set; }
        [JsonProperty("EnumRezeptAuslegung")]
        public string RecipeLayoutType { get; set; }
        [JsonProperty("TextRezeptAuslegung")]
        public string RecipeLayoutTypeDescription { get; set; }
        [JsonProperty("EnumRezeptVerwendbarkeit")]
        public string RecipeUsabilityType { get; set; }
        [JsonProperty("TextRezeptVerwendbarkeit")]
        public string RecipeUsabilityTypeDescription { get; set; }
        /// <summary>
        /// Only the Text key for the consistency method is mapped. Under Newtonsoft.Json's default
        /// handling of unknown members, any matching Enum key in the JSON is dropped when the
        /// recipe is read.
        /// </summary>
        [JsonProperty("TextKonsistenzMessverfahren")]
        public string ConsistencyMeasurementTypeDescription { get; set; }
    }
}

/*
 * Maps one tour to German JSON keys, holding its state, order within a sequence, fixing flags,
 * load quantity and unit as strings. Each Text key here is declared after all the other keys,
 * apart from the Enum key it pairs with.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("Tour")]
    public class Tour
    {
        /// <summary>
        /// The state code. Its text, TourStateDescription, is declared at the end under its own key
        /// and is not derived from this value.
        /// </summary>
        [JsonProperty("EnumTourZustand")]
        public string TourState { get; set; }
        /// <summary>
        /// Sequence and SubSequence are strings, so sorting them directly is lexical: "10" comes
        /// before "2".
        /// </summary>
        [JsonProperty("Reihenfolge")]
        public string Sequence { get; set; }
        [JsonProperty("SubReihenfolge")]
        public string SubSequence { get; set; }
        [JsonProperty("TourIstAufFahrzeugFixiert")]
        public string TourIsFixedToVehicle { get; set; }
        [JsonProperty("TourIstAufZeitFixiert")]
        public string TourIsFixedToTime { get; set; }
        [JsonProperty("ProduzierteMengeGroesserBestellMenge")]
        public string ProducedQuantitySizeOrderQuantity { get; set; }
        /// <summary>
        /// The quantity and its unit code and text come from three separate keys and are not
        /// converted.
        /// </summary>
        [JsonProperty("Lademenge")]
        public string LoadingQuantity { get; set; }
        [JsonProperty("EnumLademengeMasseinheit")]
        public string LoadingQuantityUnit { get; set; }
        [JsonProperty("IsPumiTour")]
        public string IsPumiTour { get; set; }
        [JsonProperty("IsHuckepackTour")]
        public string IsPiggybackTour { get; set; }
        [JsonProperty("TextTourZustand")]
        public string TourStateDescription { get; set; }
        [JsonProperty("TextLademengeMasseinheit")]
        public string LoadingQuantityUnitDescription { get; set; }
    }
}

/*
 * Maps one sort record to German JSON keys: identity, material classes, limits, four
 * post-processing durations, free info lines and Enum and Text pairs for sort kind, delivery note
 * kind, humidity and strength development. All values are strings, so numbers such as densities
 * and cement contents must be parsed by callers, and nothing checks them against each other.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("Sorte")]
    public class Sort
    {
        [JsonProperty("Nr")]
        public string No { get; set; }
        [JsonProperty("KurzBez")]
        public string ShortName { get; set; }
        [JsonProperty("Bez")]
        public string Description { get; set; }
        /// <summary>
        /// A density figure kept as text, so converting a quantity with it requires parsing first.
        /// </summary>
        [JsonProperty("GkSchuettdichteInKgProCbm")]
        public string BulkDensityInKgPerM3 { get; set; }
        [JsonProperty("GroesstKorn")]
        public string LargestGrain { get; set; }
        [JsonProperty("Konsistenzklasse")]
        public string ConsistencyClass { get; set; }
        /// <summary>
        /// Bound to the key Festikgkeitsklasse exactly as spelled here, so JSON using any other
        /// spelling will not fill this property.
        /// </summary>
        [JsonProperty("Festikgkeitsklasse")]
        public string StrengthClass { get; set; }
        /// <summary>
        /// MaxWzGemaessNorm and WzAufLieferschein are separate strings, and nothing checks one
        /// against the other.
        /// </summary>
        [JsonProperty("MaxWzGemaessNorm")]
        public string MaxWaterAddition { get; set; }
        [JsonProperty("WzAufLieferschein")]
        public string WaterAdditiononDeliveryNote { get; set; }
        /// <summary>
        /// The four durations map to four fixed keys numbered 1 to 4 rather than a list, so adding
        /// a fifth needs a new property.
        /// </summary>
        [JsonProperty("NachbearbeitungDauer1")]
        public string PostprocessingTime1 { get; set; }
        [JsonProperty("NachbearbeitungDauer2")]
        public string PostprocessingTime2 { get; set; }
        [JsonProperty("NachbearbeitungDauer3")]
        public string PostprocessingTime3 { get; set; }
        [JsonProperty("NachbearbeitungDauer4")]
        public string PostprocessingTime4 { get; set; }
        /// <summary>
        /// Two minimum cement contents with separate keys, both unparsed.
        /// </summary>
        [JsonProperty("MindestZemGehaltInKgProCbm")]
        public string MinCementContentInKgPerM3 { get; set; }
        [JsonProperty("MindestZemGehaltBeiZsAnrInKgProCbm")]
        public string MinCementContent2InKgPerM3 { get; set; }
        [JsonProperty("IstFremdueberwacht")]
        public string IsExternallyMonitored { get; set; }
        [JsonProperty("ExpositionsKlassenLieferscheinText")]
        public string ExposionClassDeliveryNoteText { get; set; }
        [JsonProperty("Rohdichteklasse")]
        public string BulkDensityClass { get; set; }
        [JsonProperty("Chloridgehaltsklasse")]
        public string ChlorideContentClass { get; set; }
        [JsonProperty("Zusatzinformation1")]
        public string AdditionalInfo1 { get; set; }
        [JsonProperty("Zusatzinformation2")]
        public string AdditionalInfo2 { get; set; }
        /// <summary>
        /// An age in days, still kept as a string.
        /// </summary>
        [JsonProperty("SollpruefalterInTagen")]
        public string ShallProofAgeInDays { get; set; }
        [JsonProperty("EnumSorteArt")]
        public string SortType { get; set; }
        [JsonProperty("TextSorteArt")]
        public string SortTypeDescription { get; set; }
        /// <summary>
        /// Uses the same EnumLieferscheinart and TextLieferscheinart keys as Order, but stores them
        /// under its own property names with its own values.
        /// </summary>
        [JsonProperty("EnumLieferscheinart")]
        public string DeliveyNoteType { get; set; }
        [JsonProperty("TextLieferscheinart")]
        public string DeliveyNoteTypeDescription { get; set; }
        [JsonProperty("EnumFeuchtigkeitsklasse")]
        public string HumidityClassType { get; set; }
        [JsonProperty("TextFeuchtigkeitsklasse")]
        public string HumidityClassTypeDescription { get; set; }
        [JsonProperty("EnumFestigkeitsentwicklung")]
        public string StrengthDevelopmentType { get; set; }
        [JsonProperty("TextFestigkeitsentwicklung")]
        public string StrengthDevelopmentTypeDescription { get; set; }
    }
}

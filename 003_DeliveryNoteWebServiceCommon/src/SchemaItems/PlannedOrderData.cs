/*
 * Maps planning figures for an order to German JSON keys. Each quantity and the status code and
 * text are kept as unparsed strings, so sums or comparisons between them need parsing by the
 * caller.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("AuftragPlanDaten")]
    public class PlannedOrderData
    {
        [JsonProperty("GelieferteMenge")]
        public string DeliveryQuantity { get; set; }
        [JsonProperty("NochZuLadendeMenge")]
        public string QuantityToBeLoaded { get; set; }
        [JsonProperty("GeladeneMenge")]
        public string LoadedQuantity { get; set; }
        [JsonProperty("UnterwegsMenge")]
        public string OnTheWayQuantity { get; set; }
        [JsonProperty("EntladeneMenge")]
        public string DischargedQuantity { get; set; }
        [JsonProperty("LadebefehlMenge")]
        public string LoadCOmmandQuantity { get; set; }
        [JsonProperty("Ueber24UhrMenge")]
        public string OverMidnightQuantity { get; set; }
        [JsonProperty("EnumAuftragsstatus")]
        public string OrderStatusType { get; set; }
        [JsonProperty("TextAuftragsstatus")]
        public string OrderStatusTypeDescription { get; set; }
        /// <summary>
        /// WerkMengenContainer is read as one string. If the JSON holds an object or array here,
        /// Newtonsoft.Json cannot read it into this property and deserialization fails.
        /// </summary>
        [JsonProperty("WerkMengenContainer")]
        public string PlantQuantityContainer { get; set; }
    }
}

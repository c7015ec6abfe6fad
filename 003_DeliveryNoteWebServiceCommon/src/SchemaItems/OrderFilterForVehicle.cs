/*
 * Maps a vehicle filter on an order to German JSON keys, holding all seven values as strings with
 * nothing parsed or validated.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("AuftragFilterAufFahrzeug")]
    public class OrderFilterForVehicle
    {
        [JsonProperty("Sperren")]
        public string Locked { get; set; }
        /// <summary>
        /// From and Til are strings, not DateTime, so no format is enforced and nothing checks
        /// their order.
        /// </summary>
        [JsonProperty("Von")]
        public string From { get; set; }
        [JsonProperty("Bis")]
        public string Til { get; set; }
        /// <summary>
        /// Each bound, From and Til, has its own flag under a separate key.
        /// </summary>
        [JsonProperty("IstVonBenutzerHinzugefuegt")]
        public string IsAddedByUserFrom { get; set; }
        [JsonProperty("IstBisBenutzerHinzugefuegt")]
        public string IsAddedByUserTil { get; set; }
        [JsonProperty("EnumFilterAufFahrzeugHerkunft")]
        public string FilterToVehicleOrigin { get; set; }
        [JsonProperty("TextFilterAufFahrzeugHerkunft")]
        public string FilterToVehicleOriginDescription { get; set; }
    }
}

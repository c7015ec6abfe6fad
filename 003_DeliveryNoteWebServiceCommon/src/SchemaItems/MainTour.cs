/*
 * Wraps one TourOrder under JSON key AuftragDaten, initialized non-null.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    public class MainTour
    {
        [JsonProperty("AuftragDaten")]
        public TourOrder TourOrder { get; set; } = new TourOrder();
    }
}

/*
 * Maps the route from a plant to an unloading point, giving its travel time and distance.
 */
using System;
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("WerkEntladeStelle")]
    public class PlantUnloadingPoint
    {
        /// <summary>
        /// TravelTime is a DateTime, not a TimeSpan, so a duration has to be read out of the time
        /// part, and a missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("Fahrzeit")]
        public DateTime TravelTime { get; set; }
        [JsonProperty("FahrkilometerDerRoute")]
        public string DistanceInKm { get; set; }
    }
}

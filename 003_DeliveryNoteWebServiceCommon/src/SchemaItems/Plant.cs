/*
 * Maps one plant record to German JSON keys, covering address lines, map position, route settings,
 * receipt details, tax and the Enum and Text pairs for toll route, route type and default discount
 * model. Every value is a string, so coordinates, speeds and percentages reach callers unparsed,
 * and the class applies no defaults or ranges.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    [JsonObject("Werk")]
    public class Plant
    {
        [JsonProperty("Nr")]
        public string No { get; set; }
        [JsonProperty("KurzBez")]
        public string ShortName { get; set; }
        [JsonProperty("AdrZeile1")]
        public string AddressLine1 { get; set; }
        [JsonProperty("Strasse")]
        public string Street { get; set; }
        [JsonProperty("WerksfarbeImTourenplan")]
        public string PlantColorInTourPlan { get; set; }
        /// <summary>
        /// Longitude and Latitude are strings, so they must be parsed before any distance or
        /// geofence calculation. Note that the longitude key comes before the latitude key here.
        /// </summary>
        [JsonProperty("Laengengrad")]
        public string Longitude { get; set; }
        [JsonProperty("Breitengrad")]
        public string Latitude { get; set; }
        /// <summary>
        /// The radius stays text as well, with no check that it is positive.
        /// </summary>
        [JsonProperty("GeoFenceRadiusMeter")]
        public string GeoFenceRadiusMeter { get; set; }
        [JsonProperty("LadefehlAutomatischErstellen")]
        public string AutomaicCreationOfLoadingInfo { get; set; }
        /// <summary>
        /// The four route speeds, for each road kind, are separate strings, and nothing here
        /// supplies a value when one is absent.
        /// </summary>
        [JsonProperty("RouteGeschwindigkeitAutobahn")]
        public string RouteSpeedHighway { get; set; }
        [JsonProperty("RouteGeschwindigkeitLandstrasse")]
        public string RouteSpedCountryRoad { get; set; }
        [JsonProperty("RouteGeschwindigkeitStadtgebiet")]
        public string RouteSpeedCity { get; set; }
        [JsonProperty("RouteGeschwindigkeitFaehre")]
        public string RoutSpeedFerry { get; set; }
        /// <summary>
        /// The outbound and return time corrections are kept apart and left unparsed.
        /// </summary>
        [JsonProperty("RouteZeitkorrekturHinfahrt")]
        public string RoutTimeCorrectionOutbound { get; set; }
        [JsonProperty("RouteZeitkorrekturRueckfahrt")]
        public string RoutTimeCorrectionReturn { get; set; }
        [JsonProperty("StandardwerbetextVerwenden")]
        public string UseAdvertisingText { get; set; }
        /// <summary>
        /// These receipt address keys are distinct from AdrZeile1 and Strasse above, so a plant can
        /// carry two different addresses.
        /// </summary>
        [JsonProperty("QuittungAdrZeile1")]
        public string ReceiptAddressLine1 { get; set; }
        [JsonProperty("QuittungAdrZeile2")]
        public string ReceiptAddressLine2 { get; set; }
        [JsonProperty("QuittungStrasse")]
        public string ReceiptStreet { get; set; }
        [JsonProperty("UidNr")]
        public string VatNumber { get; set; }
        /// <summary>
        /// The same key also exists on Order, and each class holds its own copy.
        /// </summary>
        [JsonProperty("SteuersatzInProzent")]
        public string TaxRateInPercent { get; set; }
        /// <summary>
        /// The property shares its key's spelling, but the attribute still decides the JSON name.
        /// </summary>
        [JsonProperty("AvoidAreas")]
        public string AvoidAreas { get; set; }
        [JsonProperty("EnumMautStrecke")]
        public string TollRouteType { get; set; }
        [JsonProperty("TextMautStrecke")]
        public string TollRouteTypeDescription { get; set; }
        [JsonProperty("EnumRoutenTyp")]
        public string RouteType { get; set; }
        [JsonProperty("TextRoutenTyp")]
        public string RouteTypeDescription { get; set; }
        [JsonProperty("EnumStandardRabattModell")]
        public string DiscountModelType { get; set; }
        [JsonProperty("TextStandardRabattModell")]
        public string DiscountModelTypeDescription { get; set; }
    }
}

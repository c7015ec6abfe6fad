/*
 * Describes the JSON of one tour order for Newtonsoft.Json: TourOrder is the root, and the
 * JsonProperty name on each member selects the German key that fills it, from order, tour and
 * vehicle data to site, customer, plant, product and article sections. Every section starts as a
 * new instance, so a key missing from the input leaves an empty object rather than null, while an
 * explicit JSON null replaces it with null. Most leaf values are strings, including quantities,
 * coordinates and flags, so any conversion is left to the callers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
 
namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Root object; JsonObject only sets a schema id, so the keys that decide where data is read
    /// from are the JsonProperty names on the members.
    /// </summary>
    [JsonObject("AuftragDaten")]
    public class TourOrder
    {
        /// <summary>
        /// Newtonsoft's default Auto creation handling fills these pre-created instances in place
        /// rather than swapping in new ones.
        /// </summary>
        [JsonProperty("AuftragMetaDaten")]
        public MetaData MetaData { get; set; } = new MetaData();

        /// <summary>
        /// Tour and order data come from separate keys: Tour here, AuftragTour into TourOrderInfo
        /// and Auftrag into Order.
        /// </summary>
        [JsonProperty("Tour")] 
        public Tour Tour { get; set; } = new Tour();

        /// <summary>
        /// Firma
        /// </summary>
        [JsonProperty("Firma")]
        public Company Company { get; set; } = new Company();

        /// <summary>
        /// The company's location and country are separate sections, not nested inside Company.
        /// </summary>
        [JsonProperty("FirmaOrt")] 
        public CompanyLocation CompanyLocation { get; set; } = new CompanyLocation();

        [JsonProperty("FirmaLand")]
        public CompanyCountry CompanyCountry { get; set; } = new CompanyCountry();

        /// <summary>
        /// Auftrag for Tour
        /// </summary>
        [JsonProperty("AuftragTour")]
        public TourOrderInfo TourOrderInfo { get; set; } = new TourOrderInfo();

        /// <summary>
        /// Auftrag
        /// </summary>
        [JsonProperty("Auftrag")]
        public Order Order { get; set; } = new Order();

        /// <summary>
        /// Kontakt zu Auftrag
        /// </summary>
        [JsonProperty("AnsprechpartnerAuftrag")]
        public List<OrderContact> OrderContacts { get; set; } = new List<OrderContact>();

        /// <summary>
        /// AuftragFahrzeugtyp
        /// Vom Auftrag
        /// </summary>
        [JsonProperty("AuftragFahrzeugtyp")]
        public OrderVehicleType OrderVehicleType { get; set; } = new OrderVehicleType();

        /// <summary>
        /// FahrzeugFahrzeugtyp
        /// Vom Fahrzeug
        /// </summary>
        [JsonProperty("FahrzeugFahrzeugtyp")]
        public VehicleType VehicleType { get; set; } = new VehicleType();

        /// <summary>
        /// Fahrzeuge
        /// </summary>
        [JsonProperty("Fahrzeug")]
        public Vehicle Vehicle { get; set; } = new Vehicle();

        /// <summary>
        /// Fahrer
        /// </summary>
        [JsonProperty("Fahrer")]
        public VehicleDriver VehicleDriver { get; set; } = new VehicleDriver();

        /// <summary>
        /// FahrzeugKonfiguration
        /// </summary>
        [JsonProperty("FahrzeugKonfiguration")]
        public VehicleConfiguration VehicleConfiguration { get; set; } = new VehicleConfiguration();

        /// <summary>
        /// Werk zu Menge, Artikel
        /// </summary>
        [JsonProperty("Werk")]
        public Plant Plant { get; set; } = new Plant();

        /// <summary>
        /// Filled from the Anlage key, separate from the Werk section above.
        /// </summary>
        [JsonProperty("Anlage")]
        public Installation Installation { get; set; } = new Installation();


        [JsonProperty("WerkOrt")]
        public PlantLocation PlantLocation { get; set; } = new PlantLocation();

        /// <summary>
        /// The EntladeStelle key fills UnloadingPoint; the id on that type's attribute differs, but
        /// only the property name here decides the key.
        /// </summary>
        [JsonProperty("EntladeStelle")]
        public UnloadingPoint UnloadingPoint { get; set; } = new UnloadingPoint();

        /// <summary>
        /// Baustelle (Surf)
        /// </summary>
        [JsonProperty("Baustelle")]
        public ConstructionSite ConstructionSite { get; set; } = new ConstructionSite();

        /// <summary>
        /// Baustelle (Surf)
        /// </summary>
        [JsonProperty("BaustelleOrt")]
        public ConstructionSiteLocation ConstructionSiteLocation { get; set; } = new ConstructionSiteLocation();

        /// <summary>
        /// Anssprechpartner Baustelle
        /// </summary>
        [JsonProperty("AnsprechpartnerBaustelle")]
        public ConstructionSiteContact ConstructionSiteContact { get; set; } = new ConstructionSiteContact();

        /// <summary>
        /// Land der Baustelle (Land zum Ort der Baustelle)
        /// </summary>
        [JsonProperty("BaustelleLand")]
        public ConstructionSiteCountry ConstructionSiteCountry { get; set; } = new ConstructionSiteCountry();

        /// <summary>
        /// Kunde
        /// </summary>
        [JsonProperty("Kunde")]
        public Customer Customer { get; set; } = new Customer();

        /// <summary>
        /// The customer contact is a single object, whereas the order contacts above are a list.
        /// </summary>
        [JsonProperty("AnsprechpartnerKunde")]
        public CustomerContact CustomerContact { get; set; } = new CustomerContact();

        [JsonProperty("KundeOrt")]
        public CustomerLocation CustomerLocation { get; set; } = new CustomerLocation();

        /// <summary>
        /// Land des Kunden
        /// </summary>
        [JsonProperty("KundeLand")]
        public CustomerCountry CustomerCountry { get; set; } = new CustomerCountry();


        /// <summary>
        /// This and UnloadingPointPlant share the PlantUnloadingPoint type but are separate
        /// instances, read from two keys with the words swapped, WerkEntladeStelle and
        /// EntladeStelleWerk.
        /// </summary>
        [JsonProperty("WerkEntladeStelle")]
        public PlantUnloadingPoint PlantUnloadingPoint { get; set; } = new PlantUnloadingPoint();

        [JsonProperty("EntladeStelleWerk")]
        public PlantUnloadingPoint UnloadingPointPlant { get; set; } = new PlantUnloadingPoint();


        /// <summary>
        /// The sort and its norm are separate sections.
        /// </summary>
        [JsonProperty("Sorte")]
        public Sort Sort { get; set; } = new Sort();

        [JsonProperty("SorteNorm")]
        public SortNorm SortNorm { get; set; } = new SortNorm();

        /// <summary>
        /// ein Baukastensystem Betonrezepturen
        /// </summary>
        [JsonProperty("Rezept")]
        public Recipe Recipe { get; set; } = new Recipe();

        /// <summary>
        /// Unloading method, delivery zone and planned order data are single pre-created objects.
        /// </summary>
        [JsonProperty("Entladeart")]
        public UnloadingMethod UnloadingMethod { get; set; } = new UnloadingMethod();

        [JsonProperty("Lieferzone")]
        public DeliveryZone DeliveryZone { get; set; } = new DeliveryZone();

        [JsonProperty("AuftragPlanDaten")]
        public PlannedOrderData PlannedOrderData { get; set; } = new PlannedOrderData();
        
        
        /// <summary>
        /// The order's loading point and its vehicle filter likewise default to empty objects.
        /// </summary>
        [JsonProperty("AuftragBeladeStelle")]
        public OrderLoadingPoint OrderLoadingPoint { get; set; } = new OrderLoadingPoint();
        
        [JsonProperty("AuftragFilterAufFahrzeug")]
        public OrderFilterForVehicle OrderFilterForVehicle { get; set; } = new OrderFilterForVehicle();
        
        
        /// <summary>
        /// Artikel
        /// Artikel im XSD sind der Auftragspositionen
        /// Im Datensatz schaut man wieviel vom Artikel schon geliefert wurde um die Position in der Datennetztour zu bestimmen
        /// </summary>
        [JsonProperty("Artikel")]
        public List<Article> Articles { get; set; } = new List<Article>();

        /// <summary>
        /// Info texts arrive as a list; with default settings a missing key leaves it empty, and
        /// read items are appended to the existing list.
        /// </summary>
        [JsonProperty("AuftragInfoText")]
        public List<OrderInfoText> OrderInfoTexts { get; set; } = new List<OrderInfoText>();
    }

    /// <summary>
    /// Per-tour order figures: delivered quantity, its unit as a code and as text, and the
    /// sequence, all nullable strings.
    /// </summary>
    [JsonObject("AuftragTour")]
    public class TourOrderInfo
    {
        /// <summary>
        /// The quantity is text, e.g. "7.5" stays a string, so parsing it and choosing a culture is
        /// up to the caller.
        /// </summary>
        [JsonProperty("GelieferteMenge")]
        public string? DeliveredQuantity { get; set; }
        
        /// <summary>
        /// The Enum key holds a unit code and the Text key below holds its readable form.
        /// </summary>
        [JsonProperty("EnumGelieferteMengeMasseinheit")]
        public string? DeliveredQuantityUnitType { get; set; }
        
        /// <summary>
        /// The sequence is text; compared as strings "10" comes before "9", so it needs parsing
        /// before numeric ordering.
        /// </summary>
        [JsonProperty("Reihenfolge")]
        public string? Sequence { get; set; }
        
        [JsonProperty("TextGelieferteMengeMasseinheit")]
        public string? DeliveredQuantityUnitTypeText { get; set; }
    }
    
    /// <summary>
    /// How the load is unloaded, with a site unloading rate in cubic metres per hour kept as text.
    /// </summary>
    [JsonObject("Entladeart")]
    public class UnloadingMethod
    {
        /// <summary>
        /// Bez is the description key, the same key name used across these sections.
        /// </summary>
        [JsonProperty("Bez")]
        public string Description { get; set; }
        
        /// <summary>
        /// Marked nullable while Description is not; the annotation adds no runtime check.
        /// </summary>
        [JsonProperty("BaustellenentladeleistungCbmProStd")]
        public string? ConstructionSiteUnloadingStrengthInM3PerHour { get; set; }
        
    }

    /// <summary>
    /// An unloading point with a name, coordinates, a geofence radius in metres and a geocoding
    /// quality, all strings.
    /// </summary>
    [JsonObject("WerkEntladeStelle")]
    public class UnloadingPoint
    {
        [JsonProperty("Bez")]
        public string Description { get; set; }

        /// <summary>
        /// Coordinates are strings, so a value like "16.37" must be parsed before any distance or
        /// geofence use.
        /// </summary>
        [JsonProperty("Laengengrad")]
        public string? Longitude { get; set; }

        [JsonProperty("Breitengrad")]
        public string? Latitude { get; set; }

        /// <summary>
        /// The radius in metres is text, and no default applies when it is missing.
        /// </summary>
        [JsonProperty("GeoFenceRadiusMeter")]
        public string? GeoFenceRadiusMeter { get; set; }

        /// <summary>
        /// Geocoding quality as a code, with its text form in the next property.
        /// </summary>
        [JsonProperty("EnumGeoCodingQuality")]
        public string? EnumGeoCodingQuality { get; set; }

        [JsonProperty("TextGeoCodingQuality")]
        public string? EnumGeoCodingQualityDescription { get; set; }
    }

    /// <summary>
    /// Vehicle consists of AuftragTour and Fahrzeug
    /// </summary>
    [JsonObject("AuftragTour")]
    public class Vehicle
    {
        /// <summary>
        /// Vehicle number and EDV number are kept as two separate nullable strings.
        /// </summary>
        [JsonProperty("Nr")]
        public string? No { get; set; }

        [JsonProperty("EDVNr")]
        public string? EdvNo { get; set; }

        /// <summary>
        /// .Fahrzeug
        /// </summary>
        [JsonProperty("KurzBez")]
        public string? ShortName { get; set; }

        /// <summary>
        /// .Fahrzeug
        /// </summary>
        [JsonProperty("Bez")]
        public string? Name { get; set; }

        /// <summary>
        /// .Fahrzeug
        /// </summary>
        [JsonProperty("PolizeilichesKennzeichen")]
        public string? SignPlate { get; set; }

        /// <summary>
        /// .Fahrzeug (ChargeCapacity)
        /// </summary>
        [JsonProperty("LadekapazitaetInCbm")]
        public string? ChargeCapacityInM3 { get; set; }

        /// <summary>
        /// .Fahrzeug (ChargeCapacity)
        /// </summary>
        [JsonProperty("LadekapazitaetInTonnen")]
        public string ChargeCapacityInTons { get; set; }

        /// <summary>
        /// .Fahrzeug
        /// </summary>
        [JsonProperty("IstBetriebsbereit")]
        public string? IsReady { get; set; }

        /// <summary>
        /// .Fahrzeug
        /// </summary>
        [JsonProperty("Selbstabholer")]
        public string? SelfCollector { get; set; }

        /// <summary>
        /// .Fahrzeug
        /// </summary>
        [JsonProperty("IstFahrzeugGesperrt")]
        public string? IsVehicleLocked { get; set; }
    }

    /// <summary>
    /// Vehicle configuration with its own capacities; it is filled from the FahrzeugKonfiguration
    /// key on TourOrder, not from the Fahrer id on its attribute.
    /// </summary>
    [JsonObject("Fahrer")]
    public class VehicleConfiguration
    {
        [JsonProperty("Nr")]
        public string? No { get; set; }

        /// <summary>
        /// Ist de facto Description
        /// </summary>
        [JsonProperty("KurzBez")]
        public string? ShortName { get; set; }

        /// <summary>
        /// Ist de facto Title/Name
        /// </summary>
        [JsonProperty("Bez")]
        public string? Name { get; set; }

        /// <summary>
        /// Maximal zulässiges Lagerstand am Fahrugeug für diesen Betoneitz - Konfiguration
        /// </summary>
        [JsonProperty("LadekapazitaetInCbm")]
        public string ChargeCapacityInM3 { get; set; }

        /// <summary>
        /// Maximal zulässiges Lagerstand am Fahrugeug für diesen Betoneitz - Konfiguration
        /// </summary>
        [JsonProperty("LadekapazitaetInTonnen")]
        public string ChargeCapacityInTons { get; set; }
    }

    /// <summary>
    /// Driver number, first and last name, phone, mail and a participant flag, all nullable
    /// strings.
    /// </summary>
    [JsonObject("Fahrer")]
    public class VehicleDriver
    {
        [JsonProperty("Nr")]
        public string? No { get; set; }

        /// <summary>
        /// Name carries the first name (Vorname), while LastName carries Nachname.
        /// </summary>
        [JsonProperty("Vorname")]
        public string? Name { get; set; }

        [JsonProperty("Nachname")]
        public string? LastName { get; set; }

        /// <summary>
        /// The phone number is free text, so its format is not checked.
        /// </summary>
        [JsonProperty("Telefon")] public string? PhoneNumber { get; set; }

        [JsonProperty("EMail")]
        public string? Email { get; set; }

        /// <summary>
        /// Wird nicht veröffentlicht auf der Website, ist stattdessen das zeichen (grüner Kreis), ob Fahrer App genutzt wird.
        /// </summary>
        [JsonProperty("IstDNGTeilnehmer")] 
        public string? IsDngParticipant { get; set; }
    }

    /// <summary>
    /// Vehicle type as read from the vehicle, kept apart from the order's own vehicle type section.
    /// </summary>
    [JsonObject("FahrzeugFahrzeugtyp")]
    public class VehicleType
    {
        /// <summary>
        /// Number, short name and name, the same trio used by the vehicle and configuration
        /// sections.
        /// </summary>
        [JsonProperty("Nr")]
        public string? No { get; set; }

        [JsonProperty("KurzBez")]
        public string? ShortName { get; set; }

        [JsonProperty("Bez")]
        public string? Name { get; set; }
    }
}

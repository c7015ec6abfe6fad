/*
 * Holds one order as read from or written to JSON by Newtonsoft.Json, with each property bound to
 * a German key through JsonProperty, so the key and not the property name decides the wire format.
 * Nothing here validates or converts. Quantities, flags, codes and percentages stay strings for
 * callers to parse, and the five date and time keys map to non-nullable DateTime. Many settings
 * arrive as two keys, one starting with Enum and one with Text, held in separate properties that
 * the class never keeps in step.
 */
using System;
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// The name given to JsonObject is the contract id that Newtonsoft.Json keeps, not a key in the
    /// output, so a serialized order is a plain object with no Auftrag wrapper around it.
    /// </summary>
    [JsonObject("Auftrag")]
    public class Order
    {
        /// <summary>
        /// Kept as text even though the key is Nr. A numeric JSON value such as 12 is read in as
        /// "12", and a string value with leading zeros keeps them.
        /// </summary>
        [JsonProperty("Nr")]
        public string No { get; set; }
        /// <summary>
        /// Holds only the Enum code. Its text sits in OrderTypeDescription under a separate key, so
        /// changing one does not update the other.
        /// </summary>
        [JsonProperty("EnumAuftragArt")]
        public string OrderType { get; set; }
        [JsonProperty("TextAuftragArt")]
        public string OrderTypeDescription { get; set; }
        /// <summary>
        /// A flag carried as a string, so no true or false check happens here, and callers decide
        /// how to read it.
        /// </summary>
        [JsonProperty("IstDauerauftrag")]
        public string IsPermanentOrder { get; set; }
        [JsonProperty("AuftragsDatum")]
        public DateTime OrderDate { get; set; }
        [JsonProperty("BestelltAm")]
        public DateTime OrderedAt { get; set; }
        [JsonProperty("AuftragErstelltVon")]
        public string OrderCreatedBy { get; set; }
        [JsonProperty("Bestellmenge")]
        public string OrderQuantity { get; set; }
        [JsonProperty("BestellmengeBis")]
        public string OrderQuantityTil { get; set; }
        [JsonProperty("EnumBestellmengeMasseinheit")]
        public string OrderQuantityUnit { get; set; }
        [JsonProperty("TextBestellmengeMasseinheit")]
        public string OrderQuantityUnitDescription { get; set; }
        [JsonProperty("EnumAbruftyp")]
        public string RetriveType { get; set; }
        [JsonProperty("TextAbruftyp")]
        public string RetriveTypeDescription { get; set; }
        [JsonProperty("RestmengeIstNochZuLiefern")]
        public string RemainingQuantityToBeDelivered { get; set; }
        [JsonProperty("BelieferungKontinuierlich")]
        public string ContinuousSupply { get; set; }
        [JsonProperty("Grobplanung")]
        public string RoughPlanning { get; set; }
        [JsonProperty("Baustellenzeit")]
        public DateTime ConstructionSiteTime { get; set; }
        [JsonProperty("BaustellenzeitVon")]
        public DateTime ConstructionSiteTimeFrom { get; set; }
        [JsonProperty("BaustellenzeitBis")]
        public DateTime ConstructionSiteTimeTil { get; set; }
        [JsonProperty("BaustellenentladeleistungCbmProStd")]
        public string ConstructionSiteDischargeCapacityPerHour { get; set; }
        [JsonProperty("EnumLieferart")]
        public string DeliveryType { get; set; }
        [JsonProperty("TextLieferart")]
        public string DeliveryTypeDescription { get; set; }
        [JsonProperty("EnumLieferrichtung")]
        public string DeliveryDirection { get; set; }
        [JsonProperty("LieferungVonMehrerenWerkenZulassen")]
        public string AllowDeliveryOfMultipleWorks { get; set; }
        [JsonProperty("EnumLieferscheinart")]
        public string DeliveryNoteType { get; set; }
        [JsonProperty("TextLieferscheinart")]
        public string DeliveryNoteTypeDescription { get; set; }
        [JsonProperty("EnumLieferscheindruck")]
        public string DeliveryNotePrintType { get; set; }
        [JsonProperty("TextLieferscheindruck")]
        public string DeliveryNotePrintTypeDescription { get; set; }
        [JsonProperty("EnumBestellstatus")]
        public string ConstructionSiteOrderState { get; set; }
        [JsonProperty("TextBestellstatus")]
        public string ConstructionSiteOrderStateDescription { get; set; }
        [JsonProperty("EnumAuftragVerzoegerungstyp")]
        public string OrderDelayType { get; set; }
        [JsonProperty("TextAuftragVerzoegerungstyp")]
        public string OrderDelayTypeDescription { get; set; }
        [JsonProperty("EnumTourVerzoegerung")]
        public string TourDelayType { get; set; }
        [JsonProperty("TextTourVerzoegerung")]
        public string TourDelayTypeDescription { get; set; }
        [JsonProperty("Barverkauf")]
        public string CashSale { get; set; }
        [JsonProperty("MindermengeEinsetzen")]
        public string UseMinorQuantity { get; set; }
        [JsonProperty("DieselbenFahrzeugeVerwenden")]
        public string UseSameVehicle { get; set; }
        [JsonProperty("FahrzeitenBeruecksichtigen")]
        public string ConsiderTravelTimes { get; set; }
        /// <summary>
        /// Here the property reuses the key's own spelling, but the attribute still governs the
        /// key, so renaming the property would not change the JSON.
        /// </summary>
        [JsonProperty("EnumTransportVerrechnung")]
        public string EnumTransportVerrechnung { get; set; }
        /// <summary>
        /// Paired with the key TextTransportVerrechnung even though the property name begins with
        /// Enum.
        /// </summary>
        [JsonProperty("TextTransportVerrechnung")]
        public string EnumTransportVerrechnungDescription { get; set; }
        [JsonProperty("FreigabeUser")]
        public string ReleaseUser { get; set; }
        [JsonProperty("EnumSiloTransportAktion")]
        public string SiloTransportActionType { get; set; }
        [JsonProperty("TextSiloTransportAktion")]
        public string SiloTransportActionTypeDescription { get; set; }
        [JsonProperty("NurUeberlastverteilung")]
        public string OnlyOverloadDistribution { get; set; }
        [JsonProperty("EnumRabattModell")]
        public string DiscountType { get; set; }
        [JsonProperty("TextRabattModell")]
        public string DiscountTypeDescription { get; set; }
        /// <summary>
        /// Discount and TaxRateInPercent arrive exactly as sent, for example "19" or "19.5", so any
        /// calculation must parse them with a culture the caller picks.
        /// </summary>
        [JsonProperty("Rabatt")]
        public string Discount { get; set; }
        /// <summary>
        /// The same SteuersatzInProzent key is also mapped on Plant, and the two values are stored
        /// independently with no rule here choosing between them.
        /// </summary>
        [JsonProperty("SteuersatzInProzent")]
        public string TaxRateInPercent { get; set; }
        [JsonProperty("IstBezahltDefaultNeueQuittungen")]
        public string ActualPaidDefaultNewReceipts { get; set; }
        [JsonProperty("EnumQuittungsErstellungszeitpunkt")]
        public string ReceiptsTimestampType { get; set; }
        [JsonProperty("TextQuittungsErstellungszeitpunkt")]
        public string ReceiptsTimestampTypeDescriptoin { get; set; }
        [JsonProperty("MoertelsammelauftragausdruckAutomatischDrucken")]
        public string MoertelCollectOrderPrintoutAutomaticPrinting { get; set; }
        /// <summary>
        /// A second order number separate from No, bound to KundenauftragNr and kept as text.
        /// </summary>
        [JsonProperty("KundenauftragNr")]
        public string CustomerOrderNumber { get; set; }
        [JsonProperty("ResttourPlanen")]
        public string RestTourPlanning { get; set; }
        [JsonProperty("IstDatenAnreicherungErforderlich")]
        public string IsActualDataEnrichmentRequired { get; set; }
        /// <summary>
        /// The last of the string-typed flags, read under the key IstAuftragAusBestellung.
        /// </summary>
        [JsonProperty("IstAuftragAusBestellung")]
        public string ActualOrderOffOrder { get; set; }
    }
}

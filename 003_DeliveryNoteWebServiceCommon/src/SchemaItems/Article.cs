using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Artikel wieder.
    /// </summary>
    [JsonObject("Artikel")]
    public class Article
    {
        /// <summary>
        /// Ruft die Artikelnummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Nr")]
        public string No { get; set; }

        /// <summary>
        /// Ruft den Artikelname ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Bez")]
        public string Name { get; set; }

        /// <summary>
        /// Ruft die Mindestmenge ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Mindestmenge")]
        public string MinimumQuantity { get; set; }

        /// <summary>
        /// Ruft die Artikelmenge ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Artikelmenge")]
        public double Quantity { get; set; }

        /// <summary>
        /// Ruft ab, ob es verrechnet wird oder legt es fest.
        /// </summary>
        [JsonProperty("IstZuVerrechnen")]
        public string IsForClearing { get; set; }

        /// <summary>
        /// Ruft ab, ob der Artikelpreis auf dem Lieferschein dargestellt wird oder legt es fest.
        /// </summary>
        [JsonProperty("IstAufLieferscheinZuDrucken")]
        public string IsDeliveryBillToPrint { get; set; }

        /// <summary>
        /// Ruft ab, ob der Artikel skontierbar ist oder legt es fest.
        /// </summary>
        [JsonProperty("IstSkontierbar")]
        public string CanHaveCashDiscount { get; set; }

        /// <summary>
        /// Ruft den Artikelpreis ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("ArtikelPreis")]
        public string ArticlePrice { get; set; }

        /// <summary>
        /// Ruft die Artikeltypid ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumArtikelTyp")]
        public string ArticleType { get; set; }

        /// <summary>
        /// Ruft die Artikeltypbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextArtikelTyp")]
        public string ArticleTypeDescription { get; set; }

        /// <summary>
        /// Ruft die Berechnungsart ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumBerechnungsart")]
        public string CalculationType { get; set; }

        /// <summary>
        /// Ruft die Berechnungsartbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextBerechnungsart")]
        public string CalculationTypeDescription { get; set; }

        /// <summary>
        /// Ruft die Masseinheitid ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumMasseinheit")]
        public string UnitType { get; set; }

        /// <summary>
        /// Ruft die Masseinheitbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextMasseinheit")]
        public string UnitTypeDescription { get; set; }

        /// <summary>
        /// Ruft die Automenge-ID ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumAutomMenge")]
        public string AutoQuantityType { get; set; }

        /// <summary>
        /// Ruft die Automenge-Bezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextAutomMenge")]
        public string AutoQuantityTypeDescription { get; set; }

        /// <summary>
        /// Ruft die Preiseinheitsid ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumArtikelPreiseinheit")]
        public string PriceQuantityType { get; set; }

        /// <summary>
        /// Ruft die Preiseinheitbezeichnung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextArtikelPreiseinheit")]
        public string PriceQuantityTypeDescription { get; set; }

        /// <summary>
        /// Ruft den Artikelstatus ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("EnumStateInfo")]
        public string EnumStateInfo { get; set; }
    }
}

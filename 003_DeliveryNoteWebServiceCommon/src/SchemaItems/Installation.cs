using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Anlage wieder.
    /// </summary>
    [JsonObject("Anlage")]
    public class Installation
    {
        /// <summary>
        /// Ruft die Anlagennummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Nr")]
        public string No { get; set; }

        /// <summary>
        /// Ruft die Anlagenkürzel ab oder legt sie fest.
        /// </summary>
        [JsonProperty("KurzBez")]
        public string ShortName { get; set; }

        /// <summary>
        /// Ruft die Beladeleistung m3 fest.
        /// </summary>
        /// <value>
        /// The m3.
        /// </value>
        [JsonProperty("LadeleistungCbmProStd")]
        public string LoadingCapacityInM3PerHour { get; set; }

        /// <summary>
        /// Ruft die Beladeleistung T fest.
        /// </summary>
        /// <value>
        /// The t.
        /// </value>
        [JsonProperty("LadeleistungTonnenProStd")]
        public string LoadingCapacityInTonnesPerHour { get; set; }

        /// <summary>
        /// Ruft die Kies beladung nehmen ab oder legt sie fest.
        /// </summary>
        [JsonProperty("KiesbeladungBeruecksichtigen")]
        public string ConsiderGravelLoading { get; set; }

        /// <summary>
        /// Ruft die Mischkosten ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Mischkosten")]
        public string MixedCosts { get; set; }

        /// <summary>
        /// Ruft die Leistungsfaktor pro m3 ab oder legt sie fest.
        /// </summary>
        [JsonProperty("LeistungsfaktorProCbm")]
        public string PowerFactorInM3PerHour { get; set; }

        /// <summary>
        /// Ruft die Leistungsfaktor pro t ab oder legt sie fest.
        /// </summary>
        [JsonProperty("LeistungsfaktorProTonne")]
        public string PowerFactorInTonnesPerHour { get; set; }

        /// <summary>
        /// Ruft die enum Ziel online ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumTargetOnlineState")]
        public string TargetOnlineType { get; set; }

        /// <summary>
        /// Ruft die Text Ziel online ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextTargetOnlineState")]
        public string TargetOnlineTypeDescription { get; set; }

        /// <summary>
        /// Ruft die AI-Benutzername ab oder legt sie fest.
        /// </summary>
        [JsonProperty("BAIUsername")]
        public string BaiUserName { get; set; }

        /// <summary>
        /// Ruft die dieser Anlage für den Lieferschein des digitale Lieferscheins ab oder legt es fest.
        /// </summary>
        [JsonProperty("IstDNGTeilnehmer")]
        public string IsDngParticipant { get; set; }
    }
}

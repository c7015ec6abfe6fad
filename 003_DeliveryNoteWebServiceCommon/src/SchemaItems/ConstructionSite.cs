using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Schema Baustelle wieder.
    /// </summary>
    [JsonObject("Baustelle")]
    public class ConstructionSite
    {
        /// <summary>
        /// Ruft die Baustellennummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Nr")]
        public string No { get; set; }

        /// <summary>
        /// Ruft die erste Adresszeile ab oder legt sie fest.
        /// </summary>
        [JsonProperty("AdrZeile1")]
        public string AddressLine1 { get; set; }

        /// <summary>
        /// Ruft die zweite Adresszeile ab oder legt sie fest.
        /// </summary>
        [JsonProperty("AdrZeile2")]
        public string AddressLine2 { get; set; }

        /// <summary>
        /// Ruft den Strassenname ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("Strasse")]
        public string Street { get; set; }

        /// <summary>
        /// Ruft die Telefonnummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Telefon")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Ruft die Nummer des Mobilefon ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Mobil")]
        public string CellPhoneNumber { get; set; }

        /// <summary>
        /// Ruft ab, ob diese Baustelle geschlossen ist oder legt es fest.
        /// </summary>
        [JsonProperty("BaustelleIstAbgeschlossen")]
        public string ConstructionSiteIsFinished { get; set; }

        /// <summary>
        /// Ruft den Benutzername der Freigabe ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("FreigabeUser")]
        public string ReleaseUser { get; set; }

        /// <summary>
        /// Ruft die Textfreigabe ab oder legt sie fest.
        /// </summary>
        [JsonProperty("FreigabeText")]
        public string ReleaseDescription { get; set; }

        /// <summary>
        /// Ruft ab, ob diese Baustelle für den Lieferschein des digitale Lieferscheins ist oder legt es fest.
        /// </summary>
        [JsonProperty("IstDNGTeilnehmer")]
        public string IsDngParticipant { get; set; }

        /// <summary>
        /// Ruft den Lieferscheintyp ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("EnumLieferscheinart")]
        public string DeliveryNoteType { get; set; }

        /// <summary>
        /// Ruft die Lieferscheintypbeschreibung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextLieferscheinart")]
        public string DeliveryNoteTypeDescription { get; set; }

        /// <summary>
        /// Ruft den Typ des Lieferscheindruckes ab oder legt ihn fest.
        /// </summary>
        [JsonProperty("EnumLieferscheindruck")]
        public string DeliverNotePrintType { get; set; }

        /// <summary>
        /// Ruft die Lieferscheindruckbeschreibung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextLieferscheindruck")]
        public string DeliverNotePrintTypeDescription { get; set; }
    }
}

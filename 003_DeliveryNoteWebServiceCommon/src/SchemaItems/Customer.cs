using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.SchemaItems
{
    /// <summary>
    /// Gibt das Kundenschema wieder.
    /// </summary>
    [JsonObject("Kunde")]
    public class Customer
    {
        /// <summary>
        /// Ruft die Kundennummer ab oder legt sie fest.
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
        /// Ruft die Faxnummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("Fax")]
        public string FaxNumber { get; set; }

        /// <summary>
        /// Ruft die EMail-Adresse ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EMail")]
        public string EMail { get; set; }

        /// <summary>
        /// Ruft die Bonität-Text ab oder legt die fest.
        /// </summary>
        [JsonProperty("KundenbonitaetText")]
        public string CreditRatingText { get; set; }

        /// <summary>
        /// Ruft die Bonität-Typ ab oder legt sie fest.
        /// </summary>
        [JsonProperty("EnumKundenbonitaet")]
        public string CreditRatingType { get; set; }

        /// <summary>
        /// Ruft die Bonität-Beschreibung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextKundenbonitaet")]
        public string CreditRatingDescription { get; set; }

        /// <summary>
        /// Ruft die USt-ID Nummer ab oder legt sie fest.
        /// </summary>
        [JsonProperty("UidNr")]
        public string VatNumber { get; set; }

        /// <summary>
        /// Ruft ab, ob dieser Kunde für den Lieferschein des digitale Lieferscheins ist oder legt es fest.
        /// </summary>
        [JsonProperty("IstDNGTeilnehmer")]
        public string isDngParticipant { get; set; }

        /// <summary>
        /// Ruft die Adresstypbeschreibung ab oder legt sie fest.
        /// </summary>
        [JsonProperty("TextAdresseTyp")]
        public string AddressTypeDescription { get; set; }
    }
}

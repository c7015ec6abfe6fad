/*
 * Culture name constants, so callers share one set of language codes.
 */
namespace DeliverynoteOnGlass.Localization.Enums
{
    public static class LocalizationConstants
    {
        /// <summary>
        /// Neutral culture with no region, unlike the others.
        /// </summary>
        public const string CULTURE_DE = "de";
        public const string CULTURE_EN_GB = "en-GB";
        public const string CULTURE_BG = "bg-BG";
        public const string CULTURE_ES = "es-ES";
        public const string CULTURE_FR = "fr-FR";
        public const string CULTURE_HR = "hr-HR";
        public const string CULTURE_HU = "hu-HU";
        public const string CULTURE_IT = "it-IT";
        public const string CULTURE_PL = "pl-PL";
        public const string CULTURE_RO = "ro-RO";
        /// <summary>
        /// Includes a script subtag, selecting Latin script for Serbian.
        /// </summary>
        public const string CULTURE_SR = "sr-Latn-RS";
        public const string CULTURE_TR = "tr-TR";
        /// <summary>
        /// The value uses the language code uk while the name uses UA.
        /// </summary>
        public const string CULTURE_UA = "uk-UA";
        public const string CULTURE_CS = "cs-CZ";
        public const string CULTURE_SK = "sk-SK";
				public const string CULTURE_NL = "nl-NL";
    }
}

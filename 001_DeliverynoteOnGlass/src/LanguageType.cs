/*
 * Holds the set of languages the localization layer knows, tying each language to a culture code
 * and to its display name in every supported culture. Each named member carries one
 * LocalizationCulture attribute and sixteen Translation attributes. A Translation attribute's
 * first argument repeats the member's own code, its second steps through all sixteen codes in
 * member order, and its third is the text for that pairing. Nothing here computes anything: the
 * whole table is attribute arguments, so it can only be read through reflection on the enum
 * members, and changing a name or code means editing string literals in place.
 */
using DeliverynoteOnGlass.Localization.Attributes;

namespace
    DeliverynoteOnGlass.Localization.Enums
{
    /// <summary>
    /// Apart from the explicit -1, members are numbered by position: German is 0, English 1, France
    /// 2, and so on up to Netherlands at 15. Inserting or reordering members renumbers every member
    /// after that point, so any integer form of these values changes with it. Reading by name
    /// avoids that shift.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Sits outside the 0-to-15 run and carries no attributes, so reflection over its
        /// attributes finds none. Code walking the members to gather cultures or translations gets
        /// nothing from this entry and has to allow for that.
        /// </summary>
        Undifined = -1,

        /// <summary>
        /// Its code is the bare "de", with no region part, unlike the region-qualified codes on
        /// every other member. It is the only member whose LocalizationCulture flag is true; all
        /// fifteen others pass false. Every one of its sixteen rows gives the same text, so its
        /// name does not change with the culture it is shown in.
        /// </summary>
        [Translation("de", "de", "Deutsch")]
        [Translation("de", "en-GB", "Deutsch")]
        [Translation("de", "fr-FR", "Deutsch")]
        [Translation("de", "bg-BG", "Deutsch")]
        [Translation("de", "es-ES", "Deutsch")]
        [Translation("de", "hr-HR", "Deutsch")]
        [Translation("de", "hu-HU", "Deutsch")]
        [Translation("de", "it-IT", "Deutsch")]
        [Translation("de", "pl-PL", "Deutsch")]
        [Translation("de", "ro-RO", "Deutsch")]
        [Translation("de", "sr-Latn-RS", "Deutsch")]
        [Translation("de", "tr-TR", "Deutsch")]
        [Translation("de", "uk-UA", "Deutsch")]
        [Translation("de", "cs-CZ", "Deutsch")]
        [Translation("de", "sk-SK", "Deutsch")]
        [Translation("de", "nl-NL", "Deutsch")]
        [LocalizationCulture("de", true)]
        German,

        /// <summary>
        /// The rows form a sixteen-by-sixteen grid in which the row naming a member in its own
        /// culture sits at that member's position. Here ("en-GB", "en-GB") is the second row,
        /// matching English's value of 1. German's self row is likewise first.
        /// </summary>
        [Translation("en-GB", "de", "English")]
        [Translation("en-GB", "en-GB", "English")]
        [Translation("en-GB", "fr-FR", "English")]
        [Translation("en-GB", "bg-BG", "English")]
        [Translation("en-GB", "es-ES", "English")]
        [Translation("en-GB", "hr-HR", "English")]
        [Translation("en-GB", "hu-HU", "English")]
        [Translation("en-GB", "it-IT", "English")]
        [Translation("en-GB", "pl-PL", "English")]
        [Translation("en-GB", "ro-RO", "English")]
        [Translation("en-GB", "sr-Latn-RS", "English")]
        [Translation("en-GB", "tr-TR", "English")]
        [Translation("en-GB", "uk-UA", "English")]
        [Translation("en-GB", "cs-CZ", "English")]
        [Translation("en-GB", "sk-SK", "English")]
        [Translation("en-GB", "nl-NL", "English")]
        [LocalizationCulture("en-GB", false)]
        English,

        /// <summary>
        /// The member is named after a country, but the code it carries is fr-FR. The text is
        /// "Français" for every target culture.
        /// </summary>
        [Translation("fr-FR", "de", "Français")]
        [Translation("fr-FR", "en-GB", "Français")]
        [Translation("fr-FR", "fr-FR", "Français")]
        [Translation("fr-FR", "bg-BG", "Français")]
        [Translation("fr-FR", "es-ES", "Français")]
        [Translation("fr-FR", "hr-HR", "Français")]
        [Translation("fr-FR", "hu-HU", "Français")]
        [Translation("fr-FR", "it-IT", "Français")]
        [Translation("fr-FR", "pl-PL", "Français")]
        [Translation("fr-FR", "ro-RO", "Français")]
        [Translation("fr-FR", "sr-Latn-RS", "Français")]
        [Translation("fr-FR", "tr-TR", "Français")]
        [Translation("fr-FR", "uk-UA", "Français")]
        [Translation("fr-FR", "cs-CZ", "Français")]
        [Translation("fr-FR", "sk-SK", "Français")]
        [Translation("fr-FR", "nl-NL", "Français")]
        [LocalizationCulture("fr-FR", false)]
        France,

        /// <summary>
        /// The row for tr-TR gives "Bulgarca", while the other fifteen rows share one string. This
        /// shows that each culture row is a separate value that can differ from its siblings;
        /// nothing here copies one text across the rows.
        /// </summary>
        [Translation("bg-BG", "de", "Български")]
        [Translation("bg-BG", "en-GB", "Български")]
        [Translation("bg-BG", "fr-FR", "Български")]
        [Translation("bg-BG", "bg-BG", "Български")]
        [Translation("bg-BG", "es-ES", "Български")]
        [Translation("bg-BG", "hr-HR", "Български")]
        [Translation("bg-BG", "hu-HU", "Български")]
        [Translation("bg-BG", "it-IT", "Български")]
        [Translation("bg-BG", "pl-PL", "Български")]
        [Translation("bg-BG", "ro-RO", "Български")]
        [Translation("bg-BG", "sr-Latn-RS", "Български")]
        [Translation("bg-BG", "tr-TR", "Bulgarca")]
        [Translation("bg-BG", "uk-UA", "Български")]
        [Translation("bg-BG", "cs-CZ", "Български")]
        [Translation("bg-BG", "sk-SK", "Български")]
        [Translation("bg-BG", "nl-NL", "Български")]
        [LocalizationCulture("bg-BG", false)]
        Bulgarian,

        /// <summary>
        /// Value 4, code es-ES. All sixteen rows carry the same text.
        /// </summary>
        [Translation("es-ES", "de", "Español")]
        [Translation("es-ES", "en-GB", "Español")]
        [Translation("es-ES", "fr-FR", "Español")]
        [Translation("es-ES", "bg-BG", "Español")]
        [Translation("es-ES", "es-ES", "Español")]
        [Translation("es-ES", "hr-HR", "Español")]
        [Translation("es-ES", "hu-HU", "Español")]
        [Translation("es-ES", "it-IT", "Español")]
        [Translation("es-ES", "pl-PL", "Español")]
        [Translation("es-ES", "ro-RO", "Español")]
        [Translation("es-ES", "sr-Latn-RS", "Español")]
        [Translation("es-ES", "tr-TR", "Español")]
        [Translation("es-ES", "uk-UA", "Español")]
        [Translation("es-ES", "cs-CZ", "Español")]
        [Translation("es-ES", "sk-SK", "Español")]
        [Translation("es-ES", "nl-NL", "Español")]
        [LocalizationCulture("es-ES", false)]
        Spain,

        /// <summary>
        /// Value 5, code hr-HR. As in every block, the row order follows member order: de, en-GB,
        /// fr-FR, bg-BG, es-ES, and so on through nl-NL.
        /// </summary>
        [Translation("hr-HR", "de", "Hrvatski")]
        [Translation("hr-HR", "en-GB", "Hrvatski")]
        [Translation("hr-HR", "fr-FR", "Hrvatski")]
        [Translation("hr-HR", "bg-BG", "Hrvatski")]
        [Translation("hr-HR", "es-ES", "Hrvatski")]
        [Translation("hr-HR", "hr-HR", "Hrvatski")]
        [Translation("hr-HR", "hu-HU", "Hrvatski")]
        [Translation("hr-HR", "it-IT", "Hrvatski")]
        [Translation("hr-HR", "pl-PL", "Hrvatski")]
        [Translation("hr-HR", "ro-RO", "Hrvatski")]
        [Translation("hr-HR", "sr-Latn-RS", "Hrvatski")]
        [Translation("hr-HR", "tr-TR", "Hrvatski")]
        [Translation("hr-HR", "uk-UA", "Hrvatski")]
        [Translation("hr-HR", "cs-CZ", "Hrvatski")]
        [Translation("hr-HR", "sk-SK", "Hrvatski")]
        [Translation("hr-HR", "nl-NL", "Hrvatski")]
        [LocalizationCulture("hr-HR", false)]
        Croatia,

        /// <summary>
        /// Value 6, code hu-HU. Its self row ("hu-HU", "hu-HU") is the seventh row, in line with
        /// that value.
        /// </summary>
        [Translation("hu-HU", "de", "Magyar")]
        [Translation("hu-HU", "en-GB", "Magyar")]
        [Translation("hu-HU", "fr-FR", "Magyar")]
        [Translation("hu-HU", "bg-BG", "Magyar")]
        [Translation("hu-HU", "es-ES", "Magyar")]
        [Translation("hu-HU", "hr-HR", "Magyar")]
        [Translation("hu-HU", "hu-HU", "Magyar")]
        [Translation("hu-HU", "it-IT", "Magyar")]
        [Translation("hu-HU", "pl-PL", "Magyar")]
        [Translation("hu-HU", "ro-RO", "Magyar")]
        [Translation("hu-HU", "sr-Latn-RS", "Magyar")]
        [Translation("hu-HU", "tr-TR", "Magyar")]
        [Translation("hu-HU", "uk-UA", "Magyar")]
        [Translation("hu-HU", "cs-CZ", "Magyar")]
        [Translation("hu-HU", "sk-SK", "Magyar")]
        [Translation("hu-HU", "nl-NL", "Magyar")]
        [LocalizationCulture("hu-HU", false)]
        Hungary,

        /// <summary>
        /// Value 7, code it-IT. It is one of the few members named for a language rather than a
        /// country, alongside German, English, Bulgarian and Czech.
        /// </summary>
        [Translation("it-IT", "de", "Italiano")]
        [Translation("it-IT", "en-GB", "Italiano")]
        [Translation("it-IT", "fr-FR", "Italiano")]
        [Translation("it-IT", "bg-BG", "Italiano")]
        [Translation("it-IT", "es-ES", "Italiano")]
        [Translation("it-IT", "hr-HR", "Italiano")]
        [Translation("it-IT", "hu-HU", "Italiano")]
        [Translation("it-IT", "it-IT", "Italiano")]
        [Translation("it-IT", "pl-PL", "Italiano")]
        [Translation("it-IT", "ro-RO", "Italiano")]
        [Translation("it-IT", "sr-Latn-RS", "Italiano")]
        [Translation("it-IT", "tr-TR", "Italiano")]
        [Translation("it-IT", "uk-UA", "Italiano")]
        [Translation("it-IT", "cs-CZ", "Italiano")]
        [Translation("it-IT", "sk-SK", "Italiano")]
        [Translation("it-IT", "nl-NL", "Italiano")]
        [LocalizationCulture("it-IT", false)]
        Italian,

        /// <summary>
        /// Value 8, code pl-PL. Like every named member, it repeats its code as the first argument
        /// of each row and in LocalizationCulture, so the code must be changed in all seventeen
        /// places together.
        /// </summary>
        [Translation("pl-PL", "de", "Polski")]
        [Translation("pl-PL", "en-GB", "Polski")]
        [Translation("pl-PL", "fr-FR", "Polski")]
        [Translation("pl-PL", "bg-BG", "Polski")]
        [Translation("pl-PL", "es-ES", "Polski")]
        [Translation("pl-PL", "hr-HR", "Polski")]
        [Translation("pl-PL", "hu-HU", "Polski")]
        [Translation("pl-PL", "it-IT", "Polski")]
        [Translation("pl-PL", "pl-PL", "Polski")]
        [Translation("pl-PL", "ro-RO", "Polski")]
        [Translation("pl-PL", "sr-Latn-RS", "Polski")]
        [Translation("pl-PL", "tr-TR", "Polski")]
        [Translation("pl-PL", "uk-UA", "Polski")]
        [Translation("pl-PL", "cs-CZ", "Polski")]
        [Translation("pl-PL", "sk-SK", "Polski")]
        [Translation("pl-PL", "nl-NL", "Polski")]
        [LocalizationCulture("pl-PL", false)]
        Poland,

        /// <summary>
        /// Value 9, code ro-RO. The second arguments cover exactly the sixteen codes declared in
        /// the LocalizationCulture attributes, with no extra or missing culture.
        /// </summary>
        [Translation("ro-RO", "de", "Română")]
        [Translation("ro-RO", "en-GB", "Română")]
        [Translation("ro-RO", "fr-FR", "Română")]
        [Translation("ro-RO", "bg-BG", "Română")]
        [Translation("ro-RO", "es-ES", "Română")]
        [Translation("ro-RO", "hr-HR", "Română")]
        [Translation("ro-RO", "hu-HU", "Română")]
        [Translation("ro-RO", "it-IT", "Română")]
        [Translation("ro-RO", "pl-PL", "Română")]
        [Translation("ro-RO", "ro-RO", "Română")]
        [Translation("ro-RO", "sr-Latn-RS", "Română")]
        [Translation("ro-RO", "tr-TR", "Română")]
        [Translation("ro-RO", "uk-UA", "Română")]
        [Translation("ro-RO", "cs-CZ", "Română")]
        [Translation("ro-RO", "sk-SK", "Română")]
        [Translation("ro-RO", "nl-NL", "Română")]
        [LocalizationCulture("ro-RO", false)]
        Romania,

        /// <summary>
        /// Its code sr-Latn-RS has three parts, including a script subtag, where every other member
        /// uses a one- or two-part code. The same three-part string appears both as this member's
        /// code and as the eleventh target culture in every other block.
        /// </summary>
        [Translation("sr-Latn-RS", "de", "Српски")]
        [Translation("sr-Latn-RS", "en-GB", "Српски")]
        [Translation("sr-Latn-RS", "fr-FR", "Српски")]
        [Translation("sr-Latn-RS", "bg-BG", "Српски")]
        [Translation("sr-Latn-RS", "es-ES", "Српски")]
        [Translation("sr-Latn-RS", "hr-HR", "Српски")]
        [Translation("sr-Latn-RS", "hu-HU", "Српски")]
        [Translation("sr-Latn-RS", "it-IT", "Српски")]
        [Translation("sr-Latn-RS", "pl-PL", "Српски")]
        [Translation("sr-Latn-RS", "ro-RO", "Српски")]
        [Translation("sr-Latn-RS", "sr-Latn-RS", "Српски")]
        [Translation("sr-Latn-RS", "tr-TR", "Српски")]
        [Translation("sr-Latn-RS", "uk-UA", "Српски")]
        [Translation("sr-Latn-RS", "cs-CZ", "Српски")]
        [Translation("sr-Latn-RS", "sk-SK", "Српски")]
        [Translation("sr-Latn-RS", "nl-NL", "Српски")]
        [LocalizationCulture("sr-Latn-RS", false)]
        Serbia,

        /// <summary>
        /// Value 11, code tr-TR. This is the target culture under which Bulgarian's row holds
        /// different text from its other rows.
        /// </summary>
        [Translation("tr-TR", "de", "Türkçe")]
        [Translation("tr-TR", "en-GB", "Türkçe")]
        [Translation("tr-TR", "fr-FR", "Türkçe")]
        [Translation("tr-TR", "bg-BG", "Türkçe")]
        [Translation("tr-TR", "es-ES", "Türkçe")]
        [Translation("tr-TR", "hr-HR", "Türkçe")]
        [Translation("tr-TR", "hu-HU", "Türkçe")]
        [Translation("tr-TR", "it-IT", "Türkçe")]
        [Translation("tr-TR", "pl-PL", "Türkçe")]
        [Translation("tr-TR", "ro-RO", "Türkçe")]
        [Translation("tr-TR", "sr-Latn-RS", "Türkçe")]
        [Translation("tr-TR", "tr-TR", "Türkçe")]
        [Translation("tr-TR", "uk-UA", "Türkçe")]
        [Translation("tr-TR", "cs-CZ", "Türkçe")]
        [Translation("tr-TR", "sk-SK", "Türkçe")]
        [Translation("tr-TR", "nl-NL", "Türkçe")]
        [LocalizationCulture("tr-TR", false)]
        Turkey,

        /// <summary>
        /// Value 12, code uk-UA. The text starts with a lower-case letter, unlike the other display
        /// names, and is used as is in every row.
        /// </summary>
        [Translation("uk-UA", "de", "українська")]
        [Translation("uk-UA", "en-GB", "українська")]
        [Translation("uk-UA", "fr-FR", "українська")]
        [Translation("uk-UA", "bg-BG", "українська")]
        [Translation("uk-UA", "es-ES", "українська")]
        [Translation("uk-UA", "hr-HR", "українська")]
        [Translation("uk-UA", "hu-HU", "українська")]
        [Translation("uk-UA", "it-IT", "українська")]
        [Translation("uk-UA", "pl-PL", "українська")]
        [Translation("uk-UA", "ro-RO", "українська")]
        [Translation("uk-UA", "sr-Latn-RS", "українська")]
        [Translation("uk-UA", "tr-TR", "українська")]
        [Translation("uk-UA", "uk-UA", "українська")]
        [Translation("uk-UA", "cs-CZ", "українська")]
        [Translation("uk-UA", "sk-SK", "українська")]
        [Translation("uk-UA", "nl-NL", "українська")]
        [LocalizationCulture("uk-UA", false)]
        Ukraine,

        /// <summary>
        /// Value 13, code cs-CZ. Each of its sixteen rows holds the same text.
        /// </summary>
        [Translation("cs-CZ", "de", "Čeština")]
        [Translation("cs-CZ", "en-GB", "Čeština")]
        [Translation("cs-CZ", "fr-FR", "Čeština")]
        [Translation("cs-CZ", "bg-BG", "Čeština")]
        [Translation("cs-CZ", "es-ES", "Čeština")]
        [Translation("cs-CZ", "hr-HR", "Čeština")]
        [Translation("cs-CZ", "hu-HU", "Čeština")]
        [Translation("cs-CZ", "it-IT", "Čeština")]
        [Translation("cs-CZ", "pl-PL", "Čeština")]
        [Translation("cs-CZ", "ro-RO", "Čeština")]
        [Translation("cs-CZ", "sr-Latn-RS", "Čeština")]
        [Translation("cs-CZ", "tr-TR", "Čeština")]
        [Translation("cs-CZ", "uk-UA", "Čeština")]
        [Translation("cs-CZ", "cs-CZ", "Čeština")]
        [Translation("cs-CZ", "sk-SK", "Čeština")]
        [Translation("cs-CZ", "nl-NL", "Čeština")]
        [LocalizationCulture("cs-CZ", false)]
        Czech,

        /// <summary>
        /// Value 14, code sk-SK. Its self row ("sk-SK", "sk-SK") is the fifteenth, following the
        /// diagonal pattern.
        /// </summary>
        [Translation("sk-SK", "de", "Slovenský")]
        [Translation("sk-SK", "en-GB", "Slovenský")]
        [Translation("sk-SK", "fr-FR", "Slovenský")]
        [Translation("sk-SK", "bg-BG", "Slovenský")]
        [Translation("sk-SK", "es-ES", "Slovenský")]
        [Translation("sk-SK", "hr-HR", "Slovenský")]
        [Translation("sk-SK", "hu-HU", "Slovenský")]
        [Translation("sk-SK", "it-IT", "Slovenský")]
        [Translation("sk-SK", "pl-PL", "Slovenský")]
        [Translation("sk-SK", "ro-RO", "Slovenský")]
        [Translation("sk-SK", "sr-Latn-RS", "Slovenský")]
        [Translation("sk-SK", "tr-TR", "Slovenský")]
        [Translation("sk-SK", "uk-UA", "Slovenský")]
        [Translation("sk-SK", "cs-CZ", "Slovenský")]
        [Translation("sk-SK", "sk-SK", "Slovenský")]
        [Translation("sk-SK", "nl-NL", "Slovenský")]
        [LocalizationCulture("sk-SK", false)]
        Slovakia,

        /// <summary>
        /// Last member, with value 15 and no trailing comma. Adding a language means three things:
        /// appending a member here with its own block of rows, and adding one row for the new code
        /// to each existing block, placed in member order. Without that extra row in every block,
        /// the grid stops being complete.
        /// </summary>
        [Translation("nl-NL", "de", "Nederlands")]
        [Translation("nl-NL", "en-GB", "Nederlands")]
        [Translation("nl-NL", "fr-FR", "Nederlands")]
        [Translation("nl-NL", "bg-BG", "Nederlands")]
        [Translation("nl-NL", "es-ES", "Nederlands")]
        [Translation("nl-NL", "hr-HR", "Nederlands")]
        [Translation("nl-NL", "hu-HU", "Nederlands")]
        [Translation("nl-NL", "it-IT", "Nederlands")]
        [Translation("nl-NL", "pl-PL", "Nederlands")]
        [Translation("nl-NL", "ro-RO", "Nederlands")]
        [Translation("nl-NL", "sr-Latn-RS", "Nederlands")]
        [Translation("nl-NL", "tr-TR", "Nederlands")]
        [Translation("nl-NL", "uk-UA", "Nederlands")]
        [Translation("nl-NL", "cs-CZ", "Nederlands")]
        [Translation("nl-NL", "sk-SK", "Nederlands")]
        [Translation("nl-NL", "nl-NL", "Nederlands")]
        [LocalizationCulture("nl-NL", false)]
        Netherlands
    }
}

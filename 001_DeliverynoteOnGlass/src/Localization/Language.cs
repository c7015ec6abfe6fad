/*
 * Holds one supported language: its culture, the attribute it was found through, its LanguageType
 * and the names it is shown under in other languages.
 */
using DeliverynoteOnGlass.Localization.Attributes;
using DeliverynoteOnGlass.Localization.Enums;
using System.Collections.Generic;
using System.Globalization;

namespace DeliverynoteOnGlass.Localization
{
    public class Language
    {
        public string DisplayName { get; set; }
        public LanguageType LanguageType { get; set; }
        public List<LocalizedLanguage> LocalizedNames { get; set; }

        public LocalizationCultureAttribute CultureAttribute { get; set; }

        public CultureInfo Culture { get; set; }

        public override string ToString()
        {
            // Needs Culture to be set, since its native name is read directly.
            return Culture.NativeName ?? "";
        }
    }
}

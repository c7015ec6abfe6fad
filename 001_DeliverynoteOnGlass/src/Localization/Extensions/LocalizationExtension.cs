/*
 * Turns unit enums into resource-file text and describes the cultures declared on the LanguageType
 * enum. GetAvailableCultures reflects over the LanguageType fields, keeps those with a
 * LocalizationCultureAttribute and gathers their TranslationAttributes into a Language.
 * GetDisplayNamesForActualCulture takes that list and returns each language's name as written in
 * the language that matches the current culture.
 */
namespace DeliverynoteOnGlass.Localization.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using DeliverynoteOnGlass.Localization.Attributes;
    using DeliverynoteOnGlass.Localization.Enums;
    using DeliverynoteOnGlass.Resources;

    public static class LocalizationExtension
    {
        /// <summary>
        /// The enum member name is the resource key; a key missing from AppResources yields null
        /// rather than an exception.
        /// </summary>
        public static string ToLocalizedText(this DeliveryNoteWebService.Common.Enums.ArticleUnit unit)
        {
            var resourceString = AppResources.ResourceManager.GetString(unit.ToString());
            return resourceString;
        }

        public static string ToLocalizedText(this DeliveryNoteWebService.Common.Enums.QuantityUnit? unit)
        {
            if (unit == null)
            {
                return string.Empty;
            }

            // For a non-null nullable, ToString gives the underlying member name, which is used as
            // the resource key.
            return AppResources.ResourceManager.GetString(unit.ToString());
        }

        public static List<Language> GetAvailableCultures(this LanguageType languageType)
        {
            // Only the receiver's type matters: every member of the enum is examined, whichever
            // value the method is called on.
            var listEnum = Enum.GetValues(languageType.GetType());
            var languages = new List<Language>();
            foreach (var enumState in listEnum)
            {
            var memInfo = languageType.GetType().GetField(enumState.ToString());
            var cultureAttribute = memInfo.GetCustomAttribute(typeof(LocalizationCultureAttribute)) as LocalizationCultureAttribute;
            if (cultureAttribute != null)
            {
                var translationAttributes = typeof(LanguageType).GetField(enumState.ToString()).GetCustomAttributes<TranslationAttribute>().ToList();
                languages.Add(
                    new Language()
                    {
                        LanguageType = (LanguageType)Enum.Parse(typeof(LanguageType), enumState.ToString(), true),
                        Culture = new System.Globalization.CultureInfo(cultureAttribute.Culture),
                        CultureAttribute = cultureAttribute,
                        LocalizedNames = translationAttributes.Select(x =>
                            new LocalizedLanguage
                            { DisplayCulture = x.TranslationCulture, DisplayName = x.TranslationText }).ToList(),
                        DisplayName = translationAttributes.FirstOrDefault(x =>
                                x.TranslationCulture == cultureAttribute.Culture)
                            ?.TranslationText
                    });
            }
                
            }

            return languages;
        }

        public static List<LocalizedLanguage> GetDisplayNamesForActualCulture(this System.Globalization.CultureInfo currentCulture,
            List<Language> languages)
        {
            var result = new List<LocalizedLanguage>();
            // Matching uses only the two-letter code, so a current culture of de-CH selects a
            // de-DE entry; the first match wins.
            var cultureFromLanguage =
                languages.FirstOrDefault(x => x.Culture.TwoLetterISOLanguageName == currentCulture.TwoLetterISOLanguageName);
            if (cultureFromLanguage == null)
            {
                return result;
            }
            foreach (var language in languages)
            {
                // Exact, case-sensitive comparison with the matched language's attribute culture;
                // languages without such a translation are left out of the result.
                var localName = language.LocalizedNames.FirstOrDefault(x =>
                    x.DisplayCulture == cultureFromLanguage.CultureAttribute.Culture);
                if (localName != null)
                {
                    result.Add(new LocalizedLanguage
                    {
                        DisplayCulture = language.Culture.Name,
                        DisplayName = localName.DisplayName
                    });
                }
            }

            return result;
        }

    }
}

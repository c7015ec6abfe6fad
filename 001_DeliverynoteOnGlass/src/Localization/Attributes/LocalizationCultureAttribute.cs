/*
 * Attaches a culture name and a parent-culture flag to a code element; GetAvailableCultures reads
 * it from LanguageType fields and builds a CultureInfo from Culture.
 */
namespace DeliverynoteOnGlass.Localization.Attributes
{
    using System;

    public class LocalizationCultureAttribute : Attribute
    {
        #region Constructor

        public LocalizationCultureAttribute(string culture, bool isParentCulture = false)
        {
            Culture = culture;
            IsParentCulture = isParentCulture;
        }

        #endregion

        #region Properties

        public string Culture { get; }

        public bool IsParentCulture { get; }

        #endregion
    }
}

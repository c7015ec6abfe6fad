/*
 * Keeps the chosen language code in the device preferences under one key, so it survives restarts;
 * reads return the given default while nothing is stored.
 */
using DeliverynoteOnGlass.Localization.Interfaces;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Localization
{
    public class LanguageStorage : ILanguageStorage
    {
        private const string PREFERENCE_LANGUAGE = "SelectedLanguage";

        public string GetSetting(string defaultValue)
        {
            return Preferences.Get(PREFERENCE_LANGUAGE, defaultValue);
        }

        /// <summary>
        /// The parameter is the value written, despite its name.
        /// </summary>
        public void SetSetting(string defaultValue)
        {
            Preferences.Set(PREFERENCE_LANGUAGE, defaultValue);
        }
    }
}

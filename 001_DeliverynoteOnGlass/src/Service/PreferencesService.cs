/*
 * Reads and writes string settings through Xamarin.Essentials Preferences, which returns the given
 * default when a key has no stored value.
 */
using DeliverynoteOnGlass.Interfaces;

namespace DeliverynoteOnGlass.Service
{
    public class PreferencesService : IPreferences
    {
        public string GetPreferences(string key, string defaultValue)
        {
            return Xamarin.Essentials.Preferences.Get(key, defaultValue);
        }

        public void SetPreferences(string key, string value)
        {
            Xamarin.Essentials.Preferences.Set(key, value);
        }
    }
}

/*
 * Reads a string preference by key with a fallback value, and writes one.
 */
namespace DeliverynoteOnGlass.Interfaces
{
    public interface IPreferences
    {
        string GetPreferences(string key, string defaultValue);
        void SetPreferences(string key, string value);
    }
}

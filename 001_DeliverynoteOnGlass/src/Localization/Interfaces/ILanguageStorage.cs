/*
 * Contract for reading and writing one string setting.
 */
namespace DeliverynoteOnGlass.Localization.Interfaces
{
    public interface ILanguageStorage
    {
        string GetSetting(string defaultValue);

        void SetSetting(string defaultValue);
    }
}

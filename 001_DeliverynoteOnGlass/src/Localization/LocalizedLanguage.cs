/*
 * One name a language is shown under, paired with the culture code of that name; ToString joins
 * them as "code - name".
 */
namespace DeliverynoteOnGlass.Localization
{
    public class LocalizedLanguage
    {
        public string DisplayName { get; set; }

        public string DisplayCulture { get; set; }

        public override string ToString()
        {
            return $"{DisplayCulture} - {DisplayName}";
        }
    }
}

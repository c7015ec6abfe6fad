/*
 * Attribute that attaches translation text for a culture pair to a field.
 */
using System; 
 
namespace DeliverynoteOnGlass.Localization.Attributes 
{ 
    /// <summary>
    /// Because AllowMultiple is true, the same field can carry several of these attributes, one per
    /// culture pair.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] 
    public class TranslationAttribute : Attribute 
    { 
        public TranslationAttribute(string myCulture, string translationCulture, string translationText) 
        { 
            this.MyCulture = myCulture; 
            this.TranslationCulture = translationCulture; 
            this.TranslationText = translationText; 
        } 
 
        public string MyCulture { get; } 
        public string TranslationCulture { get; } 
        public string TranslationText { get; } 
    } 
}

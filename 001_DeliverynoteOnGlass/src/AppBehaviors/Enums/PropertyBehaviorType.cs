/*
 * Four field rules; InputField (0) is the fallback for properties with no configured rule.
 */
namespace DeliverynoteOnGlass.AppBehaviors.Enums
{
    public enum PropertyBehaviorType
    {
        InputField = 0,
        MandatoryField,
        InVisibleField,
        InVisibleWhenEmpty
    }
}

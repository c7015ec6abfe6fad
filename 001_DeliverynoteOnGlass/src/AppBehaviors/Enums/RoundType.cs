/*
 * Rounding modes, with explicit values 0, 1, 2 and 4.
 */
namespace DeliverynoteOnGlass.AppBehaviors.Enums
{
    public enum RoundType
    {
        Nothing = 0,
        RoundUp = 1,
        RoundDown = 2,
        RoundToNearest = 4
    }
}

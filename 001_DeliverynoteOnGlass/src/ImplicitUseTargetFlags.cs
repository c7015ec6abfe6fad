/*
 * Target flags; Default equals Itself (1), and WithMembers is Itself|Members (3).
 */
namespace DeliverynoteOnGlass
{
    [System.Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        Members = 2,

        WithMembers = Itself | Members
    }
}

/*
 * Kinds of attachment; Image (0) is the only member.
 */
namespace DeliverynoteOnGlass.Enums
{
    public enum AttachmentType
    {
        Image = 0
    }

}

/*
 * Two note lists: active notes and inactive notes.
 */
namespace DeliverynoteOnGlass.Enums
{
    public enum ViewType
    {
        ActiveNotes,
        InActiveNotes
    }
}

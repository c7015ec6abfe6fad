/*
 * Shows a given EntryPopup; the implementation decides how it is presented.
 */
using DeliverynoteOnGlass.Controls;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IEntryPopupLoader
    {
        void ShowPopup(EntryPopup reference);
    }
}

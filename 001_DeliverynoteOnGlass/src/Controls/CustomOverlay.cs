using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// The overlay that a detail page lays over its content while a popup editor is open; a swipe
    /// over a visible one does not switch tabs.
    /// </summary>
    public class CustomOverlay : Grid
    {
    }
}

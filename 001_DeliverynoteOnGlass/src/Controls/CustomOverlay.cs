using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A layer shown over a tab's content; while it is visible, swipes do not change the tab.
    /// </summary>
    public class CustomOverlay : ContentView
    {
    }
}

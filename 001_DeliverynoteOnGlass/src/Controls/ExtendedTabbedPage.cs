using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A TabbedPage that the iOS renderer draws with a border line above the tab bar.
    /// </summary>
    public class ExtendedTabbedPage : TabbedPage
    {
    }
}

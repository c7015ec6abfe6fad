using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A ListView whose rows the platform renderer lets the user reorder by drag and drop.
    /// </summary>
    public class DragDropListView : ListView
    {
    }
}

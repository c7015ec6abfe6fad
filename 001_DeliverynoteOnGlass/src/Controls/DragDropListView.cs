using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A list whose rows the platform renderer lets the user reorder by drag and drop; its rows are
    /// views (swipe views), not cells.
    /// </summary>
    public class DragDropListView : CollectionView
    {
    }
}

/*
 * Supplies a custom title string for a layout.
 */
namespace DeliverynoteOnGlass.Interfaces
{
    public interface ILayoutChange
    {
        string CustomTitle { get; }
    }
}

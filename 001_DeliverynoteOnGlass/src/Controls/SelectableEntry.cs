/*
 * An Entry subclass that declares no members of its own.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class SelectableEntry : Entry
    {
    }
}

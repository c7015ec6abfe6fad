/*
 * A StackLayout with an untyped Tag slot for attaching any object.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class TagAbleStackLayout : StackLayout
    {
        public object Tag { get; set; }
    }
}

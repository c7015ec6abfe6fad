using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A Button that platform renderers can style apart from the plain Button.
    /// </summary>
    public class CustomButton : Button
    {
    }
}

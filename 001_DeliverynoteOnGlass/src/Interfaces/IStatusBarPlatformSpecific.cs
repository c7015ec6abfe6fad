/*
 * Lets shared code set the status bar colour through a platform implementation.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IStatusBarPlatformSpecific
    {
        void SetStatusBarColor(Color color);
    }
}

/*
 * View contract with settable content, accent color, a loaded flag and LoadView.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
    public interface ILazyView
    {
        View Content { get; set; }

        Color AccentColor { get; }

        bool IsLoaded { get; }

        void LoadView();
    }
}

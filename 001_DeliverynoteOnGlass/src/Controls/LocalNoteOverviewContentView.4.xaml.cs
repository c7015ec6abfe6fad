/*
 * Adds a LocalNote property to this partial, XAML-compiled content view.
 */
using DeliverynoteOnGlass.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalNoteOverviewContentView : ContentView
    {
        /// <summary>
        /// A plain auto-property, not a BindableProperty, so assigning it raises no change
        /// notification.
        /// </summary>
        public LocalNote DeliveryNote
        {
            get; set;
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using DeliverynoteOnGlass.Models;
using DeliverynoteOnGlass.ViewModels.Shared.TransportOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportOrderPage : ContentPage
    {
        public TransportOrderPage()
        {
            // Builds the page's controls from its XAML markup, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}

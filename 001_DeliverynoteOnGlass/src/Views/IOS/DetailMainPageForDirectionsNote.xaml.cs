/*
 * Detail page that exposes the "Overview" resource string as its title. On iOS only, it enables
 * the overlay focus handling of _DetailMainPage while the page is shown and disables it once the
 * page is hidden.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPageForDirectionsNote : BaseDetailPage, ILayoutChange
    {
        public DetailMainPageForDirectionsNote()
        {
            InitializeComponent();
        }

        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                _DetailMainPage.HangOffFocusedEventFromOverlay();
            }

        }

        /// <summary>
        /// The base handler runs first, then on iOS the focus handling is switched on.
        /// OnDisappearing undoes it with the matching Off call under the same platform check.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                _DetailMainPage.HangOnFocusedEventFromOverlay();
            }
        }
    }
}

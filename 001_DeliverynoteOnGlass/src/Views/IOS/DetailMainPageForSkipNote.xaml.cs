/*
 * Skip-note page around _DetailMainPage that takes its title from the bound view model's
 * "Overview" resource. It keeps the element's overlay focus hookup on iOS for as long as the page
 * is visible, attaching in OnAppearing and detaching in OnDisappearing.
 */
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DeliverynoteOnGlass.Interfaces;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPageForSkipNote : BaseDetailPage, ILayoutChange
    {
        public DetailMainPageForSkipNote()
        {
            InitializeComponent();
        }

        public string CustomTitle
        {
            get
            {
                // Throws if the binding context is null or is not a DetailPageViewModel.
                return ((ViewModels.DetailPageViewModel)BindingContext).Resources["Overview"];
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                _DetailMainPage.HangOffFocusedEventFromOverlay();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Pairs with the detach in OnDisappearing, which keeps the attach and detach calls
                // balanced across repeated visits to the page.
                _DetailMainPage.HangOnFocusedEventFromOverlay();
            }
        }
    }
}

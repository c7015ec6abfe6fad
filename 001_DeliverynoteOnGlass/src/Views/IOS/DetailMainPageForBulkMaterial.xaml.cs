/*
 * Page code-behind that supplies a title string from its view model's Resources. Only when running
 * on iOS, it brackets each visible period of the page with calls on _DetailMainPage:
 * HangOnFocusedEventFromOverlay when the page appears and HangOffFocusedEventFromOverlay when it
 * disappears.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPageForBulkMaterial : BaseDetailPage, ILayoutChange
    {
        public DetailMainPageForBulkMaterial()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Evaluated again on every read. Throws InvalidCastException if BindingContext holds
        /// another type, and a null BindingContext fails on the Resources access.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];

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
                _DetailMainPage.HangOnFocusedEventFromOverlay();
            }
        }
    }
}

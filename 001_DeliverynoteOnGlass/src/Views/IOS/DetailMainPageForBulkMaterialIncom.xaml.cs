/*
 * Detail page whose title comes from the "Overview" entry of its DetailPageViewModel resources. On
 * iOS the overlay focus calls on _DetailMainPage are switched on in OnAppearing and off in
 * OnDisappearing. On every other platform both lifecycle overrides only run the base handler.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPageForBulkMaterialIncom : BaseDetailPage, ILayoutChange
    {
        public DetailMainPageForBulkMaterialIncom()
        {
            InitializeComponent();
        }

        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];
        /// <summary>
        /// The platform check mirrors the one in OnAppearing. On other platforms neither call is
        /// made, so the On/Off pair stays balanced.
        /// </summary>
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

/*
 * Detail page that reads its custom title from the bound DetailPageViewModel. On iOS it pairs
 * overlay focus calls on _DetailMainPage with the page lifecycle: the On call after the base
 * OnAppearing, the Off call after the base OnDisappearing.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPageForBulkMaterialIncoming : BaseDetailPage, ILayoutChange
    {
        public DetailMainPageForBulkMaterialIncoming()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assumes the binding context was set to a DetailPageViewModel before the title is read;
        /// otherwise the getter throws instead of returning null.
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

/*
 * Handles two taps on the transport order page. One opens the overview page for the selected
 * transport order, taken from a list view model binding context. The other launches the device's
 * map app toward a transport's unloading point, taken from the tapped layout's binding context.
 */
using DeliverynoteOnGlass.ViewModels.Shared.TransportOrder;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportOrderCreationPage : ContentPage
    {
        public TransportOrderCreationPage()
        {
            InitializeComponent();
            NavigationPage.SetTitleIcon(this, "ic_map.png");
        }

        public void TransportOrderOverViewTabbed(object sender, EventArgs eventArgs)
        {
            var navigation = this.Navigation;
            
            // Does nothing unless the page's binding context is a ListOrderPageViewModel.
            if (BindingContext is ListOrderPageViewModel listOrderPageViewModel)
            {
                listOrderPageViewModel.OrderMaterialOrders = new System.Collections.ObjectModel.ObservableCollection<Models.Shared.TransportOrder.OrderMaterialOrder>();
                // The new page and its view model are both built from the same
                // SelectedTransportOrder. PushAsync is not awaited, so the handler returns before
                // navigation finishes.
                navigation.PushAsync(new TransportOrderOverViewPage(listOrderPageViewModel.SelectedTransportOrder)
                {
                    BindingContext = new TransportOrderOverViewPageViewModel(listOrderPageViewModel.SelectedTransportOrder)
                });
            }
        }
        /// <summary>
        /// Open default installed Map app with a pin on targeted position .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        public void OnNavigateToClicked(object sender, EventArgs eventArgs) 
        {
            // Only a StackLayout sender bound to a Service.TransportOrder opens the map; any other
            // tap is ignored.
            if (sender is StackLayout stackLayout)
            {
                if (stackLayout.BindingContext is Service.TransportOrder transport)
                {
                    // The pin is labelled with the unloading point text, and the map app is asked
                    // for driving navigation.
                    Map.OpenAsync(transport.UnloadingPointLatitude, transport.UnloadingPointLongitude, new MapLaunchOptions
                    {
                        Name = transport.UnloadingPointText,
                        NavigationMode = NavigationMode.Driving
                    });
                }
            }
        }
    }
}

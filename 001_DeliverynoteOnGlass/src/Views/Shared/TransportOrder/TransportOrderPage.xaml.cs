/*
 * Shows a list of transport orders and lets the user open an order, navigate to its location or
 * phone its contact. The constructor builds a TransportOrderViewModel, makes it the binding
 * context and shows every OnDisplayAlert event as a native alert. Each tap handler takes the
 * tapped order from the sender's BindingContext. It then pushes a detail page, starts routing or
 * opens the dialer. Failures are reported through Model.RaiseDisplayAlert.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Resources;
using System.Collections.Generic;
using DeliverynoteOnGlass.Model;
using Xamarin.Essentials;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.ViewModels.TransportOrder;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportOrderPage : ContentPage
    {
        #region FIELDS
        #endregion

        #region CONSTRUCTION
        public TransportOrderPage(List<TransportOrderModel> orders)
        {
            InitializeComponent();
            // Each gallery item's view is built by CreateTransportOrderView.
            galleryCollection.ItemTemplate = new DataTemplate(CreateTransportOrderView);
            Model = new TransportOrderViewModel(orders, ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance);
            BindingContext = Model;
            // Any OnDisplayAlert event from the view model is shown with its title, message and
            // button caption.
            Model.OnDisplayAlert += async (s, e) => await DisplayAlert(e.Title, e.Message, e.ButtonCaption);

            // The column count is recalculated on every layout change, so it follows size changes
            // after the page is built.
            LayoutChanged += OnLayoutChanged;
        }

        void OnLayoutChanged(object sender, EventArgs e)
        {
            // A small device gets one column and any other device gets two.
            if(!DeviceManager.IsASmallDevice())
            {
                Model.Columns = 2;
            }else{
                Model.Columns = 1;
            }
            
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Assigned once in the constructor and used by every handler for alerts and the full order
        /// list.
        /// </summary>
        internal TransportOrderViewModel Model
        {
            get;
            set;
        }
        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// HeaderControl event handler. User navigates back to the previous page
        /// </summary>
        void OnHeaderGoBackTabbed(object sender, EventArgs e)
        {
            // The pop is posted to the main thread, because navigation must run there.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
        }

        async void OnNavigateToClicked(object sender, EventArgs e)
        {
            var origin = sender as ImageButton;
            var order = origin.BindingContext as TransportOrderModel;

            if(order == null)
            {
                Model.RaiseDisplayAlert(AppResources.Attention, AppResources.Error_NoNavigationAppFound, AppResources.OK);
            }           
           
            // The handler is async void, so errors from starting the route are caught here and
            // shown as alerts.
            try
            {
                await GoogleNavigationExtension.NavigateToLocation(order.ToLocationItem(false));
            }
            catch(DisplayAlertException ex)
            {
                // The exception already carries its own title, message and caption.
                Model.RaiseDisplayAlert(ex.Title, ex.Message, ex.ButtonCaption);
            }
            catch(Exception)
            {
                // Any other failure is reported as having no navigation app.
                Model.RaiseDisplayAlert(AppResources.Attention, AppResources.Error_NoNavigationAppFound, AppResources.OK);
            }                     
        }

        void TransportOrderOverViewTabbed(object sender, EventArgs e)
        {
            var origin = sender as BindableObject;
            var transportOrder = origin.BindingContext as TransportOrderModel;

            Device.BeginInvokeOnMainThread(async () =>
            {
                // The overview page gets both the tapped order and every order the view model
                // holds.
                var transportOrderOverViewPage = new TransportOrderOverViewPage(transportOrder, Model.AllTransportOrders);
                await Navigation.PushAsync(transportOrderOverViewPage);
            });
        }

        void TransportOrderTabbed(object sender, EventArgs e)
        {
            var origin = sender as Frame;
            var transportOrder = origin.BindingContext as TransportOrderModel;

            // Two checks run in order before the position overview opens. A late-instructed order
            // asks first, then an unavailable order asks again. Answering No to either stops the
            // navigation. For example, a late and unavailable order needs two Yes answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if(transportOrder.IsInstructedLate())
                {
                    var answer = await DisplayAlert(AppResources.Attention, AppResources.Warning_TransportNumberIsInFuture, AppResources.Yes, AppResources.No);
                    if (!answer)
                    {
                        return;
                    }
                }

                if (!transportOrder.IsAvailable())
                {
                    var answer = await DisplayAlert(AppResources.Attention, AppResources.Warning_TransportNumberIsNotAvailable, AppResources.Yes, AppResources.No);
                    if (!answer)
                    {
                        return;
                    }
                }

                var transportOrderPositionOverViewPage = new TransportOrderPositionOverViewPage(transportOrder, Model.AllTransportOrders); 
                await Navigation.PushAsync(transportOrderPositionOverViewPage);
            });
        }

        void OnDialClicked(object sender, EventArgs e)
        {
            var origin = sender as ImageButton;
            var order = origin.BindingContext as TransportOrderModel;
            try
            {
                // A null or empty number shows a warning and skips the dialer.
                if(string.IsNullOrEmpty(order.NumberToDial))
                {
                    Model.RaiseDisplayAlert(AppResources.Warning, AppResources.Error_PhoneNumberNotFound, AppResources.OK);
                    return;
                }

                PhoneDialer.Open(order.NumberToDial);
            }
            catch(Exception ex)
            {
                // Any exception from opening the dialer is shown with its own message.
                Model.RaiseDisplayAlert(AppResources.Error, ex.Message, AppResources.OK);
            }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    /// <summary>
    /// The positions of one transport order: the local notes delivered for it. A tap on a note
    /// opens its detail page; the notes of the order and its siblings are signed together on
    /// TransportOrderOverViewPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportOrderPositionOverViewPage : ContentPage
    {
        readonly TransportOrderModel _order;
        readonly List<TransportOrderModel> _orders;

        public TransportOrderPositionOverViewPage(TransportOrderModel order, List<TransportOrderModel> orders)
        {
            _order = order;
            _orders = orders;
            InitializeComponent();
            BindingContext = order;
        }

        /// <summary>
        /// The notes are read again each time the page shows, so a note signed meanwhile shows its
        /// new state.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var notes = await ContentManager.Instance.GetTransportOrderDeliveryOverview(_order, _order.IncludedTransportOrderNumbers);
            _positions.ItemsSource = notes.Where(x => x.DayOrderNo == _order.OrderNumber).ToList();
        }

        void OnHeaderGoBackTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
        }

        void OnSignAllClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushAsync(new TransportOrderOverViewPage(_order, _orders)));
        }
    }
}

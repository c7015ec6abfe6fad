/*
 * Builds an action that opens a creation page for the given transport order, passing along the
 * model's full order list, and refreshes the model's order data when that page disappears.
 */
namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    using System;
    using DeliverynoteOnGlass.Model;
    using DeliverynoteOnGlass.Resources;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class TransportOrderPage : ContentPage
    {
        private Action CreateOpenTransportOrderCreationAction(TransportOrderModel transportOrder)
        {
            return async () =>
            {
                var creationPage = new TransportOrderCreationPage(transportOrder, Model.AllTransportOrders);
                // The handler is attached before the push, so the refresh runs each time this page
                // leaves view, whether it is popped or covered by another pushed page.
                creationPage.Disappearing += async (s, e) =>
                {
                    await Model.RefreshOrderCont();
                };
                await Navigation.PushAsync(creationPage);
            };
        }
    }
}

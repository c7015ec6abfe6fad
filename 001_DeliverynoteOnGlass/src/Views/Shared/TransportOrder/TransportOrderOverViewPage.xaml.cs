/*
 * Binds a TransportOrderOverViewModel, built for one order and its sibling orders, to three
 * signature pads: operator, driver and recipient. The constructor gives the model one callback per
 * pad that renders that pad to PNG bytes, then makes the model the binding context. Each pad has
 * the same three handlers: a finished stroke asks the model to check that signature, clearing the
 * pad clears it in the model, and the overtake button has the model take the signature over,
 * empties the pad and reloads the orders.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.TransportOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    /// <summary>
    /// The orders of one construction site and vehicle with their notes; one signature per role is
    /// taken over onto all of their notes at once.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportOrderOverViewPage : ContentPage
    {
        public TransportOrderOverViewPage(TransportOrderModel order, List<TransportOrderModel> orders)
        {
            InitializeComponent();
            Model = new TransportOrderOverViewModel(order, orders, ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance);
            // The callbacks read the pad only when the model invokes them, so each call returns
            // the strokes drawn up to then; Task.FromResult only wraps the synchronous rendering.
            Model.OperatorSignatureFromStream = () => Task.FromResult(OperatorSignature.ToPngByteArray());
            Model.DriverSignatureFromStream = () => Task.FromResult(DriverSignature.ToPngByteArray());
            Model.RecipientSignatureFromStream = () => Task.FromResult(RecipientSignature.ToPngByteArray());
            BindingContext = Model;
        }

        internal TransportOrderOverViewModel Model { get; }

        void OnHeaderGoBackTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
        }

        async void OnOperatorStrokeCompleted(object sender, EventArgs e) => await Model.CheckOperatorSignature();

        void OnOperatorCleared(object sender, EventArgs e) => Model.ClearOperatorSignature();

        async void OnOperatorOvertakeClicked(object sender, EventArgs e)
        {
            // The model takes the signature over before the pad is emptied, and the orders are
            // refreshed last; the driver and recipient handlers keep the same order.
            Model.OvertakeOperatorSignature();
            OperatorSignature.Clear();
            await Model.RefreshTransportOrders();
        }

        async void OnDriverStrokeCompleted(object sender, EventArgs e) => await Model.CheckDriverSignature();

        void OnDriverCleared(object sender, EventArgs e) => Model.ClearDriverSignature();

        async void OnDriverOvertakeClicked(object sender, EventArgs e)
        {
            Model.OvertakeDriverSignature();
            DriverSignature.Clear();
            await Model.RefreshTransportOrders();
        }

        async void OnRecipientStrokeCompleted(object sender, EventArgs e) => await Model.CheckRecipientSignature();

        void OnRecipientCleared(object sender, EventArgs e) => Model.ClearRecipientSignature();

        async void OnRecipientOvertakeClicked(object sender, EventArgs e)
        {
            Model.OvertakeRecipientSignature();
            RecipientSignature.Clear();
            await Model.RefreshTransportOrders();
        }
    }
}

using System;
using DeliverynoteOnGlass.ViewModels.TransportOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    /// <summary>
    /// One row of the order list on TransportOrderCreationPage. The instance the page creates with
    /// its <see cref="root"/> serves as the factory of the rows; taps go to the page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportOrderItemTemplate : ContentView
    {
        internal TransportOrderCreationPage root;

        /// <summary>
        /// The page's view model, for the captions of the row.
        /// </summary>
        public TransportOrderCreationViewModel Model => root?.Model;

        internal object LoadDataTemplate()
        {
            var row = new TransportOrderItemTemplate { root = root };
            row.InitializeComponent();
            return row;
        }

        void TransportOrderOverViewTabbed(object sender, EventArgs e) => root.TransportOrderOverViewTabbed(sender, e);

        void OnNavigateToClicked(object sender, EventArgs e) => root.OnNavigateToClicked(sender, e);
    }
}

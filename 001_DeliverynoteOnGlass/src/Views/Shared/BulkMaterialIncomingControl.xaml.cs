/*
 * Code-behind for a detail tab page of bulk material positions: each swipe-view handler takes the
 * gesture's parameter and runs the matching delete, edit or item-tapped command on the view model,
 * which must implement IDragDropListView<BulkMaterialPosition>.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Data;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Models;
using DeliverynoteOnGlass.Resources.Localization;
using DeliverynoteOnGlass.Services;
using DeliverynoteOnGlass.ViewModels.Shared;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BulkMaterialIncomingDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        public BulkMaterialIncomingDetailMainPage()
        {
            InitializeComponent();
        }

        private bool invalidate;

        void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            // Both casts throw InvalidCastException if e is not TappedEventArgs or the view model
            // lacks the interface; Parameter is passed to the command unchanged.
            var commandParameter = ((TappedEventArgs)e).Parameter;
            ((IDragDropListView<BulkMaterialPosition>)ViewModel).DeleteItemCommand.Execute(commandParameter);
        }

        void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            var commandParameter = ((TappedEventArgs)e).Parameter;
            ((IDragDropListView<BulkMaterialPosition>)ViewModel).EditItemCommand.Execute(commandParameter);
        }

        void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            // Same pattern as the delete and edit handlers, routed to ItemTappedCommand.
            var commandParameter = ((TappedEventArgs)e).Parameter;
            ((IDragDropListView<BulkMaterialPosition>)ViewModel).ItemTappedCommand.Execute(commandParameter);
        }
    }
}

/*
 * Builds the list of transport orders offered when creating from a selected order. It keeps orders
 * for the same construction site and vehicle whose time window overlaps the selected one, keeps
 * one per material and unloading point, and loads material counts for each from the content
 * manager. The constructor starts this fill without awaiting it, so TransportOrders stays null
 * until the fill ends, and any error appears as an alert. Selection changes on shown orders raise
 * HaveMaterialSelected, and RefreshOrderCount reloads the counts once TransportOrders is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common;

namespace DeliverynoteOnGlass.ViewModels.TransportOrder
{
    public class TransportOrderCreationViewModel : BaseViewModel
    {
        private readonly IContentManager _contentManager;

        private TransportOrderModel _selectedTransportOrder;
        public TransportOrderCreationViewModel(TransportOrderModel selectedTransportOrder,
                                               List<TransportOrderModel> orders,
                                               IConnectionManager connectionManager,
                                               ILocalizationManager localizationManager,
                                               IContentManager contentManager)
            : base(connectionManager, localizationManager)
        {
            _contentManager = contentManager;

            SelectedTransportOrder = selectedTransportOrder;

            // The constructor returns before the orders load, so bindings first see
            // TransportOrders as null and are updated by the notification at the end of the fill.
            StartFillTransportOrders(orders, selectedTransportOrder);
        }

        /// <summary>
        /// Exceptions from an async void method cannot reach the caller, so the catch turns any
        /// failure during the fill into an alert.
        /// </summary>
        private async void StartFillTransportOrders(List<TransportOrderModel> orders, TransportOrderModel selectedTransportOrder)
        {
            try
            {
                await FillTransportOrders(orders, selectedTransportOrder);
            }
            catch (Exception ex)
            {
                RaiseDisplayAlert(AppResources.Attention, ex.Message, AppResources.OK);
            }
        }

        public List<TransportOrderModel> TransportOrders { get; set; }

        public TransportOrderModel SelectedTransportOrder
        {
            get => _selectedTransportOrder;
            set => SetProperty(ref _selectedTransportOrder, value);
        }

        /// <summary>
        /// This is false while TransportOrders is still null and while no order is chosen.
        /// </summary>
        public bool HaveMaterialSelected => TransportOrders?.Any(x => x.IsChoosen) == true;
        /// <summary>
        /// TransportOrders and SelectedTransportOrder must be set before this is called. A null
        /// summary leaves that order's previous counts unchanged.
        /// </summary>
        public async Task RefreshOrderCount()
        {
            foreach (TransportOrderModel order in TransportOrders)
            {
                TransportOrderMaterialSummaryModel quantity = await _contentManager.GetTransportOrderMaterialCount(order, SelectedTransportOrder.IncludedTransportOrderNumbers);
                
                if (quantity != null)
                {
                    order.OrderedTransportOrderMaterialOrders = quantity.TransportOrderQuantity;
                    order.OrderedTransportOrderMaterialOrdersQuantity = quantity.TransportDeliveryOrderQuantity;
                }
            }
        }

        public void RaiseDisplayAlert(string title, string message, string buttonCaption)
        {
            FireDisplayAlert(new DisplayAlertEventArgs(title, message, buttonCaption, false));
        }

        private async Task FillTransportOrders(List<TransportOrderModel> orders, TransportOrderModel selectedTransportOrder)
        {
            List<TransportOrderModel> ordersToShow = new List<TransportOrderModel>();

            // The window test matches if the order starts inside the selected window, ends inside
            // it, or contains it. For example, selected 8–12 and order 10–14 match the first case.
            foreach (TransportOrderModel order in orders.Where(x => x.ConstructionSiteNo == selectedTransportOrder.ConstructionSiteNo && x.VehicleSignPlate == selectedTransportOrder.VehicleSignPlate
                                                                 && ((selectedTransportOrder.OrderFrom <= x.OrderFrom && selectedTransportOrder.OrderTil >= x.OrderFrom)
                                                                     || (selectedTransportOrder.OrderFrom <= x.OrderTil && selectedTransportOrder.OrderTil >= x.OrderTil)
                                                                     || (selectedTransportOrder.OrderFrom >= x.OrderFrom && selectedTransportOrder.OrderTil <= x.OrderTil))))
            {
                // Only the first order in input order is kept for each pair of material name and
                // unloading point.
                if (!ordersToShow.Any(x => x.SortMaterialName == order.SortMaterialName && x.UnloadingPointText == order.UnloadingPointText))
                {
                    // Only shown orders get this handler, so choosing one refreshes the
                    // HaveMaterialSelected binding.
                    order.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName.Equals("IsChoosen"))
                            OnPropertyChanged("HaveMaterialSelected");
                    };

                    TransportOrderMaterialSummaryModel quantity = await _contentManager.GetTransportOrderMaterialCount(order, selectedTransportOrder.IncludedTransportOrderNumbers);

                    if (quantity != null)
                    {
                        order.OrderedTransportOrderMaterialOrders = quantity.TransportOrderQuantity;
                        order.OrderedTransportOrderMaterialOrdersQuantity = quantity.TransportDeliveryOrderQuantity;
                    }
                    ordersToShow.Add(order);
                }
            }

            // The list is sorted by start time, and ties are sorted by end time.
            TransportOrders = ordersToShow.OrderBy(x => x.OrderFrom).ThenBy(x => x.OrderTil).ToList();
            // Every order starts unchosen, so HaveMaterialSelected begins false.
            TransportOrders.ForEach(x => x.IsChoosen = false);
            // TransportOrders is a plain auto-property, so bindings learn of the new list only
            // through this explicit notification.
            OnPropertyChanged("TransportOrders");
        }
    }
}

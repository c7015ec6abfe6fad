/*
 * Prepares transport orders for display by merging orders for the same construction site and
 * vehicle whose time ranges overlap. FillTransportOrders walks the orders in input order and
 * fetches a count for each one. It then either starts a new entry or folds the order into the
 * first matching entry, adding its count, recording its number and widening the range. The
 * constructor starts this without awaiting, so TransportOrders stays null until the work completes
 * and raises its notification. RefreshOrderCont later fetches counts again for the merged entries.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.ViewModels.TransportOrder
{
    public class TransportOrderViewModel : BaseViewModel
    {
        private readonly IContentManager _contentManager;
        /// <summary>
        /// One column unless the page sets another value.
        /// </summary>
        private int _columns = 1;

        public TransportOrderViewModel(List<TransportOrderModel> orders, IConnectionManager connectionManager, ILocalizationManager localizationManager, IContentManager contentManager)
            : base(connectionManager, localizationManager)
        {
            _contentManager = contentManager;

            AllTransportOrders = orders;
            FillTransportOrders(orders);
        }

        private async Task FillTransportOrders(List<TransportOrderModel> orders)
        {
            List<TransportOrderModel> ordersToShow = new List<TransportOrderModel>();
            foreach (TransportOrderModel order in orders)
            {
                // Overlap covers three cases: the order spans x's start, spans x's end, or lies
                // inside x. Example: x from 8 to 12 and order from 10 to 14 match through the end
                // case. Bounds are inclusive, so touching ranges merge. The test uses x's already
                // widened range, so results depend on input order.
                TransportOrderModel foundSameOrder = ordersToShow.FirstOrDefault(x =>
                    x.ConstructionSiteNo == order.ConstructionSiteNo && x.VehicleSignPlate == order.VehicleSignPlate
                    && ((order.OrderFrom <= x.OrderFrom && order.OrderTil >= x.OrderFrom)
                        || (order.OrderFrom <= x.OrderTil && order.OrderTil >= x.OrderTil)
                        || (order.OrderFrom >= x.OrderFrom && order.OrderTil <= x.OrderTil)));

                // Fetched before the merge decision so the count can be added to an existing
                // entry.
                order.OrderedTransportOrders = await _contentManager.GetTransportOrderCountAsync(order, false);
                if (foundSameOrder == null)
                {
                    // A new entry lists its own order number first, followed by those of orders
                    // folded into it.
                    order.IncludedTransportOrderNumbers ??= new();
                    order.IncludedTransportOrderNumbers.Add(order.OrderNumber);
                    ordersToShow.Add(order);
                }
                else
                {
                    // foundSameOrder is one of the input objects, so summing and widening below
                    // also change that order inside AllTransportOrders.
                    foundSameOrder.OrderedTransportOrders += order.OrderedTransportOrders;
                    foundSameOrder.IncludedTransportOrderNumbers.Add(order.OrderNumber);

                    if (foundSameOrder.OrderFrom > order.OrderFrom)
                        foundSameOrder.OrderFrom = order.OrderFrom;

                    if (foundSameOrder.OrderTil < order.OrderTil)
                        foundSameOrder.OrderTil = order.OrderTil;
                }
            }

            // Entries are shown by start, then end.
            TransportOrders = ordersToShow.OrderBy(x => x.OrderFrom).ThenBy(x => x.OrderTil).ToList();
            OnPropertyChanged(nameof(TransportOrders));
        }

        public async Task RefreshOrderCont()
        {
            // Needs TransportOrders to be filled first. Each entry's count is replaced by a
            // freshly fetched value, with the second argument set to true, and no change
            // notification is raised here.
            foreach (TransportOrderModel orderModel in TransportOrders)
                orderModel.OrderedTransportOrders = await _contentManager.GetTransportOrderCountAsync(orderModel, true);
        }

        public List<TransportOrderModel> AllTransportOrders { get; set; }

        public List<TransportOrderModel> TransportOrders { get; set; }

        public int Columns
        {
            get { return _columns; }
            set
            {
                _columns = value;
                OnPropertyChanged(nameof(Columns));
            }
        }

        /// <summary>
        /// Reads OrderFrom of the first order in input order, not in sorted order. It needs a
        /// non-empty list, since FirstOrDefault yields null otherwise.
        /// </summary>
        public DateTime Today => AllTransportOrders.FirstOrDefault().OrderFrom;

        /// <summary>
        /// Packs the three texts into DisplayAlertEventArgs and raises them through
        /// FireDisplayAlert from the base class.
        /// </summary>
        public void RaiseDisplayAlert(string title, string message, string buttonCaption) => FireDisplayAlert(new DisplayAlertEventArgs(title, message, buttonCaption, false));
    }
}

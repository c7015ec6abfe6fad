/*
 * Singleton that keeps the last loaded transport orders and rebuilds an observable collection from
 * them when a new list differs in size or holds an unmatched order. TransportOrdersChanged always
 * passes true and may fire twice in one call.
 */
namespace DeliverynoteOnGlass.Service
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Model;

    public class TransportOrderManager
    {
        private static TransportOrderManager _instance;

        private List<TransportOrderModel> _lastLoadedTransportModels;

        /// <summary>
        /// The initializer runs once, so every read returns the same object.
        /// </summary>
        public static TransportOrderManager Instance { get; } = _instance ?? (_instance = new TransportOrderManager());

        public event EventHandler<bool> TransportOrdersChanged; 

        public ObservableCollection<TransportOrderModel> ActualTransportOrders { get; private set; }
        
        public void SetTransportOrderModel(List<TransportOrderModel> transportOrders)
        {
            transportOrders = transportOrders ?? new List<TransportOrderModel>();

            // With no earlier orders, the list is taken as it is and the method notifies once.
            if (_lastLoadedTransportModels == null || !_lastLoadedTransportModels.Any())
            {
                _lastLoadedTransportModels = transportOrders;
                ActualTransportOrders = new ObservableCollection<TransportOrderModel>(transportOrders);
                TransportOrdersChanged?.Invoke(this, true);
                return;
            }

            if (_lastLoadedTransportModels.Count != transportOrders.Count)
            {
                _lastLoadedTransportModels = transportOrders;
                ActualTransportOrders = new ObservableCollection<TransportOrderModel>(transportOrders);
                TransportOrdersChanged?.Invoke(this, true);
            }
            
            foreach (var order in transportOrders)
            {
                // Orders match on number, start and end together, so a changed OrderTil replaces
                // the whole list and stops the scan.
                var lastLoaded = _lastLoadedTransportModels.FirstOrDefault(x => x.OrderNumber == order.OrderNumber && x.OrderFrom == order.OrderFrom && x.OrderTil == order.OrderTil);
                if (lastLoaded == null)
                {
                    _lastLoadedTransportModels = transportOrders;
                    ActualTransportOrders = new ObservableCollection<TransportOrderModel>(transportOrders);
                    TransportOrdersChanged?.Invoke(this, true);
                    break;
                }
            }

            // A non-empty list notifies even when nothing changed, while an empty list notifies
            // only through the count branch.
            if (transportOrders.Any())
            {
                TransportOrdersChanged?.Invoke(this, true);
            }
        }
    }
}

/*
 * Transport order as received and shown in the app: customer, construction site, vehicle, loading
 * and unloading points and the order time window. Computed properties derive what views need, such
 * as the phone to dial, the merged vehicle type and whether the window covers the present.
 * Properties marked [JsonIgnore] hold view state and summaries set from outside and stay out of
 * JSON. Only the window setters and the SetField properties raise PropertyChanged; the plain
 * auto-properties change silently.
 */
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass.Model
{
    public class TransportOrderModel : INotifyPropertyChanged
    {
        public string TenantId { get; set; }
        public string CustomerNo { get; set; }
        public string CustomerAddressLine1 { get; set; }
        public string CustomerAddressLine2 { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerPostalCode { get; set; }
        public string CustomerLocation { get; set; }
        public string CustomerPhone { get; set; }
        public string OrderNumber { get; set; }

        private DateTime _orderFrom;
        public DateTime OrderFrom
        {
            get => _orderFrom;
            set
            {
                _orderFrom = value;
                // Announces IsFirst, which depends on the start; OrderFrom itself and
                // OrderDuration are not announced.
                OnPropertyChanged(nameof(IsFirst));
            }
        }

        private DateTime _orderTil;
        public DateTime OrderTil
        {
            get => _orderTil;
            set
            {
                _orderTil = value;
                // Same as for OrderFrom: only IsFirst is announced.
                OnPropertyChanged(nameof(IsFirst));
            }
        }

        public string SortMaterialName { get; set; }
        public double OrderQuantity { get; set; }
        public QuantityUnit OrderQuantityUnit { get; set; }
        public string ConstructionSitePhone { get; set; }
        public string VehicleNo { get; set; }
        public string VehicleSignPlate { get; set; }
        public string VehicleBody { get; set; }
        public string VehicleType { get; set; }
        public string OrderVehicleType { get; set; }
        public string UnloadingPointText { get; set; }
        public double UnloadingPointLatitude { get; set; }
        public double UnloadingPointLongitude { get; set; }
        public string ConstructionSiteNo { get; set; }
        public string ConstructionSiteAddressLine1 { get; set; }
        public string ConstructionSiteStreet { get; set; }
        public string ConstructionSitePostalCode { get; set; }
        public string ConstructionSiteLocation { get; set; }
        public string LoadingPointText { get; set; }
        public double LoadingPointLatitude { get; set; }
        public double LoadingPointLongitude { get; set; }
        [JsonIgnore]
        public bool HavePhoneNumber => !string.IsNullOrEmpty(ConstructionSitePhone) || !string.IsNullOrEmpty(CustomerPhone);
        [JsonIgnore]
        public string NumberToDial => string.IsNullOrEmpty(ConstructionSitePhone) ? CustomerPhone : ConstructionSitePhone;

        [JsonIgnore]
        public TimeSpan OrderDuration => OrderTil - OrderFrom;
        [JsonIgnore]
        public bool IsFirst => OrderFrom <= DateTime.Now && OrderTil >= DateTime.Now;

        /// <summary>
        /// The order is planned for a later day than today.
        /// </summary>
        public bool IsInstructedLate() => OrderFrom.Date > DateTime.Today;

        /// <summary>
        /// The order is not over yet.
        /// </summary>
        public bool IsAvailable() => OrderTil >= DateTime.Now;
        /// <summary>
        /// Joins both only when an order type is set and differs, e.g. "Truck" and "Trailer" give
        /// "Truck / Trailer"; otherwise VehicleType alone.
        /// </summary>
        [JsonIgnore]
        public string MergedVehicleType => !string.IsNullOrEmpty(OrderVehicleType) && VehicleType != OrderVehicleType ? VehicleType + " / " + OrderVehicleType : VehicleType;

        private int _orderedTransportOrders;
        [JsonIgnore]
        public int OrderedTransportOrders { get => _orderedTransportOrders; set => SetField(ref _orderedTransportOrders, value); }

        private int _orderedTransportOrderMaterialOrders;
        [JsonIgnore]
        public int OrderedTransportOrderMaterialOrders { get => _orderedTransportOrderMaterialOrders; set => SetField(ref _orderedTransportOrderMaterialOrders, value); }

        private double _orderedTransportOrderMaterialOrdersQuantity;
        [JsonIgnore]
        public double OrderedTransportOrderMaterialOrdersQuantity { get => _orderedTransportOrderMaterialOrdersQuantity; set => SetField(ref _orderedTransportOrderMaterialOrdersQuantity, value); }

        private bool _isChoosen;
        /// <summary>
        /// View selection state, notified through SetField.
        /// </summary>
        [JsonIgnore]
        public bool IsChoosen { get => _isChoosen; set => SetField(ref _isChoosen, value); }

        [JsonIgnore]
        public List<TransportOrderMaterialSummaryModel> InnerTransportMaterialOrders { get; set; }

        [JsonIgnore]
        public List<string> IncludedTransportOrderNumbers { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // The default comparer decides, so assigning 3 over 3 returns false and raises
            // nothing.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}

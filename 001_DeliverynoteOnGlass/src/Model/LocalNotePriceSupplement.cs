/*
 * Price supplement line of a delivery note, stored as a SQLite row and also serialized with
 * Json.NET. It raises PropertyChanged itself for Quantity, Material, ForeignDeliveryNoteNumber and
 * the display fields so edits reach bound views. Properties marked [JsonIgnore] stay out of JSON
 * but, lacking [Ignore], are still table columns. Equals compares the stored fields, so two lines
 * count as equal only when keys, article, quantity, charge type and order all match.
 */
using DeliveryNoteWebService.Common.Enums;
using Newtonsoft.Json;
using SQLite;
using System;
using System.ComponentModel;

namespace DeliverynoteOnGlass.Model
{
    [Table("LocalNotePriceSupplement")]
    public class LocalNotePriceSupplement : INotifyPropertyChanged, IEquatable<LocalNotePriceSupplement>
    {
        private double _quantity;
        private string _PriceSupplementDescription;
        private double _PriceSupplementTotalQuantity;
        private string _material;
        private string _foreignDeliveryNoteNumber;
        private bool _isVisible;

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public int DeliveryNoteId { get; set; }

        public int OriginalId { get; set; }

        public string ArticleNo { get; set; }

        public string ArticleDescription { get; set; }

        public ArticleUnit Unit { get; set; }

        public ArticleType Type { get; set; }

        public double Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                RaisePropertyChanged(nameof(Quantity));
            }
        }

        /// <summary>
        /// The attribute does not set the property: a new instance holds the enum's zero value
        /// until assigned, and Json.NET consults the attribute only under DefaultValueHandling
        /// settings.
        /// </summary>
        [DefaultValue(ChargeType.Position)]
        public ChargeType ChargeType { get; set; }

        [JsonIgnore]
        public string PriceSupplementDescription
        {
            get { return _PriceSupplementDescription; }
            set
            {
                _PriceSupplementDescription = value;
                RaisePropertyChanged(nameof(PriceSupplementDescription));
            }
        }

        [JsonIgnore]
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        [JsonIgnore]
        public double PriceSupplementTotalQuantity
        {
            get { return _PriceSupplementTotalQuantity; }
            set
            {
                _PriceSupplementTotalQuantity = value;
                RaisePropertyChanged(nameof(PriceSupplementTotalQuantity));
            }
        }

        public string Material
        {
            get { return _material; }
            set
            {
                _material = value;
                RaisePropertyChanged(nameof(Material));
            }
        }

        public string ForeignDeliveryNoteNumber
        {
            get { return _foreignDeliveryNoteNumber; }
            set
            {
                _foreignDeliveryNoteNumber = value;
                RaisePropertyChanged(nameof(ForeignDeliveryNoteNumber));
            }
        }

        public int SortOrder { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonIgnore]
        public bool ExistsInOptimize { get; set; }

        /// <summary>
        /// Fires on every assignment; setters do not check whether the value changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public bool Equals(LocalNotePriceSupplement other)
        {
            // Null never equals an instance.
            if (other == null)
            {
                return false;
            }
            // Quantity uses double.Equals, so NaN equals NaN here, unlike with ==.
            // PriceSupplementDescription, IsVisible, PriceSupplementTotalQuantity and
            // ExistsInOptimize are left out, so display state does not affect equality.
            // List.Contains and IndexOf use this through IEquatable; hashing collections use the
            // inherited GetHashCode.
            return Quantity.Equals(other.Quantity) &&
                   Type == other.Type &&
                   Unit == other.Unit &&
                   ArticleDescription == other.ArticleDescription &&
                   ArticleNo == other.ArticleNo &&
                   OriginalId == other.OriginalId &&
                   DeliveryNoteId == other.DeliveryNoteId &&
                   Id == other.Id &&
                   ChargeType == other.ChargeType &&
                   other.Material == Material &&
                   other.ForeignDeliveryNoteNumber == ForeignDeliveryNoteNumber &&
                   SortOrder == other.SortOrder;
        }
    }
}

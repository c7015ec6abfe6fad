/*
 * Backs the entry page for one price supplement. It keeps the chosen template, a quantity, and the
 * delivery quantity and unit given by the caller. For the QuantityXDeliveryQuantity charge type it
 * builds a localized hint from the quantity per delivery quantity. The template constructor leaves
 * Quantity at zero, so no hint is built there. The constructor from an existing supplement sets
 * Quantity first, which is why InitQuantity must run before InitializeAdditionalText.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;

using DeliveryNoteWebService.Common.Enums;

using DeliverynoteOnGlass.Localization.Extensions;

namespace DeliverynoteOnGlass.ViewModels.PriceSupplement
{
    public class PriceSupplementEntryPageModel : BaseViewModel
    {
        private double _quantity;
        private double? _deliveryQuantity;
        private QuantityUnit? _quantityUnit;
        private string _AdditionalText;
        public PriceSupplementEntryPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, PriceSupplementTemplate selectedItem, double? deliveryQuantity, QuantityUnit? quantityUnit)
            : base(connectionManager, localizationManager)
        {
            SelectedItem = selectedItem;
            _deliveryQuantity = deliveryQuantity;
            _quantityUnit = quantityUnit;
            InitializeAdditionalText();
            OnPropertyChanged(nameof(SelectedItem));
        }

        public PriceSupplementEntryPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, LocalNotePriceSupplement priceSupplement, double? deliveryQuantity, QuantityUnit? quantityUnit)
            : base(connectionManager, localizationManager)
        {
            SelectedItem = priceSupplement.ToTemplateModel();
            _deliveryQuantity = deliveryQuantity;
            _quantityUnit = quantityUnit;
            // Must come before InitializeAdditionalText, which returns early while Quantity is
            // still zero.
            InitQuantity(priceSupplement.Quantity, priceSupplement.PriceSupplementTotalQuantity);
            InitializeAdditionalText();
            OnPropertyChanged(nameof(SelectedItem));
        }

        public PriceSupplementTemplate SelectedItem { get; set; }

        /// <summary>
        /// The hint is shown only for this charge type, matching the only case in which
        /// InitializeAdditionalText fills it.
        /// </summary>
        public bool IsAdditionalTextVisible => SelectedItem.ChargeType == ChargeType.QuantityXDeliveryQuantity;

        public string AdditionalText
        {
            get => _AdditionalText;
            set
            {
                _AdditionalText = value;
                // Raises a notification so a hint built after binding reaches the page; the
                // Quantity setter raises none.
                OnPropertyChanged(nameof(AdditionalText));
            }
        }
        public double Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;
            }
        }

        public void InitializeAdditionalText()
        {
            if (SelectedItem == null)
                return;

            // A zero or negative quantity leaves AdditionalText as it was, null unless it was set
            // before.
            if (Quantity <= 0.0)
                return;

            if (SelectedItem.ChargeType == ChargeType.QuantityXDeliveryQuantity)
            {
                // For this charge type the caller must have passed a delivery quantity, because
                // .Value is read. Example: Quantity 30 and delivery quantity 8 give 3.75; the
                // format keeps at most two decimals and uses the current culture's separator.
                var amount = $"{Quantity / _deliveryQuantity.Value:0.##}";
                // The translated text is used as a format string whose placeholders 0, 1 and 2
                // receive the amount, the template's unit and the delivery unit, in that order.
                AdditionalText = string.Format(LocalizationManager.GetTranslation("PriceSupplementDialog"), amount, SelectedItem.Unit.ToLocalizedText(), _quantityUnit.ToLocalizedText());
            }
        }

        /// <summary>
        /// For the QuantityXDeliveryQuantity charge type a positive total quantity takes precedence over the item
        /// quantity.
        /// </summary>
        private void InitQuantity(double quantity, double priceSupplementTotalQuantity)
        {
            if (SelectedItem.ChargeType == ChargeType.QuantityXDeliveryQuantity && priceSupplementTotalQuantity > 0.0)
            {
                Quantity = priceSupplementTotalQuantity;
            }
            else
                Quantity = quantity;
        }
    }
}

/*
 * Collects a quantity for one price supplement in a modal page, starting either from a supplement
 * template or from a supplement already on a note. Both constructors normalise the delivery
 * quantity first, then build the view model from it and bind it, and focus the input field
 * whenever the page appears. Saving checks the quantity, converts it to a per-unit amount for
 * delivery-quantity charges, raises PriceSupplementChanged and closes the page. Cancelling raises
 * PriceSupplementAbort and closes the page.
 */
using System;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.PriceSupplement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PriceSupplementEntryPage : ContentPage
    {
        private double? _deliveryQuantity;

        public EventHandler<PriceSupplementsEventArgs> PriceSupplementChanged;

        public EventHandler PriceSupplementAbort;

        public PriceSupplementEntryPage(
            Model.PriceSupplementTemplate selectedItem,
            double? deliveryQuantity,
            QuantityUnit? quantityUnit)
        {
            InitializeComponent();

            // Must run before the view model is built, because the model receives the normalised
            // _deliveryQuantity rather than the raw argument.
            SetDeliveryQuantity(deliveryQuantity);

            Model = new ViewModels.PriceSupplement.PriceSupplementEntryPageModel(ConnectionManager.Instance, App.LocalizationManager, selectedItem, _deliveryQuantity, quantityUnit);
            this.BindingContext = Model;
            Appearing += (s, e) => _inputValue.Focus();
        }

        public PriceSupplementEntryPage(
            Model.LocalNotePriceSupplement priceSupplement,
            double? deliveryQuantity,
            QuantityUnit? quantityUnit)
        {
            InitializeComponent();

            SetDeliveryQuantity(deliveryQuantity);

            Model = new ViewModels.PriceSupplement.PriceSupplementEntryPageModel(ConnectionManager.Instance, App.LocalizationManager, priceSupplement, _deliveryQuantity, quantityUnit);
            this.BindingContext = Model;
            Appearing += (s, e) => _inputValue.Focus();
        }

        public ViewModels.PriceSupplement.PriceSupplementEntryPageModel Model { get; private set; }

        private async void OnCancelClicked(object sender, EventArgs e)
        {
            // Listeners are notified before the modal is popped.
            PriceSupplementAbort?.Invoke(this, EventArgs.Empty);
            await this.Navigation.PopModalAsync(false);
        }

        private async void OnSaveClicked(object sender, EventArgs e)
        {
            // Zero or negative quantities show an alert and keep the page open. No event is
            // raised.
            if (Model.Quantity <= 0)
            {
                await DisplayAlert(Model.LocalizationManager.GetTranslation("Error"), Model.LocalizationManager.GetTranslation("ValueIsMissing"), Model.LocalizationManager.GetTranslation("Cancel"));
                return;
            }

            if (Model.SelectedItem.ChargeType == ChargeType.QuantityXDeliveryQuantity)
            {
                // _deliveryQuantity is never null or zero here, but a negative value skips the
                // division. Example: an entered 10 with delivery quantity 4 is stored as 2.5.
                if (_deliveryQuantity > 0)
                {
                    Model.Quantity /= (double)_deliveryQuantity;
                }
            }

            PriceSupplementChanged?.Invoke(this, PriceSupplementsEventArgs.Create(Model.SelectedItem, Model.Quantity));
            await this.Navigation.PopModalAsync(false);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // The view model's additional text is rebuilt on every keystroke in the entry.
            Model.InitializeAdditionalText();
        }

        private void SetDeliveryQuantity(double? quantity)
        {
            // Null or zero become 1, so the later division leaves the entered quantity unchanged.
            if (quantity == null || quantity == 0)
            {
                _deliveryQuantity = 1;
            }
            else
            {
                _deliveryQuantity = quantity;
            }
        }
    }
}

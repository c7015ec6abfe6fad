/*
 * View model for entering a skip article line. It exposes the selected price supplement template
 * together with quantity, material and foreign delivery note number. One constructor starts from a
 * template with empty entry fields. The other restores all four values from an existing
 * LocalNotePriceSupplement.
 */
namespace DeliverynoteOnGlass.ViewModels.Activities
{
    using Service;

    using DeliveryNoteWebService.Common.Dtos;
    using DeliveryNoteWebService.Common.Enums;
    using Localization.Interfaces;
    using Model;
    using ViewModels;
    using Xamarin.Forms;

    using DeliverynoteOnGlass.Extensions;

    public class SkipArticleEntryPageModel : BaseViewModel
    {
        private double _quantity;
        private string _material;
        private string _foreignDeliveryNoteNumber;

        public SkipArticleEntryPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, PriceSupplementTemplate selectedItem) : base(connectionManager, localizationManager)
        {
            this.SelectedItem = selectedItem;
            this.OnPropertyChanged(nameof(this.SelectedItem));
        }

        public SkipArticleEntryPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, LocalNotePriceSupplement priceSupplement) : base(connectionManager, localizationManager)
        {
            // The ToTemplateModel extension converts the stored supplement into the template shown
            // as SelectedItem.
            this.SelectedItem = priceSupplement.ToTemplateModel();
            this.Quantity = priceSupplement.Quantity;
            this.Material = priceSupplement.Material;
            this.ForeignDeliveryNoteNumber = priceSupplement.ForeignDeliveryNoteNumber;
            this.OnPropertyChanged(nameof(this.SelectedItem));
        }

        public PriceSupplementTemplate SelectedItem { get; set; }

        /// <summary>
        /// These setters only store the value and raise no change notification. The constructors
        /// set the fields, and only SelectedItem is announced explicitly.
        /// </summary>
        public double Quantity
        {
            get => this._quantity;
            set => this._quantity = value;
        }

        public string Material
        {
            get => this._material;
            set => this._material = value;
        }

        public string ForeignDeliveryNoteNumber
        {
            get => this._foreignDeliveryNoteNumber;
            set => this._foreignDeliveryNoteNumber = value;
        }
    }
}

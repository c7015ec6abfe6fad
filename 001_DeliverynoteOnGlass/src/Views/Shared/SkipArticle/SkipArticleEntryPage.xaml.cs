/*
 * Modal page for entering a quantity for a price supplement, opened either from a template or from
 * an existing local supplement. Both constructors wrap their argument in the same view model and
 * bind the page to it. Callers subscribe to the two public handler fields before showing the page;
 * Save or Cancel raises one of them, then closes the modal.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.Activities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.SkipArticle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipArticleEntryPage : ContentPage
    {
        public EventHandler<PriceSupplementsEventArgs> SkipArticleChanged;

        public EventHandler SkipArticleAddAbort; 

        public SkipArticleEntryPage(PriceSupplementTemplate selectedItem)
        {
            InitializeComponent();
            Model = new SkipArticleEntryPageModel(ConnectionManager.Instance, App.LocalizationManager, selectedItem);
            this.BindingContext = Model;
            // Runs on every appearance, so the entry field regains focus whenever the page is
            // shown.
            this.Appearing += (s, e) => _inputValue.Focus();
        }
        public SkipArticleEntryPage(LocalNotePriceSupplement priceSupplement)
        {
            InitializeComponent();
            Model = new SkipArticleEntryPageModel(ConnectionManager.Instance, App.LocalizationManager, priceSupplement);
            this.BindingContext = Model;
            this.Appearing += (s, e) => _inputValue.Focus();
        }


        public SkipArticleEntryPageModel Model { get; private set; }

        private async void OnCancelClicked(object sender, EventArgs e)
        {
            SkipArticleAddAbort?.Invoke(this, EventArgs.Empty);
            await this.Navigation.PopModalAsync(false);
        }

        private async void OnSaveClicked(object sender, EventArgs e)
        {
            // A zero or negative quantity shows an alert, keeps the page open and raises no event.
            if (Model.Quantity <= 0)
            {
                await this.DisplayAlert(Model.LocalizationManager.GetTranslation("Error"), Model.LocalizationManager.GetTranslation("ValueIsMissing"), Model.LocalizationManager.GetTranslation("Cancel"));
                return;
            }

            // The handler runs before the page is popped, while it is still on the modal stack.
            SkipArticleChanged?.Invoke(this, PriceSupplementsEventArgs.Create(Model.SelectedItem, Model.Quantity, Model.Material, Model.ForeignDeliveryNoteNumber));
            await this.Navigation.PopModalAsync(false);
        }
    }
}

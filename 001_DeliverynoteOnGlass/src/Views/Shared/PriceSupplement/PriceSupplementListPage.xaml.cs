/*
 * Code-behind for a page that lists price supplement templates for one local note. Tapping a
 * template opens a modal entry page: a skip-article page or a plain supplement page. When the
 * entry is confirmed, the result goes to the view model's select command and is then re-raised
 * through PriceSupplementChanged; a cancel is re-raised through PriceSupplementAbort. The IsTabbed
 * flag blocks further taps and switch toggles while a dialogue is open. Search text is forwarded
 * to the model.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.PriceSupplement;
using DeliverynoteOnGlass.Views.Shared.SkipArticle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.PriceSupplement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PriceSupplementListPage : ContentPage
    {
        /// <summary>
        /// Raised after the model has recorded the entry, with the entry page as sender.
        /// </summary>
        public EventHandler<PriceSupplementsEventArgs> PriceSupplementChanged;
        public EventHandler PriceSupplementAbort;
        /// <summary>
        /// Set when a dialogue opens and cleared only by that page's changed or abort handler; if
        /// neither fires, taps and toggles stay blocked.
        /// </summary>
        private bool IsTabbed = false;

        public List<int> _selectedList;
        private readonly LocalNote _selectedNote;
        private readonly bool _isShowNullBehaviorSet;

        public PriceSupplementListPage(LocalNote selectedNote, ObservableCollection<LocalNotePriceSupplement> alreadyAddedSupplements, bool isShowNullBehaviorSet)
        {
            InitializeComponent();
            _selectedNote = selectedNote;
            _isShowNullBehaviorSet = isShowNullBehaviorSet;
            // The model gets the same note, the already added supplements and the flag, and
            // becomes the binding context afterwards.
            Model = new PriceSupplementListPageModel(ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance, selectedNote, alreadyAddedSupplements, isShowNullBehaviorSet);
            BindingContext = Model;
        }

        public PriceSupplementListPageModel Model { get; private set; }

        /// <summary>
        /// The tab page that opened this list.
        /// </summary>
        public View ParentPage { get; set; }

        void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change runs the search with the full new text, not just the typed difference.
            Model.SearchCommand.Execute(e.NewTextValue);
        }

        async void OnPriceSupplementTabbed(object sender, EventArgs e)
        {
            // The cast throws if the event args are not TappedEventArgs; a tap is ignored when its
            // parameter is not a template or a dialogue is already open.
            if (((TappedEventArgs)e).Parameter is PriceSupplementTemplate priceSupplement && !IsTabbed)
            {
                IsTabbed = true;
                Model.SelectedItem = priceSupplement;
                //The quantity for the dialogue is taken from the note detail by default.
                var quantity = _selectedNote.DeliveryNoteDetail?.DeliveryQuantity;
                //Hourly-paid notes and incoming bulk notes take the quantity of the note itself.
                if (_selectedNote.NoteType == DeliveryNoteWebService.Common.Enums.DeliveryNoteType.HourlyPaidTaskDelivery || (_selectedNote?.NoteType == DeliveryNoteWebService.Common.Enums.DeliveryNoteType.Gravel && _selectedNote?.DeliveryDirection == DeliveryNoteWebService.Common.Enums.DeliveryDirection.Incoming))
                {
                    quantity = _selectedNote.DeliveryNote.DeliveryQuantity;
                }
                // The skip-article page is given only the template, so the quantity worked out
                // above is used only on the plain supplement path.
                if (priceSupplement.IsSkipArticle)
                {
                    var page = new SkipArticleEntryPage(priceSupplement);

                    page.SkipArticleChanged += (s, arg) =>
                    {
                        // A skip article is stored as an extended model keyed by the detail's id,
                        // carrying the entered quantity, material and foreign note number.
                        Model.SelectItemCommand.Execute(arg.PriceSupplement.ToExtendedModel(_selectedNote.DeliveryNoteDetail.Id, arg.Quantity, arg.Material, arg.ForeignDeliverNoteNumber, _isShowNullBehaviorSet));
                        IsTabbed = false;
                        PriceSupplementChanged?.Invoke(s, arg);
                    };

                    page.SkipArticleAddAbort += (s, args) =>
                    {
                        IsTabbed = false;
                        PriceSupplementAbort?.Invoke(s, args);
                    };

                    // The push is queued on the main thread, so this handler returns before the
                    // page is shown.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PushModalAsync(page);
                    });
                }
                else
                {
                    var page = new PriceSupplementEntryPage(Model.SelectedItem, quantity, _selectedNote.DeliveryNoteDetail?.QuantityUnit);

                    page.PriceSupplementChanged += (s, arg) =>
                    {
                        // A plain supplement is keyed by the note's own id, not the detail's id.
                        Model.SelectItemCommand.Execute(arg.PriceSupplement.ToModel(_selectedNote.DeliveryNote.Id, arg.Quantity, _isShowNullBehaviorSet));
                        IsTabbed = false;
                        PriceSupplementChanged?.Invoke(s, arg);
                    };

                    page.PriceSupplementAbort += (s, args) =>
                    {
                        IsTabbed = false;
                        PriceSupplementAbort?.Invoke(s, args);
                    };

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PushModalAsync(page);
                    });
                }
            }
        }

        void OnSwitchIsToggled(object sender, ToggledEventArgs e)
        {
            // Toggles are ignored while an entry dialogue is pending, so the model's switch state
            // stays as it was until that dialogue closes.
            if (IsTabbed == true)
            {
                return;
            }
            Model.SwitchIsToggledCommand.Execute(e.Value);
        }
    }
}

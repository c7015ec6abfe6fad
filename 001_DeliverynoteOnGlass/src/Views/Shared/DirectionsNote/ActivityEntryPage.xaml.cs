/*
 * Collects a quantity for one activity in a modal page and hands the result back through two
 * public event fields. Each constructor builds the same page model from the shared connection and
 * localization managers, starting either from an activity template or from an existing local note
 * activity. The caller subscribes to ActivityChanged or ActivityAddAbort, and the page raises one
 * of them before it pops itself without animation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.ViewModels.Activities;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityEntryPage : ContentPage
    {
        /// <summary>
        /// Raised only when the quantity is above zero.
        /// </summary>
        public EventHandler<ActivityChangedEventArgs> ActivityChanged;
        public EventHandler ActivityAddAbort;
        public ActivityEntryPage(ActivityTemplate selectedItem)
        {
            InitializeComponent();
            Model = new ActivityEntryPageModel(ConnectionManager.Instance, App.LocalizationManager, selectedItem);
            BindingContext = Model;
            // Focuses the input on every appearance, so the user can type at once.
            Appearing += (s, e) => { _inputValue.Focus(); };
        }
        public ActivityEntryPage(LocalNoteActivity activityDto)
        {
            InitializeComponent();
            Model = new ActivityEntryPageModel(ConnectionManager.Instance, App.LocalizationManager, activityDto);
            BindingContext = Model;
            Appearing += (s, e) => { _inputValue.Focus(); };
        }
        public ActivityEntryPageModel Model { get; private set; }

        async void OnCancelClicked(object sender, EventArgs e)
        {
            // Raised before the page leaves the modal stack.
            ActivityAddAbort?.Invoke(this, EventArgs.Empty);
            await Navigation.PopModalAsync(false);
        }

        async void OnSaveClicked(object sender, EventArgs e)
        {
            // A quantity of zero or less shows a localized error, keeps the page open and raises
            // no event.
            if (Model.Quantity <= 0)
            {
                await DisplayAlert(Model.LocalizationManager.GetTranslation("Error"), Model.LocalizationManager.GetTranslation("ValueIsMissing"), Model.LocalizationManager.GetTranslation("Cancel"));
                return;
            }

            ActivityChanged?.Invoke(this, ActivityChangedEventArgs.Create(Model.SelectedItem, Model.Quantity, Model.Activity, Model.ForeignDeliveryNoteNumber));
            await Navigation.PopModalAsync(false);
        }
    }
}

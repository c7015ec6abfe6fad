/*
 * Builds the Android main page by creating its view model from the shared app services, binding to
 * it, and wiring view model, localization and tab events to UI updates. Selecting a tab stores the
 * index in the view model and rebuilds the static note id list. Alerts raised by the view model
 * are shown and may then log the user out. Changes in the active note count toggle a warning
 * header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Views.Shared.ItemTemplates;
using DeliverynoteOnGlass.Views.Shared.TransportOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : ContentPage
    {
        public AppShellViewModel Model { get; set; }

        public AppShell()
        {
            InitializeComponent();

            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;

            // The behavior list passed to the view model starts empty.
            Model = new AppShellViewModel(ConnectionManager.Instance, App.LocalizationManager, App.LoginManager, App.KeepSyncWorkaround, App.RestService, AvailabilityHelper.Instance, new List<DeliveryNoteWebService.Common.Dtos.RawBehaviorDto>());

            BindingContext = Model;
            Model.NumberOfActiveNotesChanged += OnActiveNotesChanged;

            // Index 1 is the starting tab, and a language change resets the selection to it.
            _TabView.SelectedIndex = 1;

            App.LocalizationManager.LanguageChanged += (s, e) =>
            {
                _TabView.SelectedIndex = 1;
            };

            _TabView.SelectionChanged += (s, e) =>
            {
                MagicLogger.Instance.LogInfo($"TabView - Selection Changed {e}").SafeFireAndForget(false);
                // Model has a public setter, so it is checked for null before use.
                if (Model == null) return;
                Model.SelectedTabIndex = e;
                // The static ShowActiveNotes flag picks the list: if true, the ids come from the
                // active notes; otherwise they come from the inactive notes.
                AppShellViewModel.DeliveryNoteIds = AppShellViewModel.ShowActiveNotes ? Model.ActiveDeliveryNotes.ToSmallNotes() : Model.InActiveDeliveryNotes.ToSmallNotes();
            };

            Model.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);

                // A logged-in user without a backend connection only sees the alert and is never
                // logged out here, even when LogOut is set.
                if (App.LoginManager.IsUserLoggedInOnApp && !AvailabilityHelper.Instance.IsConnectedToTheBackend) return;

                if (e.LogOut)
                {
                    await App.LoginManager.Logout();
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PopAsync());
                }
            };
        }

        private void OnActiveNotesChanged(object sender, EventArgs e)
        {
            SetActiveDeliveryNotesCollectionViewHeaderContent();
        }

        public void OnRefreshingView(object sender, EventArgs e)
        {
            // The current tab index is passed so the view model knows which tab is being
            // refreshed.
            Model.UpdateDateFromOutside(_TabView.SelectedIndex);
        }

        private void OnTransportOrderClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // ToList copies the transport orders, so the page gets a snapshot.
                var view = new TransportOrderPage(Model.TransportOrders.ToList());
                await Navigation.PushAsync(view);
            });
        }

        private void SetActiveDeliveryNotesCollectionViewHeaderContent()
        {
            // The warning header is shown while the maximum is reached and cleared otherwise, and
            // both changes are posted to the main thread.
            if (Model.MaxNumberOfDeliveryNotesReached)
            {
                Device.BeginInvokeOnMainThread(() => ActiveDeliveryNotesCollectionView.Header = new WarningHeaderViewTemplate());
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => ActiveDeliveryNotesCollectionView.Header = null);
            }
        }
    }
}

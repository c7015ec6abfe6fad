/*
 * Builds the iOS tabbed shell page, creates its AppShellViewModel, binds it and reacts to the
 * model's events. Tab changes update the model's selected index and the shared DeliveryNoteIds
 * list. Alerts from the model are shown, and when flagged they log out and go back to the login
 * page. A change in the number of active notes turns a warning header on or off. Pull-to-refresh
 * and the transport order button hand off to the model or to navigation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared.ItemTemplates;
using DeliverynoteOnGlass.Views.Shared.TransportOrder;
using DeliveryNoteWebService.Common.Dtos;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShellIos : ExtendedTabbedPage
    {
        public AppShellViewModel Model { get; set; }

        public AppShellIos()
        {
            InitializeComponent();
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            Model = new AppShellViewModel(ConnectionManager.Instance, App.LocalizationManager, App.LoginManager, App.KeepSyncWorkaround, App.RestService, AvailabilityHelper.Instance, new List<RawBehaviorDto>());
            BindingContext = Model;
            Model.NumberOfActiveNotesChanged += OnActiveNotesChanged;

            // Opens on the second child, which GetCurrentTabIndex reports as index 1 unless its
            // title matches the done-notes translation.
            SelectedItem = Children[1];
            CurrentPageChanged += (s, e) =>
            {
                if (Model == null)
                {
                    return;
                }
                // The index is stored on the model so later refreshes know which tab's data is on
                // screen.
                Model.SelectedTabIndex = GetCurrentTabIndex();
                Trace.TraceInformation(Model.SelectedTabIndex.ToString());
                // The static ShowActiveNotes flag chooses which note list fills DeliveryNoteIds,
                // not the tab index just computed.
                AppShellViewModel.DeliveryNoteIds = AppShellViewModel.ShowActiveNotes ? Model.ActiveDeliveryNotes.ToSmallNotes() : Model.InActiveDeliveryNotes.ToSmallNotes();
            };

            Model.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);

                // Don't logout when we detect we are offline, the user can still use the app.
                if (App.LoginManager.IsUserLoggedInOnApp && !AvailabilityHelper.Instance.IsConnectedToTheBackend)
                {
                    return;
                }

                // The logout runs only after the alert is dismissed, because DisplayAlert is
                // awaited first.
                if (e.LogOut)
                {
                    await App.LoginManager.Logout();
                    Application.Current.MainPage = new NavigationPage(new Views.Shared.LoginPage());
                    // The pop is queued on the main thread, so it runs after the new
                    // NavigationPage has been set as MainPage.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                    });
                }
            };
        }
        
        private void OnActiveNotesChanged(object sender, EventArgs e)
        {
            SetActiveDeliveryNotesCollectionViewHeaderContent();
        }

        /// <summary>
        /// This is the LifeCycle method PullToRefresh
        /// </summary>
        public void OnRefreshingView(object sender, EventArgs e)
        {
            // Passes the visible tab's index so the model reloads the data for that tab.
            Model.UpdateDateFromOutside(GetCurrentTabIndex());
        }

        private int GetCurrentTabIndex()
        {
            var donatePageTitle = App.LocalizationManager.GetTranslation("DeliverynoteMarkedasDone");
            // A tab is matched by its localized title: a title equal to the
            // "DeliverynoteMarkedasDone" translation gives 0, and any other title gives 1.
            return CurrentPage.Title == donatePageTitle ? 0 : 1;
        }

        private void OnTransportOrderClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // ToList takes a copy of the transport orders as they are when the button is
                // clicked.
                var transportOrderPage = new TransportOrderPage(Model.TransportOrders.ToList());
                await Navigation.PushAsync(transportOrderPage);
            });
        }
        
        private void SetActiveDeliveryNotesCollectionViewHeaderContent()
        {
            // The header is swapped on the main thread, whatever thread raised
            // NumberOfActiveNotesChanged.
            if (Model.MaxNumberOfDeliveryNotesReached)
                {
                    Device.BeginInvokeOnMainThread(() => { ActiveDeliveryNotesCollectionView.Header = new WarningHeaderViewTemplate();});
                }
                else
                {
                    // Setting the header to null removes the warning once the limit no longer
                    // applies.
                    Device.BeginInvokeOnMainThread(() => { ActiveDeliveryNotesCollectionView.Header = null;});
                }
        }
    }
}

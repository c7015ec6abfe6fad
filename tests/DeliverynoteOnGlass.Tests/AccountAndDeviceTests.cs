/*
 * Drives the running app through its host to test the login page's password reset and sign-up,
 * sleep and resume, and map lookups from a note's site row and a transport order card. Every UI
 * action runs through Host.InvokeAsync, and every result is awaited with AppFixture.WaitForAsync.
 * Alerts are captured in AppFixture.Asked, which is cleared before each action so only that
 * action's alert is read. The expected alert texts come from the app's own LocalizationManager, so
 * the tests follow its translations. Tests that leave a page return to AppShell, so the next test
 * in the shared collection starts from the same screen.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.TransportOrder;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Views.Shared.TransportOrder;
using DeviceHost;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// Password reset and registration on the login page, sleep and resume, and the detail page's
    /// site row.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class AccountAndDeviceTests
    {
        /// <summary>
        /// Runs the action on the UI thread, then waits until at least one alert was asked.
        /// Single() fails the test if the action raised more than one.
        /// </summary>
        private static async Task<HostRequest> AlertAfterAsync(Action action)
        {
            AppFixture.Asked.Clear();
            await Host.InvokeAsync(action);
            await AppFixture.WaitForAsync(() => !AppFixture.Asked.IsEmpty);
            return AppFixture.Asked.Single();
        }

        /// <summary>
        /// Translates a resource key on the UI thread with the same manager the app uses, so the
        /// expected text matches the alert text.
        /// </summary>
        private static Task<string> TextAsync(string name) => Host.InvokeAsync(() => App.LocalizationManager.GetTranslation(name));

        [Theory]
        [InlineData("driver@example.com", "ResetPasswordEmailSent")]
        [InlineData("nobody@example.com", "ResetPasswordNotPossible")]
        [InlineData("driver@site", "Error:EmailAdressIsInvalid")]
        [InlineData(" ", "EmailNotGiven")]
        public async Task PasswordResetTellsWhetherTheMailIsOnItsWay(string email, string message)
        {
            // The login page's model is reached directly; its email is set before the command
            // reads it.
            var page = await Screen.LoggedOutAsync();

            var alert = await AlertAfterAsync(() =>
            {
                page.Model.Email = email;
                page.Model.ForgottenPasswordCommand.Execute(null);
            });

            // The translation is formatted with the email, so a message with a {0} placeholder
            // shows the address and one without it is compared unchanged.
            Assert.Equal(string.Format(await TextAsync(message), email), alert.Message);
        }

        [Fact]
        public async Task RegistrationCreatesTheAccountAtTheBackendOnce()
        {
            // A fresh GUID makes the address new on every run, so the first successful sign-up
            // cannot collide with an earlier one.
            var email = $"new-{Guid.NewGuid():N}@example.com";
            // Each call re-reads the current LoginPage, because a successful sign-up replaces the
            // page; again is the confirmation password.
            Task<HostRequest> signUp(string again) => AlertAfterAsync(() =>
            {
                var page = (LoginPage)Host.CurrentPage;
                page.Model.Email = email;
                page.Model.Password = "secret";
                page.Model.PasswordReEntered = again;
                // Calls the page's private click handler by reflection, with a null sender and
                // empty event args.
                typeof(LoginPage).GetMethod("OnSignUpButtonClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
            });
            var first = await Screen.LoggedOutAsync();

            // "Secret" differs from "secret" only in case, and that is enough for the mismatch
            // alert.
            Assert.Equal(await TextAsync("YourPasswordAndConfirmationPasswordDoNotMatch"), (await signUp("Secret")).Message);
            Assert.Equal(await TextAsync("YouraccounthasbeencreatedandanactivationlinkhasbeensenttotheemailaddressyouprovidedPleasecompletetheregistrationbyclickingonthelink"), (await signUp("secret")).Message);
            // A new LoginPage instance, not the first one, shows that the app moved on after
            // creating the account.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is LoginPage fresh && fresh != first);
            // The backend's answer is compared as plain English text, not through a translation
            // key.
            Assert.Equal("This e-mail is already registered.", (await signUp("secret")).Message);
        }

        [Fact]
        public async Task SleepStopsSignalRAndTheSyncTimerAndResumeStartsThemAgain()
        {
            await Screen.LoggedInAsync();
            // Sleep is only tested once the hub is connected, so a disconnected state afterwards
            // is caused by the sleep.
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
            // Reads the private sync timer by reflection so its Enabled flag can be checked around
            // sleep and resume.
            var timer = (System.Timers.Timer)typeof(AutomaticKeepSyncWorkaround).GetField("_synchronizationTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App.KeepSyncWorkaround);

            await Host.SleepAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection.State == HubConnectionState.Disconnected);
            // Checked right after the disconnect is seen.
            Assert.False(timer.Enabled);

            // Resumed offline, the app waits for the network. Back online, a sleep and a resume
            // connect, and so does a resume after that first wait is over.
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
            await Host.ResumeAsync();
            Xamarin.Essentials.Connectivity.SetNetworkAccess(null);
            await Host.SleepAsync();
            await Host.ResumeAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection.State == HubConnectionState.Connected);
            Assert.True(timer.Enabled);
            await Host.SleepAsync();
            // Twenty-one seconds pass between this sleep and resume, so the final resume comes
            // after the wait started by the offline resume has ended.
            await Task.Delay(21000);
            await Host.ResumeAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection.State == HubConnectionState.Connected);
        }

        /// <summary>
        /// Taps the site in the note's details as the screen does; geocoding is not supported on the
        /// device, the map app is there. Null: no alert, the map opened.
        /// </summary>
        [Theory]
        [InlineData("1001", "ConstructionSite", "Error_GetLocationRequiresInternetConnection")]
        [InlineData("1005", "ConstructionSite", "NoFullAddress")]
        [InlineData("1004", "ConstructionSite", null)]
        public async Task TappingTheSiteOpensTheMapOrTellsWhyNot(string no, string row, string message)
        {
            // The note is opened and its second tab (index 1) is selected so the DetailView with
            // the site row is loaded.
            var page = await Screen.OpenAsync(no);
            await Host.InvokeAsync(() => Screen.Find<LazyTabView>(page).SelectedIndex = 1);
            await AppFixture.WaitForAsync(() => Screen.Find<DetailView>(page) != null);

            // Cleared before the tap so that only this tap's alert is read below.
            AppFixture.Asked.Clear();
            await Host.InvokeAsync(() =>
            {
                var list = Screen.Find<ListView>(Screen.Find<DetailView>(page));
                var groups = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                // Flattens the ViewCells of all list groups and picks the first view whose ClassId
                // equals the row name.
                var view = Enumerable.Range(0, groups.Count).SelectMany(g => groups.GetGroup(g).Cast<ViewCell>()).Select(c => c.View).First(v => v.ClassId == row);
                // Fires the row's first tap recognizer, as a real tap would.
                view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
            });
            // A fixed pause, since the null case has no alert to wait for.
            await Task.Delay(300);

            // With a null message the test expects no alert at all; SingleOrDefault fails if more
            // than one alert came.
            Assert.Equal(message == null ? null : await TextAsync(message), AppFixture.Asked.SingleOrDefault()?.Message);
            // Going back to AppShell leaves the next test on the same starting screen.
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Fact]
        public async Task NavigatingToAnOrdersLoadingPointWithoutGeocodingTellsWhyNot()
        {
            // Reuses the shell when the driver is already logged in; otherwise it logs in first.
            var shell = await Host.InvokeAsync(() => Host.CurrentPage as AppShell);
            if (shell == null || App.UserMail != "driver@example.com")
            {
                shell = await Screen.LoggedInAsync();
            }
            await AppFixture.WaitForAsync(() => shell.Model.HaveOrders);
            // The transport order button is found by its image file name.
            await Host.InvokeAsync(() => Screen.Find<ImageButton>(shell, b => (b.Source as FileImageSource)?.File == "transportorder_btt.png").SendClicked());
            // Waits until the transport order page has at least one order to bind a card to.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is TransportOrderPage p && ((TransportOrderViewModel)p.BindingContext).TransportOrders?.Any() == true);

            var alert = await AlertAfterAsync(() =>
            {
                var list = Host.CurrentPage.FindByName<CollectionView>("galleryCollection");
                // Builds one card from the list's item template, sets the list as its parent and
                // binds it to the first order, then taps the card's map marker button.
                var card = (View)list.ItemTemplate.CreateContent();
                card.Parent = list;
                card.BindingContext = ((TransportOrderViewModel)Host.CurrentPage.BindingContext).TransportOrders.First();
                Screen.Find<ImageButton>(card, b => (b.Source as FileImageSource)?.File == "map_marker.png").SendClicked();
            });

            Assert.Equal(await TextAsync("Error_GetLocationRequiresInternetConnection"), alert.Message);
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }
    }
}

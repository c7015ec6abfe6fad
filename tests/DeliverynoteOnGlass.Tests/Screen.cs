using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared;
using DeviceHost;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// The steps through the app's pages that the login, logout and note list tests share.
    /// </summary>
    public static class Screen
    {
        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element =>
            All(root).OfType<T>().FirstOrDefault(e => match == null || match(e));

        public static IEnumerable<T> All<T>(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All<Element>)).OfType<T>();

        private static IEnumerable<Element> All(Element e) => All<Element>(e);

        /// <summary>
        /// Logs out as the profile page does and gives the login page that follows.
        /// </summary>
        public static async Task<LoginPage> LoggedOutAsync()
        {
            await Host.InvokeAsync(async () =>
            {
                await App.LoginManager.Logout();
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            });
            await AppFixture.WaitForAsync(() => Host.CurrentPage is LoginPage);
            return await Host.InvokeAsync(() => (LoginPage)Host.CurrentPage);
        }

        /// <summary>
        /// Types the e-mail and the password into the login page and presses its button.
        /// </summary>
        public static Task SignInAsync(LoginPage page, string email, string password) => Host.InvokeAsync(() =>
        {
            page.FindByName<Entry>("_user").Text = email;
            page.FindByName<Entry>("_password").Text = password;
            Find<Button>(page).SendClicked();
        });

        /// <summary>
        /// Logs in and waits until the syncs after the login are over (the app drops a sync that
        /// starts while another runs).
        /// </summary>
        public static async Task<AppShell> LoggedInAsync(string email = "driver@example.com", string password = "secret")
        {
            await SignInAsync(await LoggedOutAsync(), email, password);
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell shell && shell.Model.IsActiveLoading);
            var shown = await Host.InvokeAsync(() => (AppShell)Host.CurrentPage);
            await AppFixture.WaitForAsync(() => !shown.Model.IsActiveLoading);
            await Task.Delay(1500);
            return shown;
        }

        /// <summary>
        /// Taps the header of the note's card on the active list as the screen does (or its tap area
        /// with the index: 1 factory, 2 driver, 3 recipient signature) and gives the landing page that opens.
        /// </summary>
        public static async Task<LandingPageBase> OpenAsync(string no, int area = 0)
        {
            var shell = await Host.InvokeAsync(() => Host.CurrentPage as AppShell);
            if (shell == null || App.UserMail != "driver@example.com")
            {
                shell = await LoggedInAsync();
            }
            // The list and the note are taken as the wait sees them; a sync may rebuild the list after it.
            ItemsView list = null;
            LocalNote note = null;
            await AppFixture.WaitForAsync(() => (note = shell.Model.ActiveDeliveryNotes.FirstOrDefault(n => n.DeliveryNote?.No == no)) != null
                && (list = Find<ItemsView>(shell, v => v.ItemsSource == shell.Model.ActiveDeliveryNotes)) != null);
            await Host.InvokeAsync(() =>
            {
                var card = (View)list.ItemTemplate.CreateContent();
                card.Parent = list;
                card.BindingContext = note;
                var tapped = All<View>(card).Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ElementAt(area);
                tapped.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(tapped);
            });
            await AppFixture.WaitForAsync(() => Host.CurrentPage is LandingPageBase);
            return await Host.InvokeAsync(() => (LandingPageBase)Host.CurrentPage);
        }

        /// <summary>
        /// Whether the shell lists the note with the number among its active or its done notes.
        /// </summary>
        public static bool Lists(AppShell shell, string no, bool done = false) =>
            (done ? shell.Model.InActiveDeliveryNotes : shell.Model.ActiveDeliveryNotes).Any(n => n.DeliveryNote?.No == no);
    }
}

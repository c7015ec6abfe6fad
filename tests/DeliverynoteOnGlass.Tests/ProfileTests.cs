/*
 * Checks the settings the profile page offers: the language, the theme and the backend switch
 * behind a long press on the title. ProfileAsync reaches the page through the list's user icon and
 * logs in first when needed, so each test starts on a fresh profile page. The language and backend
 * tests put the app back to English and to the local backend with a new login in finally blocks,
 * as later tests in the collection rely on that state.
 */
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared;
using DeviceHost;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    [Collection(AppCollection.Name)]
    public class ProfileTests
    {
        /// <summary>
        /// Logs in unless on the list, and opens the profile page through the user icon of the list.
        /// </summary>
        private static async Task<ProfilePage> ProfileAsync()
        {
            var shell = await Host.InvokeAsync(() => Host.CurrentPage as AppShell);
            // A new login is needed when no shell is current or no user is logged in, so the test
            // doesn't depend on the page an earlier test left.
            if (shell == null || !App.LoginManager.IsUserLoggedInOnApp)
            {
                shell = await Screen.LoggedInAsync();
            }
            await Host.InvokeAsync(() =>
            {
                var icon = Screen.Find<Image>(shell, i => (i.Source as FileImageSource)?.File == "User_Ich.png");
                icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(icon);
            });
            await AppFixture.WaitForAsync(() => Host.CurrentPage is ProfilePage);
            return await Host.InvokeAsync(() => (ProfilePage)Host.CurrentPage);
        }

        /// <summary>
        /// Selects the first item whose text contains the given part; FindIndex gives -1 when none
        /// matches, which leaves the picker with no selection.
        /// </summary>
        private static Task PickAsync(Picker picker, string item) => Host.InvokeAsync(() =>
            picker.SelectedIndex = picker.ItemsSource.Cast<object>().ToList().FindIndex(x => x.ToString().Contains(item)));

        [Fact]
        public async Task LanguagePickedOnTheProfileSetsTheCultureAndIsKept()
        {
            var page = await ProfileAsync();
            // The language picker is told apart from the other pickers by its display binding to
            // DisplayName.
            var picker = await Host.InvokeAsync(() => Screen.Find<Picker>(page, p => p.ItemDisplayBinding is Binding { Path: "DisplayName" }));
            try
            {
                await PickAsync(picker, "Deutsch");

                Assert.Equal("de", App.LocalizationManager.CurrentCulture.TwoLetterISOLanguageName);
                // Both the current culture and the stored SelectedLanguage preference must change.
                Assert.Equal("de", Preferences.Get("SelectedLanguage", null));
                // The same page staying current shows the pick didn't navigate away.
                Assert.Same(page, await Host.InvokeAsync(() => Host.CurrentPage));
            }
            finally
            {
                // English is picked again in finally, so later tests find their English texts.
                await PickAsync(picker, "English");
            }
            Assert.Equal("en", App.LocalizationManager.CurrentCulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// A theme picked on the profile is kept and a list in that theme is put under the page,
        /// which "Finished" shows.
        /// </summary>
        [Fact]
        public async Task ThemePickedOnTheProfileIsKeptAndFinishedShowsANewList()
        {
            var page = await ProfileAsync();
            // [^2] is the page right under the profile page, the list that was current before it.
            var shell = await Host.InvokeAsync(() => page.Navigation.NavigationStack[^2]);
            var picker = await Host.InvokeAsync(() => page.FindByName<Picker>("PickerThemes"));
            // Whichever of the two themes isn't current is picked, so the pick is always a change.
            var other = ThemeManager.Instance.CurrentTheme == ThemeType.Light ? ThemeType.Fenronix : ThemeType.Light;

            await PickAsync(picker, other.ToString());

            // The theme is stored as its enum's int value; the default of -1 makes a missing key
            // fail the check.
            Assert.Equal((int)other, Preferences.Get("SelectedTheme", -1));
            await Host.InvokeAsync(() =>
            {
                var finished = Screen.Find<Label>(page, l => l.Text == App.LocalizationManager.GetTranslation("Finished"));
                finished.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(finished);
            });
            // A shell other than the one under the profile page shows Finished put a new list in
            // place.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell list && list != shell);
        }

        /// <summary>
        /// Holding the header's title for 7 s on the profile switches to DEV; the test then puts the
        /// app back on the stand-in and logs in again, as the local data went with the switch.
        /// </summary>
        [Fact]
        public async Task HoldingTheTitleSevenSecondsSwitchesTheBackendToDev()
        {
            var page = await ProfileAsync();
            var title = await Host.InvokeAsync(() => Screen.Find<LongPressLabel>(page));
            try
            {
                await Host.InvokeAsync(title.OnPressed);
                // Held for 7.1 seconds, a little longer than the 7 seconds the title needs.
                await Task.Delay(7100);
                await Host.InvokeAsync(title.OnReleased);

                Assert.True(BackendProvider.Instance.IsDev);
                Assert.Equal("DEV", await Host.InvokeAsync(() => BackendProvider.BackendInfo));
            }
            finally
            {
                // Runs in finally, so later tests get the local backend and a logged-in user back
                // even when an assert fails.
                await Host.InvokeAsync(() => BackendProvider.Instance.SetBaseRoute(BackendItem.LocalHostBackend));
                await Screen.LoggedInAsync();
            }
        }
    }
}

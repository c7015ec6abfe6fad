/*
 * Runs the app in a shared fixture and drives its start and login page on the UI thread, checking
 * what the user sees. Each test first logs out and restarts the app, then waits for a login page.
 * The login tests fill the entries, press the page's button and read the one alert the fixture
 * recorded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Themes;
using DeliverynoteOnGlass.Views.Shared;
using DeviceHost;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// Tests in one collection share the AppFixture instance and are not run in parallel with each
    /// other by xUnit.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class StartAndLoginPageTests
    {
        private readonly AppFixture _fixture;

        public StartAndLoginPageTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Logs out if needed and starts the app again, as the host does; returns the page it shows.
        /// </summary>
        private async Task<LoginPage> StartLoggedOutAsync()
        {
            await Host.InvokeAsync(async () =>
            {
                // Logging out only when a user is logged in lets the following start lead to the
                // login page that the wait below expects.
                if (App.LoginManager.IsUserLoggedInOnApp)
                    await App.LoginManager.Logout();
                _fixture.App.SendStart();
            });
            // The page may switch after InvokeAsync returns, so the test polls until a LoginPage
            // is current.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is LoginPage);
            return (LoginPage)await Host.InvokeAsync(() => Host.CurrentPage);
        }

        /// <summary>
        /// Fills the login page's entries and presses its login button; returns the page and the alert shown.
        /// </summary>
        private async Task<(LoginPage Page, HostRequest Alert)> LoginAsync(string email, string password)
        {
            var page = await StartLoggedOutAsync();
            // Clearing the recorded requests lets Single below see only the alert raised by this
            // button press; a leftover alert would make Single throw.
            AppFixture.Asked.Clear();
            await Host.InvokeAsync(() =>
            {
                page.FindByName<Entry>("_user").Text = email;
                page.FindByName<Entry>("_password").Text = password;
                // Single requires the page to have exactly one button.
                Screen.All<Button>(page).Single().SendClicked();
            });
            await AppFixture.WaitForAsync(() => !AppFixture.Asked.IsEmpty);
            return (page, AppFixture.Asked.Single());
        }

        [Fact]
        public async Task StartShowsLoginPageAndFindsBackend()
        {
            await StartLoggedOutAsync();

            Assert.IsType<LoginPage>(((NavigationPage)_fixture.App.MainPage).RootPage);
            await AppFixture.WaitForAsync(() => AvailabilityHelper.Instance.IsConnectedToTheBackend);
        }

        [Fact]
        public async Task ThemePickerRebuildsLoginPageWithOtherThemesColours()
        {
            var page = await StartLoggedOutAsync();
            // Picks whichever of the two themes is not current, so the selection always changes.
            var other = ThemeManager.Instance.CurrentTheme == ThemeType.Light ? ThemeType.Fenronix : ThemeType.Light;

            // The cast relies on the enum value matching the picker's item index.
            await Host.InvokeAsync(() => page.FindByName<Picker>("PickerThemes").SelectedIndex = (int)other);
            // The test waits for a different LoginPage instance, because the old page stays
            // current until it is rebuilt.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is LoginPage shown && shown != page);

            var expected = await Host.InvokeAsync(() => (Color)(other == ThemeType.Light ? (ResourceDictionary)new LightTheme() : new FenronixTheme())["PrimaryBackgroundColor"]);
            Assert.Equal(expected, await Host.InvokeAsync(() => Host.CurrentPage.BackgroundColor));
            // The old page keeps its colour, which shows it was replaced rather than recoloured.
            Assert.NotEqual(expected, page.BackgroundColor);
        }

        [Theory]
        [InlineData(" ", "secret", "Thespecifiedcombinationofemailaddressandpasswordisinvalidorempty")]
        [InlineData("driver@example.com", "", "Thespecifiedcombinationofemailaddressandpasswordisinvalidorempty")]
        [InlineData("driver.example.com", "secret", "Error:EmailAdressIsInvalid")]
        public async Task LoginWithEmptyOrMalformedFieldIsRefusedBeforeServerCall(string email, string password, string message)
        {
            var (page, alert) = await LoginAsync(email, password);

            // Any placeholder in the translated message is filled with the entered email; the
            // first case shows that a blank email counts as empty.
            Assert.Equal(string.Format(App.LocalizationManager.GetTranslation(message), email), alert.Message);
            Assert.Same(page, await Host.InvokeAsync(() => Host.CurrentPage));
            Assert.Null(App.LoginManager.Token);
        }

        [Fact]
        public async Task UserNameFormPassesTheChecksAndReachesTheServer()
        {
            var (_, alert) = await LoginAsync("driver@depot", "secret");

            // "driver@depot" has no dot in its domain, yet the reply comes from the server, so the
            // client checks let it through.
            Assert.Equal("Wrong e-mail or password.", alert.Message);
        }
    }
}

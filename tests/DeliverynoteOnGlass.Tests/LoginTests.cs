/*
 * Drives the app's login flows through the UI host and checks what each leaves behind: sign-in by
 * mail and password, refused sign-in, sign-in by QR code, offline sign-in, logout, and renewal of
 * a refused access token by the REST service. Each test uses the shared Screen steps to log out or
 * in and wait on the page Host.CurrentPage reports. It then asserts on the shell's note lists, on
 * the alerts recorded in AppFixture.Asked, or on App.LoginManager. Classes in one xUnit collection
 * don't run in parallel, and state such as the user, the tokens and the network access carries
 * from one test into the next, so tests that change it reset it themselves.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Security;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared;
using DeviceHost;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;

namespace DeliverynoteOnGlass.Tests
{
    [Collection(AppCollection.Name)]
    public class LoginTests
    {
        /// <summary>
        /// Polls until an alert with exactly this message is recorded; the callers clear
        /// AppFixture.Asked first, so an alert left by an earlier test can't end the wait.
        /// </summary>
        private static Task WaitForAlertAsync(string message) =>
            AppFixture.WaitForAsync(() => AppFixture.Asked.Any(a => a.Message == message));

        [Fact]
        public async Task LoginWithMailAndPasswordShowsTheActiveAndDoneNotes()
        {
            // LoggedInAsync logs out first, signs in with the default account and waits until the
            // syncs after the login are over.
            var shell = await Screen.LoggedInAsync();

            // Both lists fill after the sync, so the test polls until note 1001 shows on the
            // active list and 0998 on the done list.
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "1001") && Screen.Lists(shell, "0998", done: true));
            // The two negative checks prove the split: each note shows on one list only.
            Assert.False(Screen.Lists(shell, "0998"));
            Assert.False(Screen.Lists(shell, "1001", done: true));
        }

        [Fact]
        public async Task WrongPasswordThatTheBackendRefusesAlertsAndStaysOnTheLoginPage()
        {
            // Cleared before the sign-in so that only alerts raised by this attempt count.
            AppFixture.Asked.Clear();
            var page = await Screen.LoggedOutAsync();

            await Screen.SignInAsync(page, "driver@example.com", "wrong");

            await WaitForAlertAsync("Wrong e-mail or password.");
            // Reading CurrentPage on the UI thread and finding the very same LoginPage instance
            // shows no navigation took place.
            Assert.Same(page, await Host.InvokeAsync(() => Host.CurrentPage));
        }

        [Fact]
        public async Task RefusedLoginUnderAnotherMailKeepsTheLastUsersNotes()
        {
            // A successful login first loads the default user's notes, among them 1001, into the
            // local database.
            await Screen.LoggedInAsync();
            var page = await Screen.LoggedOutAsync();
            // Cleared only after the logout, so alerts from logging in and out don't count.
            AppFixture.Asked.Clear();

            await Screen.SignInAsync(page, "mixer@example.com", "wrong");

            await WaitForAlertAsync("Wrong e-mail or password.");
            // Note 1001 is still readable from the local database, so the refused login under
            // another mail left the last user's data in place.
            Assert.NotNull(await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(1001));
        }

        [Fact]
        public async Task LoginByQrCodeShowsTheUsersNotes()
        {
            // The payload holds the package name, the mail and the password in bracketed fields
            // and is encrypted with Enigma before it goes into the code.
            var code = new Enigma().EncryptString($"app[{new AppInformation().PackageName}]user[mixer@example.com]pass[secret]");
            // ZXing renders the code as raw pixel data, 300 by 300.
            var pixels = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 300, Height = 300 } }.Write(code);
            using var bitmap = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888));
            // The pixel bytes are copied straight into the bitmap's memory, so the bitmap is
            // created with the same width and height as the pixel data.
            Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
            // The scanner is pointed at this PNG, so it reads the generated code instead of a
            // camera image.
            MobileBarcodeScanner.ImagePath = Path.Combine(AppFixture.Folder, "login.png");
            File.WriteAllBytes(MobileBarcodeScanner.ImagePath, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            var page = await Screen.LoggedOutAsync();

            // The QR login button has no text and is found by its image file.
            await Host.InvokeAsync(() => Screen.Find<ImageButton>(page, b => (b.Source as FileImageSource)?.File == "qrscan.png").SendClicked());

            // Note 1003 on a new shell, together with the mail check below, shows the login used
            // the account from the code.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell shell && Screen.Lists(shell, "1003"));
            Assert.Equal("mixer@example.com", App.LoginManager.LogedInUser.Email);
        }

        [Fact]
        public async Task OfflineLoginChecksTheLastUsersStoredPassword()
        {
            await Screen.LoggedInAsync();
            var page = await Screen.LoggedOutAsync();
            AppFixture.Asked.Clear();
            // With no network the app can't ask the backend and has to check the password against
            // the one stored for the last user.
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            try
            {
                await Screen.SignInAsync(page, "driver@example.com", "wrong");
                // The expected text comes from the localization manager, so the check holds in
                // whatever language is current.
                await WaitForAlertAsync(App.LocalizationManager.GetTranslation("Error_NotAbleToVerifyUserNameAndPassword"));
                Assert.Same(page, await Host.InvokeAsync(() => Host.CurrentPage));

                await Screen.SignInAsync(page, "driver@example.com", "secret");
                await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell shell && Screen.Lists(shell, "1001"));
            }
            finally
            {
                // Runs in finally so the network override is lifted even when an assert fails and
                // later tests aren't left offline.
                Connectivity.SetNetworkAccess(null);
            }
        }

        [Fact]
        public async Task LogoutFromTheProfilePageShowsTheLoginPage()
        {
            var shell = await Screen.LoggedInAsync();

            await Host.InvokeAsync(() =>
            {
                var icon = Screen.Find<Image>(shell, i => (i.Source as FileImageSource)?.File == "User_Ich.png");
                // The user icon is tapped through its single TapGestureRecognizer; Single throws
                // if the icon has none or several.
                icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(icon);
            });
            await AppFixture.WaitForAsync(() => Host.CurrentPage is ProfilePage);
            // The test relies on the first Button found on the profile page being its logout
            // button.
            await Host.InvokeAsync(() => Screen.Find<Button>(Host.CurrentPage).SendClicked());

            await AppFixture.WaitForAsync(() => Host.CurrentPage is LoginPage);
            Assert.False(App.LoginManager.IsUserLoggedInOnApp);
        }

        /// <summary>
        /// The backend refuses the access token; the app gets a new one through the refresh token
        /// (the stored password no longer works) or, the refresh token unknown, through a new login.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task RefusedTokenIsRenewedAndTheCallRepeated(bool byRefreshToken)
        {
            await Screen.LoggedInAsync();
            // One appended character makes a token the backend refuses, while the user stays
            // otherwise the same.
            var refused = App.LoginManager.LogedInUser.Token + "x";
            // With byRefreshToken the valid refresh token is kept; otherwise an unknown one leaves
            // a new login with the stored password as the only way out.
            App.LoginManager.SetTokens(refused, byRefreshToken ? App.LoginManager.LogedInUser.RefreshToken : "unknown", false);
            if (byRefreshToken)
            {
                // A changed password rules out a new login, so only the refresh token can have
                // produced the new token.
                App.LoginManager.LogedInUser.Password = "changed";
            }

            // The first request goes out with the refused token; the notes coming back show it was
            // repeated after the renewal.
            var notes = await App.RestService.RefreshDataAsync(false);

            Assert.Contains(notes, n => n.No == "1001");
            Assert.NotEqual(refused, App.LoginManager.LogedInUser.Token);
        }

        [Fact]
        public async Task PostRepeatedWithARenewedTokenGivesTheBackendsAnswer()
        {
            await Screen.LoggedInAsync();
            // Only the access token is broken; the refresh token stays valid.
            App.LoginManager.SetTokens(App.LoginManager.LogedInUser.Token + "x", App.LoginManager.LogedInUser.RefreshToken, false);

            // A non-null list shows the repeated POST returned the backend's answer.
            Assert.NotNull(await App.RestService.SynchronizeAttachmentsFromBackendAsync(1001, "driver@example.com", new List<int>()));
        }

        [Fact]
        public async Task TokenThatCanNeitherBeRefreshedNorLoggedInAgainLogsOut()
        {
            await Screen.LoggedInAsync();
            App.LoginManager.SetTokens(App.LoginManager.LogedInUser.Token + "x", "unknown", false);
            // With an unknown refresh token and a wrong password both ways of renewal are closed.
            App.LoginManager.LogedInUser.Password = "changed";

            // RefreshDataAsync gives null when it can't get a new token.
            Assert.Null(await App.RestService.RefreshDataAsync(false));

            await AppFixture.WaitForAsync(() => Host.CurrentPage is LoginPage);
            Assert.False(App.LoginManager.IsUserLoggedInOnApp);
        }
    }
}

/*
 * Each test adds a delivery note carrying one backend behaviour to the backend's data file, waits
 * until the app lists it, and opens it. It then drives the note's pages through Host.InvokeAsync
 * on the UI thread. Finally it checks the result in the backend through App.RestService, or in the
 * alerts recorded in AppFixture.Asked. All tests share one running app through the app collection
 * fixture, so each one ends by going back until the shell is the current page, where the next test
 * expects to start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Views.Shared.Controls;
using DeviceHost;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// The behaviours the backend delivers with a note and what they change in the app.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class BehaviorTests
    {
        private readonly AppFixture _fixture;

        public BehaviorTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// The dispatcher adds a copy of concrete note 1001 with the behaviour to the backend's data file;
        /// the test waits until the pushed note is listed.
        /// </summary>
        private async Task AddNoteAsync(string no, string behavior, object payLoad, Action<JObject> change = null)
        {
            // The shell returned by the login is where the new note has to appear before the test
            // may open it.
            var shell = await Screen.LoggedInAsync();
            _fixture.ChangeData(data =>
            {
                var notes = (JArray)data["Notes"];
                // DeepClone keeps note 1001 itself unchanged; editing it in place would rewrite
                // its Id and No before it was added a second time.
                var note = (JObject)notes.First(n => (string)n["No"] == "1001").DeepClone();
                // The Id is the number in the note number, e.g. "3101" gives 3101, which the tests
                // later pass to GetDeliveryNoteDataAsync.
                note["Id"] = int.Parse(no);
                note["No"] = no;
                // The payload goes in as JSON text rather than an object, e.g. new { ImmediateSave
                // = true } becomes the string {"ImmediateSave": true}. Each added note carries
                // exactly one behaviour, for tenant DEMO.
                note["Behaviors"] = JArray.FromObject(new[] { new { Name = behavior, TenantName = "DEMO", PayLoad = JObject.FromObject(payLoad).ToString() } });
                // Runs after the behaviour is set but before the note is added, so a test can put
                // extra fields such as RecipientSignature on the new note.
                change?.Invoke(note);
                notes.Add(note);
            });
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, no));
        }

        /// <summary>
        /// The opened page's binding context must be a LandingPageViewModel, otherwise the cast
        /// throws; its DataModel holds the note's editable fields.
        /// </summary>
        private static DetailPageViewModel Model(Page page) => ((LandingPageViewModel)page.BindingContext).DataModel;

        [Fact]
        public async Task ExpressionRuleRefusesTheSaveWithItsMessage()
        {
            // With the water set to 150 below, the expression AdditionalWaterOnSite > 100 holds
            // (150 > 100), so the save must be refused with this popup message.
            await AddNoteAsync("3101", "PropertyBehavior", new
            {
                PropertyBehaviors = new[] { new { PropertyName = "HandwrittenNotice", BehaviorType = 0, ExpressionAsString = "AdditionalWaterOnSite > 100", PopUpMessage = "Water over 100 l: write a notice" } }
            });
            var page = await Screen.OpenAsync("3101");
            var vm = await Host.InvokeAsync(() => Model(page));
            await Host.InvokeAsync(() => vm.AdditionalWaterOnSite = 150);
            // The last tab holds the signature page.
            await Host.InvokeAsync(() => Screen.Find<LazyTabView>(page).SelectedIndex = Screen.Find<LazyTabView>(page).TabItems.Count - 1);
            await AppFixture.WaitForAsync(() => Screen.Find<DetailSignaturePage>(page) != null);
            await Host.InvokeAsync(() =>
            {
                var signatures = Screen.Find<DetailSignaturePage>(page);
                // Tab 2 of the signature control shows the recipient pad. The stroke has 20
                // points, x from 20 to 96 in steps of 4, with y wavering around 60 by at most 10.
                Screen.Find<CustomTabControl>(signatures).SelectedIndex = 2;
                signatures.FindByName<SignaturePadView>("RecipientSignature").AddStroke(Enumerable.Range(0, 20).Select(i => new Point(20 + 4 * i, 60 + 10 * Math.Sin(i))));
            });
            // Clearing drops the alerts from earlier steps; otherwise Asked.Any() would already be
            // true before the save is pressed.
            AppFixture.Asked.Clear();

            await Host.InvokeAsync(() => Screen.Find<Button>(Screen.Find<DetailMenuControl>(page), b => b.Text == "Save").SendClicked());

            await AppFixture.WaitForAsync(() => AppFixture.Asked.Any());
            Assert.Contains("Water over 100 l: write a notice", AppFixture.Asked.First().Message);
            // The recipient signature drawn above never reached the backend, which shows that the
            // save was refused.
            Assert.Empty((await App.RestService.GetDeliveryNoteDataAsync(3101)).RecipientSignature);
            // Going back to the shell leaves the shared app where the next test expects it.
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Fact]
        public async Task ImmediateSaveSendsEachTimeAtOnceOnTheOtherTemplate()
        {
            await AddNoteAsync("3102", "ImmediateSaveBehavior", new { ImmediateSave = true });
            var page = await Screen.OpenAsync("3102");
            await Host.InvokeAsync(() => Screen.Find<LazyTabView>(page).SelectedIndex = 0);
            await AppFixture.WaitForAsync(() => Screen.Find<DetailMainPage>(page) != null);
            var main = await Host.InvokeAsync(() => Screen.Find<DetailMainPage>(page));
            // Assert.Same requires the very template instance from the application resources, not
            // just an equal one.
            Assert.Same(Application.Current.Resources["MainPageImmediateSaveTemplate"], await Host.InvokeAsync(() => main.ControlTemplate));

            // Pressing the first time button sets the arrival time; with immediate save it is sent
            // to the backend without pressing Save.
            await Host.InvokeAsync(() => Screen.All<TimeButtonControl>(main).First().ButtonCommand.Execute(null));

            // Polls at most 50 times, 200 ms apart, so the backend gets about 10 seconds to
            // receive the arrival time.
            for (int i = 0; i < 50 && (await App.RestService.GetDeliveryNoteDataAsync(3102)).ConstructionSiteArrivalDateTime == null; i++)
            {
                await Task.Delay(200);
            }
            Assert.NotNull((await App.RestService.GetDeliveryNoteDataAsync(3102)).ConstructionSiteArrivalDateTime);
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Theory]
        [InlineData("3103", false)]
        [InlineData("3104", true)]
        public async Task NoteSignedByTheRecipientIsReadOnlyUnlessTheBehaviourAllowsEditing(string no, bool allowEditing)
        {
            // The signature is a base64 PNG of an empty 40x20 bitmap; the note only needs some
            // recipient signature to count as signed.
            await AddNoteAsync(no, "AllowEditAfterRecipientSignedBehaviour", new { AllowEditing = allowEditing }, note => note["RecipientSignature"] = Convert.ToBase64String(SKImage.FromBitmap(new SKBitmap(40, 20)).Encode(SKEncodedImageFormat.Png, 100).ToArray()));
            var page = await Screen.OpenAsync(no);
            await Host.InvokeAsync(() => Screen.Find<LazyTabView>(page).SelectedIndex = 1);
            await AppFixture.WaitForAsync(() => Screen.Find<DetailView>(page) != null);

            // The read-only overlay is the last ContentView inside DetailView with the
            // ReadOnlyTransparentColor background; Last throws when there is none.
            var overlay = await Host.InvokeAsync(() => Screen.All<ContentView>(Screen.Find<DetailView>(page)).Last(v => v.BackgroundColor == (Color)Application.Current.Resources["ReadOnlyTransparentColor"]));
            Assert.Equal(!allowEditing, await Host.InvokeAsync(() => overlay.IsVisible));
            // The new-button for the construction site stays hidden in both cases.
            Assert.False(await Host.InvokeAsync(() => Model(page).ShowNewButtonForConstructionSite));
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Fact]
        public async Task DriverSignatureTakenOverInImmediateSaveReachesTheBackend()
        {
            await AddNoteAsync("3111", "ImmediateSaveBehavior", new { ImmediateSave = true });
            var page = await Screen.OpenAsync("3111");
            await Host.InvokeAsync(() => Screen.Find<LazyTabView>(page).SelectedIndex = Screen.Find<LazyTabView>(page).TabItems.Count - 1);
            await AppFixture.WaitForAsync(() => Screen.Find<DetailSignaturePage>(page) != null);
            await Host.InvokeAsync(() =>
            {
                var signatures = Screen.Find<DetailSignaturePage>(page);
                // Tab 1 shows the driver pad; the take-over button is found by the model's
                // "Overtake" text, counting only visible buttons.
                Screen.Find<CustomTabControl>(signatures).SelectedIndex = 1;
                signatures.FindByName<SignaturePadView>("DriverSignature").AddStroke(Enumerable.Range(0, 20).Select(i => new Point(20 + 4 * i, 60 + 10 * Math.Sin(i))));
                Screen.Find<Button>(signatures, b => b.IsVisible && b.Text == Model(page).Resources["Overtake"]).SendClicked();
            });

            // For a null signature, null > 0 gives false and false != true gives true, so the loop
            // waits while the signature is null or empty, for at most about 10 seconds.
            for (int i = 0; i < 50 && (await App.RestService.GetDeliveryNoteDataAsync(3111)).DriverSignature?.Length > 0 != true; i++)
            {
                await Task.Delay(200);
            }
            Assert.NotEmpty((await App.RestService.GetDeliveryNoteDataAsync(3111)).DriverSignature);
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }
    }
}

/*
 * Opens the app's delivery notes by number and drives their landing pages, tabs, time buttons,
 * prompts and signature pads through the host, then checks the view models, the list in AppShell
 * and the data the backend returns. Prompt answers are queued in AppFixture.Answers before the
 * button that asks for them is clicked. Save and back both wait for AppShell, so every UI test
 * ends on the list screen. The midnight tests call the time correction helpers directly with a
 * LocalNote and DTOs built in code, without the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Droid.DetailLandingPages;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Views.Shared.Controls;
using DeliveryNoteWebService.Common.Dtos;
using DeviceHost;
using Newtonsoft.Json;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    [Collection(AppCollection.Name)]
    public class DetailPageTests
    {
        /// <summary>
        /// Delegates to Screen.OpenAsync with no second argument.
        /// </summary>
        private static Task<LandingPageBase> OpenAsync(string no) => Screen.OpenAsync(no);

        /// <summary>
        /// The detail view model sits inside the landing page's view model as DataModel.
        /// </summary>
        private static DetailPageViewModel Model(Page page) => ((LandingPageViewModel)page.BindingContext).DataModel;

        /// <summary>
        /// Shows the landing page's tab with the index (the last one if -1) and gives the view it shows once loaded.
        /// </summary>
        private static async Task<T> TabAsync<T>(Page page, int index) where T : Element
        {
            await Host.InvokeAsync(() =>
            {
                var tabs = Screen.Find<LazyTabView>(page);
                // -1 selects the last tab; with four tabs, for example, the index becomes 3.
                tabs.SelectedIndex = index < 0 ? tabs.TabItems.Count - 1 : index;
            });
            await AppFixture.WaitForAsync(() => Screen.Find<T>(page) != null);
            // Searches again on the UI thread after the wait, so the element is read where it
            // lives.
            return await Host.InvokeAsync(() => Screen.Find<T>(page));
        }

        private static async Task SaveAsync(Page page)
        {
            // The Save button is found by its text inside the page's DetailMenuControl; reaching
            // AppShell afterwards marks the save as done.
            await Host.InvokeAsync(() => Screen.Find<Button>(Screen.Find<DetailMenuControl>(page), b => b.Text == "Save").SendClicked());
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        /// <summary>
        /// Waits until the list holds the note as saved, as the driver sees it before opening it again.
        /// </summary>
        private static Task ListedAsync(string no, Func<LocalNote, bool> saved) =>
            AppFixture.WaitForAsync(() => ((AppShell)Host.CurrentPage).Model.ActiveDeliveryNotes.Any(n => n.DeliveryNote?.No == no && saved(n)));

        private static async Task BackAsync()
        {
            await Host.BackAsync();
            await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
        }

        [Theory]
        [InlineData("1001", typeof(Concrete))]
        [InlineData("1002", typeof(DetailLandingPageForSummaryNote))]
        [InlineData("1004", typeof(Gravel))]
        [InlineData("1005", typeof(SkipNote))]
        [InlineData("1006", typeof(HourlyPayed))]
        public async Task EachNoteTypeOpensItsLandingPage(string no, Type page)
        {
            var opened = await OpenAsync(no);

            Assert.IsType(page, opened);
            Assert.Equal(no, await Host.InvokeAsync(() => Model(opened).SelectedLocalNote.DeliveryNote.No));
            await BackAsync();
        }

        /// <summary>
        /// Buttons are found by their translated text from the model's Resources, so callers pass
        /// the resource key and not the label.
        /// </summary>
        private static Task ClickAsync(Element root, string resource) => Host.InvokeAsync(() =>
            Screen.Find<Button>(root, b => b.Text == Model(Host.CurrentPage).Resources[resource]).SendClicked());

        [Fact]
        public async Task TimeButtonsAndPromptsSetTheConcreteTimesAndQuantities()
        {
            var page = await OpenAsync("1001");
            var main = await TabAsync<DetailMainPage>(page, 0);
            var vm = await Host.InvokeAsync(() => Model(page));
            await Host.InvokeAsync(() =>
            {
                var times = Screen.All<TimeButtonControl>(main).ToList();
                // The first two time buttons are tapped before any prompt is answered.
                times[0].ButtonCommand.Execute(null);
                times[1].ButtonCommand.Execute(null);
            });
            // Each queued pair answers the next prompt with OK and the given text.
            AppFixture.Answers.Enqueue(("OK", "12"));
            await ClickAsync(main, "ConstructionSiteWaitingForDischarging");
            await AppFixture.WaitForAsync(() => vm.WaitingTimeForDischargingInMinutes == 12);
            AppFixture.Answers.Enqueue(("OK", "150"));
            await ClickAsync(main, "WaterAddition");
            await AppFixture.WaitForAsync(() => vm.AdditionalWaterOnSite == 150);
            // The quantity is typed with a decimal comma and expected back as 0.5.
            AppFixture.Answers.Enqueue(("OK", "0,5"));
            await ClickAsync(main, "ReturnConcrete");
            await AppFixture.WaitForAsync(() => vm.ReturnConcreteQuantity == 0.5);

            // The waiting time moves the arrival back before the discharge begin.
            Assert.Equal(TimeSpan.FromMinutes(12), await Host.InvokeAsync(() => vm.ConstructionSiteDischargingDateTimeBegin - vm.ConstructionSiteArrivalDateTime));
            await BackAsync();
        }

        /// <summary>
        /// Yesterday's concrete note as the driver left it: discharge tapped at 23:30 and its end at 00:30 today.
        /// </summary>
        private static (LocalNote, DeliveryNoteDetailDto) DischargedOverMidnight(bool endStored)
        {
            // today is midnight, so negative offsets fall on yesterday: AddHours(-4) is 20:00 and
            // AddMinutes(-30) is 23:30.
            var today = DateTime.Now.Date;
            var note = new LocalNote
            {
                DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(new DeliveryNoteDetailDto { ProductionDateTime = today.AddHours(-4) }),
                ConstructionSiteDischargingDateTimeOffsetBegin = today.AddMinutes(-30),
                ConstructionSiteDischargingDateTimeOffsetEnd = endStored ? today.AddMinutes(30) : null,
            };
            // The times of day are set on the detail read from the note's JSON: begin 23:30, end
            // 00:30.
            var dto = note.DeliveryNoteDetail;
            dto.ConstructionSiteDischargingDateTimeBegin = TimeSpan.FromHours(23.5);
            dto.ConstructionSiteDischargingDateTimeEnd = TimeSpan.FromMinutes(30);
            return (note, dto);
        }

        [Fact]
        public void DischargeEndAfterMidnightStaysWhenTheBeginIsChecked()
        {
            var (note, dto) = DischargedOverMidnight(true);

            // Checking the begin must leave the end at 00:30 today and not move it to yesterday.
            TimeCorrectionHelper4ConcreteNotes.CheckDates(dto, SwitchState.Begin, note);

            Assert.Equal(TimeSpan.FromMinutes(30), dto.ConstructionSiteDischargingDateTimeEnd);
            Assert.Equal(DateTime.Now.Date.AddMinutes(30), note.ConstructionSiteDischargingDateTimeOffsetEnd);
        }

        [Fact]
        public void DischargeBeginBeforeMidnightStaysWhenTheEndIsTappedAfterIt()
        {
            var (note, dto) = DischargedOverMidnight(false);

            // No end offset is stored, so the check of the tapped end must still place it at 00:30
            // today while begin keeps 23:30.
            TimeCorrectionHelper4ConcreteNotes.CheckDates(dto, SwitchState.End, note);

            Assert.Equal(TimeSpan.FromHours(23.5), dto.ConstructionSiteDischargingDateTimeBegin);
            Assert.Equal(DateTime.Now.Date.AddMinutes(30), note.ConstructionSiteDischargingDateTimeOffsetEnd);
        }

        [Fact]
        public void PumpEndAfterMidnightKeepsTheLateArrivalAndBegin()
        {
            var today = DateTime.Now.Date;
            // Arrival at 23:00 and discharge begin at 23:30 yesterday; the pump runs from 23:30 to
            // 00:30.
            var note = new LocalNote { ConstructionSiteArrivalDateTimeOffset = today.AddHours(-1), ConstructionSiteDischargingDateTimeOffsetBegin = today.AddMinutes(-30) };
            var dto = new DeliveryNoteDetailDto { ConstructionSiteArrivalDateTime = TimeSpan.FromHours(23) };
            var pump = new PumpDeliveryNoteDto { PumpBegin = TimeSpan.FromHours(23.5), PumpEnd = TimeSpan.FromMinutes(30), PumpDurationTime = TimeSpan.Zero };

            TimeCorrectionHelper4PumpNotes.CheckDates(pump, dto, SwitchState.End, note);

            Assert.Equal(TimeSpan.FromMinutes(30), pump.PumpEnd);
            // Arrival keeps 23:00 although the pump end is earlier on the clock.
            Assert.Equal(TimeSpan.FromHours(23), dto.ConstructionSiteArrivalDateTime);
        }

        [Fact]
        public void SiloDepartureAfterMidnightKeepsTheLateArrival()
        {
            var note = new LocalNote { ConstructionSiteArrivalDateTimeOffset = DateTime.Now.Date.AddMinutes(-30) };
            var dto = new DeliveryNoteDetailDto { ConstructionSiteArrivalDateTime = TimeSpan.FromHours(23.5) };
            var silo = new SiloNoteDto { ConstructionSiteDepartureDateTime = TimeSpan.FromMinutes(30) };

            TimeCorrectionHelper4SiloNotes.CheckDates(silo, dto, SwitchState.Departure, note);

            Assert.Equal(TimeSpan.FromHours(23.5), dto.ConstructionSiteArrivalDateTime);
            // Arrival at 23:30 and departure at 00:30 the next day give one hour of idle time.
            Assert.Equal(TimeSpan.FromHours(1), silo.ConstructionSiteIdleTime);
        }

        /// <summary>
        /// The signature pads in the order of the signatures tab's own tabs.
        /// </summary>
        private static readonly string[] Pads = { "OperatorSignature", "DriverSignature", "RecipientSignature" };

        /// <summary>
        /// Signs the pads on the signatures tab, each on its own tab and with the same stroke.
        /// </summary>
        private static async Task SignAsync(Page page, params string[] pads)
        {
            var signatures = await TabAsync<DetailSignaturePage>(page, -1);
            await Host.InvokeAsync(() =>
            {
                foreach (var pad in pads)
                {
                    // Selects the pad's own tab by its index in Pads before drawing on it.
                    Screen.Find<CustomTabControl>(signatures).SelectedIndex = Array.IndexOf(Pads, pad);
                    // Twenty points from x = 20 to x = 96, with y swinging by up to 10 around 60.
                    signatures.FindByName<SignaturePadView>(pad).AddStroke(Enumerable.Range(0, 20).Select(i => new Point(20 + 4 * i, 60 + 10 * Math.Sin(i))));
                }
            });
        }

        [Fact]
        public async Task SignedNoteSavedReachesTheBackendWithTheThreeSignatures()
        {
            var page = await OpenAsync("1004");
            await SignAsync(page, Pads);

            await SaveAsync(page);

            // Reads the note back from the backend by its id to check what the save sent.
            var sent = await App.RestService.GetDeliveryNoteDataAsync(1004);
            Assert.NotEmpty(sent.OperatorSignature);
            Assert.NotEmpty(sent.DriverSignature);
            Assert.NotEmpty(sent.RecipientSignature);
        }

        [Fact]
        public async Task RecipientSignatureIsSavedAfterTheOperatorSignsAgain()
        {
            var page = await OpenAsync("1005");
            await SignAsync(page, "OperatorSignature");
            await SaveAsync(page);

            // Opened again after the first save; the operator signs again and the recipient signs
            // for the first time.
            page = await OpenAsync("1005");
            await SignAsync(page, "OperatorSignature", "RecipientSignature");
            await SaveAsync(page);

            Assert.NotEmpty((await App.RestService.GetDeliveryNoteDataAsync(1005)).RecipientSignature);
        }

        [Theory]
        [InlineData("1004")]
        [InlineData("1006")]
        [InlineData("1002")]
        public async Task TapOnTheCardsRecipientSignatureOpensTheSignaturesTab(string no)
        {
            // Passes 3 as the second argument to Screen.OpenAsync.
            var page = await Screen.OpenAsync(no, 3);

            await AppFixture.WaitForAsync(() => Screen.Find<DetailSignaturePage>(page) != null);
            // Index 2 is the recipient's tab, the third entry of Pads.
            Assert.Equal(2, await Host.InvokeAsync(() => Screen.Find<CustomTabControl>(Screen.Find<DetailSignaturePage>(page)).SelectedIndex));
            await BackAsync();
        }

        [Fact]
        public async Task RealQuantityTypedOnTheDirectionsNoteIsTaken()
        {
            var page = await OpenAsync("1006");
            var main = await TabAsync<DirectionsNoteDetailMainPage>(page, 0);

            AppFixture.Answers.Enqueue(("OK", "7"));
            await ClickAsync(main, "DirectionsNoteRealQuantity");

            await AppFixture.WaitForAsync(() => Model(page).DirectionsDeliveryQuantity == 7);
            await BackAsync();
        }

        [Fact]
        public async Task FinalPumpedQuantityShowsWhenThePumpNoteIsOpenedAgain()
        {
            var page = await OpenAsync("1002");
            var main = await TabAsync<DetailMainPageForPumpNote>(page, 0);
            AppFixture.Answers.Enqueue(("OK", "13.5"));
            await ClickAsync(main, "FinalPumpedTargetQuantity");
            // The typed 13.5 lands in the quantity behaviour's value.
            await AppFixture.WaitForAsync(() => Model(page).DeliveryQuantityBehavior.Value == 13.5);
            await SaveAsync(page);
            // Waits for the saved quantity in the list before reopening, so the reopened page
            // reads the saved state.
            await ListedAsync("1002", n => n.SummaryDeliveryNote?.DeliveryQuantity == 13.5);

            page = await OpenAsync("1002");

            Assert.True(await Host.InvokeAsync(() => Model(page).ShowFinalDeliveredQuantity));
            Assert.Equal(13.5, await Host.InvokeAsync(() => Model(page).DeliveryQuantityBehavior.Value));
            await BackAsync();
        }

        [Fact]
        public async Task SiloDepartureIsKeptWhenTheNoteIsOpenedAgain()
        {
            var page = await OpenAsync("1008");
            var main = await TabAsync<SiloDetailMainPage>(page, 0);
            // The second time button on the silo page sets the departure.
            await Host.InvokeAsync(() => Screen.All<TimeButtonControl>(main).ElementAt(1).ButtonCommand.Execute(null));
            var departure = await Host.InvokeAsync(() => Model(page).ConstructionSiteDepartureDateTime);
            Assert.NotNull(departure);
            await SaveAsync(page);
            await ListedAsync("1008", n => n.SiloNote?.ConstructionSiteDepartureDateTime == departure);

            page = await OpenAsync("1008");

            Assert.Equal(departure, await Host.InvokeAsync(() => Model(page).ConstructionSiteDepartureDateTime));
            await BackAsync();
        }

        [Fact]
        public async Task NoticeTypedOnThePumpNoteIsSavedAsAnImage()
        {
            var page = await OpenAsync("1002");
            var main = await TabAsync<DetailMainPageForPumpNote>(page, 0);
            // The resource key is used exactly as spelled.
            await ClickAsync(main, "AddNewNotic");
            await Host.InvokeAsync(() => main.FindByName<Editor>("noticeEditor").Text = "Pump cleaned on site");

            await SaveAsync(page);

            var sent = await App.RestService.GetDeliveryNoteDataAsync(1002);
            // The typed text is expected to arrive as a non-empty handwritten notice.
            Assert.NotEmpty(sent.HandwrittenNotice);
        }
    }
}

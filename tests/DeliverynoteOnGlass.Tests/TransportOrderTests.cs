/*
 * Tests of the transport order features: the shell's order button and count, the order page's
 * cards, the overview where the driver signs, the tap warnings and the adding of loads.
 * OrderPageAsync prepares each page test. It logs the driver in if needed, makes the backend serve
 * note 3001 of order TO-4711 once, and opens the order page. Card builds a card from the page's
 * item template, so its buttons and gestures can be fired directly. Tests that open pages pop back
 * to the root at their end. CardTapWarnsOfALaterOrOverOrder also puts the order's times back, so
 * the next test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.TransportOrder;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared.TransportOrder;
using DeliveryNoteWebService.Common.Enums;
using DeviceHost;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// Shares the fixture and the app with the note list tests, so they never run at the same time.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class TransportOrderTests
    {
        private readonly AppFixture _fixture;

        public TransportOrderTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Reads and parses the file on every access, so each check sees the latest written state.
        /// </summary>
        private JObject Data => JObject.Parse(File.ReadAllText(_fixture.DataFile));

        /// <summary>
        /// The notes of the sample order in the current data file.
        /// </summary>
        private IEnumerable<JToken> OrderNotes => Data["Notes"].Where(n => (string)n["DayOrderNo"] == "TO-4711");

        /// <summary>
        /// Logs the driver in unless he is on the list, with a load of the sample order "TO-4711" on the tablet (the
        /// dispatcher adds it once), and opens the order page through the shell's button.
        /// </summary>
        private async Task<(AppShell Shell, TransportOrderPage Page)> OrderPageAsync()
        {
            // Reuses the shell while the driver is still logged in, saving a full login.
            var shell = await Host.InvokeAsync(() => Host.CurrentPage as AppShell);
            if (shell == null || App.UserMail != "driver@example.com" || !App.LoginManager.IsUserLoggedInOnApp)
            {
                shell = await Screen.LoggedInAsync();
            }
            // The data file keeps its changes across tests, so the note is added only when it is
            // missing, which avoids duplicates.
            if (!OrderNotes.Any(n => (string)n["No"] == "3001"))
            {
                // The hub must be connected for the push of 3001 to arrive.
                await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
                _fixture.ChangeData(data =>
                {
                    var note = (JObject)data["Notes"].First(n => (string)n["No"] == "1004").DeepClone();
                    note["Id"] = 3001;
                    note["No"] = "3001";
                    note["DayOrderNo"] = "TO-4711";
                    note["PlantName"] = "Plant North";
                    ((JArray)data["Notes"]).Add(note);
                });
            }
            // HaveOrders must also be set, or the shell's order button has nothing to open.
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "3001") && shell.Model.HaveOrders);
            // The order button is found by its image file.
            await Host.InvokeAsync(() => Screen.Find<ImageButton>(shell, b => (b.Source as FileImageSource)?.File == "transportorder_btt.png").SendClicked());
            // Waits for the view model's orders to load, not just for the page to appear.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is TransportOrderPage p && ((TransportOrderViewModel)p.BindingContext).TransportOrders != null);
            return (shell, await Host.InvokeAsync(() => (TransportOrderPage)Host.CurrentPage));
        }

        /// <summary>
        /// The card of the order as the page's list makes it.
        /// </summary>
        private static View Card(TransportOrderPage page, TransportOrderModel order)
        {
            var list = page.FindByName<CollectionView>("galleryCollection");
            // Builds one card from the list's template, as the list would for each item.
            var card = (View)list.ItemTemplate.CreateContent();
            // Setting Parent places the card under the list in the element tree, as an item the
            // list shows would be.
            card.Parent = list;
            card.BindingContext = order;
            return card;
        }

        [Fact]
        public async Task DriverWithATenantSeesTheButtonWithTheCountOfHisOrders()
        {
            var shell = await Screen.LoggedInAsync();

            // The tenant's orders load after the login, so the test waits for them.
            await AppFixture.WaitForAsync(() => shell.Model.HaveOrders);
            // The driver has exactly the one order, TO-4711, so the count is 1.
            Assert.Equal("TO-4711", shell.Model.TransportOrders.Single().OrderNumber);
            Assert.Equal(1, shell.Model.OrderQuantity);

            // A later order for the same site and truck that overlaps it counts once; the first keeps its times.
            var order = shell.Model.TransportOrders.Single();
            var (from, til) = (order.OrderFrom, order.OrderTil);
            // The later order starts one hour before the first ends and runs two hours past it.
            var later = new TransportOrderModel { OrderNumber = "TO-4712", ConstructionSiteNo = order.ConstructionSiteNo, VehicleSignPlate = order.VehicleSignPlate, OrderFrom = til.AddHours(-1), OrderTil = til.AddHours(2) };
            // Swaps in both orders, reads the count and restores the single order, all in one call
            // on the UI thread.
            var count = await Host.InvokeAsync(() =>
            {
                shell.Model.TransportOrders = new ObservableCollection<TransportOrderModel> { order, later };
                var quantity = shell.Model.OrderQuantity;
                shell.Model.TransportOrders = new ObservableCollection<TransportOrderModel> { order };
                return quantity;
            });
            // The overlapping order is counted once: 1, not 2.
            Assert.Equal(1, count);
            // Counting the overlap left the first order's times as they were.
            Assert.Equal((from, til), (order.OrderFrom, order.OrderTil));
        }

        [Fact]
        public async Task TruckOfTheCardOpensTheOverviewWhereTheDriverSignsAllLoads()
        {
            var (_, page) = await OrderPageAsync();
            var order = ((TransportOrderViewModel)page.BindingContext).TransportOrders.Single();
            await Host.InvokeAsync(() =>
            {
                // The truck button is found by its image on a card built for the order.
                var truck = Screen.Find<ImageButton>(Card(page, order), b => (b.Source as FileImageSource)?.File == "truck.png");
                truck.SendClicked();
            });
            // Waits until the overview has at least one load.
            await AppFixture.WaitForAsync(() => Host.CurrentPage is TransportOrderOverViewPage o && ((TransportOrderOverViewModel)o.BindingContext).TransportOrders?.Count > 0);
            var overview = await Host.InvokeAsync(() => (TransportOrderOverViewPage)Host.CurrentPage);
            var model = (TransportOrderOverViewModel)overview.BindingContext;
            // The order's loads take a plant signature, so the plant's tab is offered too.
            await AppFixture.WaitForAsync(() => Screen.Find<Button>(overview, b => b.Text == App.LocalizationManager.GetTranslation("Factory")).IsVisible);

            var pad = await Host.InvokeAsync(() =>
            {
                // The tab command runs with "1" before the driver's pad is looked up.
                model.TabTappedCommand.Execute("1");
                return overview.FindByName<SignaturePadView>("DriverSignature");
            });
            // Waits until the pad is laid out, so the stroke falls inside it.
            await AppFixture.WaitForAsync(() => pad.Width > 0);
            // Twenty points from (20, 40) to (115, 97), one diagonal stroke.
            await Host.InvokeAsync(() => pad.AddStroke(Enumerable.Range(0, 20).Select(i => new Point(20 + 5 * i, 40 + 3 * i))));
            await AppFixture.WaitForAsync(() => model.EnableDriverTakeOverButton);
            // Picks the take-over button that is enabled, carries the translated text and sits in
            // a visible container.
            await Host.InvokeAsync(() => Screen.Find<Button>(overview, b => b.IsEnabled && b.Text == App.LocalizationManager.GetTranslation("Overtake") && ((VisualElement)b.Parent).IsVisible).SendClicked());

            // The app's minute timer uploads what was signed.
            while (!(await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(3001)).IsDriverSignatureChanged)
            {
                // Polls every 100 ms, with no limit, until the local note has its driver signature
                // marked as changed.
                await Task.Delay(100);
            }
            // Syncs at once instead of waiting for the minute timer.
            await ContentManager.Instance.SynchronizeDataToBackendAsync();
            // Reads the note back from the backend to check the upload.
            var atBackend = await App.RestService.GetDeliveryNoteDataAsync(3001);
            Assert.Equal(SignatureStatus.Signed, atBackend.DriverSignatureStatus);
            Assert.NotEmpty(atBackend.DriverSignature);
            // Back to the root, so the next test finds the shell.
            await Host.InvokeAsync(() => overview.Navigation.PopToRootAsync());
        }

        /// <summary>
        /// A tap on the card warns of an order planned for a later day or already over; "No" stays
        /// on the page, an order of now opens its loads.
        /// </summary>
        [Theory]
        [InlineData(24, 26, "Warning_TransportNumberIsInFuture")]
        [InlineData(-3, -1, "Warning_TransportNumberIsNotAvailable")]
        [InlineData(-1, 1, null)]
        public async Task CardTapWarnsOfALaterOrOverOrder(int fromHours, int tilHours, string warning)
        {
            // The data rows put the order a day ahead (24 to 26 h), over (-3 to -1 h), or around
            // now (-1 to 1 h).
            var (_, page) = await OrderPageAsync();
            var order = ((TransportOrderViewModel)page.BindingContext).TransportOrders.Single();
            var (from, til) = (order.OrderFrom, order.OrderTil);
            // The order's times are moved relative to the clock for this case and restored below.
            order.OrderFrom = DateTime.Now.AddHours(fromHours);
            order.OrderTil = DateTime.Now.AddHours(tilHours);
            // Clearing Asked counts only the dialogs of this tap.
            AppFixture.Asked.Clear();
            // Answers the warning with "No". In the case around now no dialog comes, so the answer
            // is cleared below.
            AppFixture.Answers.Enqueue((App.LocalizationManager.GetTranslation("No"), null));

            await Host.InvokeAsync(() =>
            {
                // The card's Frame is the element that carries the tap gesture.
                var card = Screen.Find<Frame>(Card(page, order), f => f.GestureRecognizers.Any());
                card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card);
            });

            if (warning == null)
            {
                await AppFixture.WaitForAsync(() => Host.CurrentPage is TransportOrderPositionOverViewPage);
                // An order around now opens its loads without asking anything.
                Assert.Empty(AppFixture.Asked);
                // Drops the unused "No" so it cannot answer a later test's dialog.
                AppFixture.Answers.Clear();
            }
            else
            {
                // The warning's message must be the translation of the expected key.
                await AppFixture.WaitForAsync(() => AppFixture.Asked.Any());
                Assert.Equal(App.LocalizationManager.GetTranslation(warning), AppFixture.Asked.Single().Message);
                // Gives time for any navigation. The page must still be the order page after "No".
                await Task.Delay(300);
                Assert.Same(page, await Host.InvokeAsync(() => Host.CurrentPage));
            }
            (order.OrderFrom, order.OrderTil) = (from, til);
            await Host.InvokeAsync(() => page.Navigation.PopToRootAsync());
        }

        /// <summary>
        /// The card's add button opens the creation page of its order; the driver picks the
        /// material row and adds a load: the backend makes the note, which arrives by the push,
        /// the row counts it, and back on the order page so does the card.
        /// </summary>
        [Fact]
        public async Task AddingALoadFromTheCardMakesTheNoteAtTheBackend()
        {
            var (shell, page) = await OrderPageAsync();
            var order = ((TransportOrderViewModel)page.BindingContext).TransportOrders.Single();
            // The card's count before the add, compared after returning.
            var cardCount = order.OrderedTransportOrders;
            await Host.InvokeAsync(() => Screen.Find<ImageButton>(Card(page, order), b => (b.Source as FileImageSource)?.File == "AddDN.png").SendClicked());
            await AppFixture.WaitForAsync(() => Host.CurrentPage is TransportOrderCreationPage c && ((TransportOrderCreationViewModel)c.BindingContext).TransportOrders != null);
            var creation = await Host.InvokeAsync(() => (TransportOrderCreationPage)Host.CurrentPage);
            var model = (TransportOrderCreationViewModel)creation.BindingContext;
            // The creation page opens for the very order of the card.
            Assert.Same(order, model.SelectedTransportOrder);
            var row = model.TransportOrders.Single();
            var before = row.OrderedTransportOrderMaterialOrders;
            // Ids known before the add, so the new note can be told apart.
            var known = shell.Model.ActiveDeliveryNotes.Select(n => n.Id).ToList();

            await Host.InvokeAsync(() =>
            {
                // Picking the row is what shows the active add button, which is then pressed.
                Screen.Find<CollectionView>(creation).SelectedItem = row;
                Screen.Find<ImageButton>(creation, b => b.IsVisible && (b.Source as FileImageSource)?.File == "AddDN_active.png").SendClicked();
            });

            // The row's count rises by one once the load is added.
            await AppFixture.WaitForAsync(() => row.OrderedTransportOrderMaterialOrders == before + 1);
            // The new note of TO-4711 reaches the list by the push.
            await AppFixture.WaitForAsync(() => shell.Model.ActiveDeliveryNotes.Any(n => !known.Contains(n.Id) && n.DayOrderNo == "TO-4711"));
            await Host.InvokeAsync(() => creation.Navigation.PopAsync());
            // The card's count follows the row's once the page is back.
            await AppFixture.WaitForAsync(() => order.OrderedTransportOrders == cardCount + 1);
            await Host.InvokeAsync(() => page.Navigation.PopToRootAsync());
        }

        /// <summary>
        /// Without a picked row the page asks for one; offline the app refuses before sending.
        /// </summary>
        [Theory]
        [InlineData(false, "TransportOrders_CreateNotWorking")]
        [InlineData(true, "ErrorTransportOrderCreation")]
        public async Task AddingALoadWithoutRowOrOfflineAlerts(bool offline, string message)
        {
            var (_, page) = await OrderPageAsync();
            var orders = ((TransportOrderViewModel)page.BindingContext).AllTransportOrders;
            // Builds the creation page directly from the order and passes all the orders to it.
            var creation = await Host.InvokeAsync(() => new TransportOrderCreationPage(orders.Single(), orders));
            var model = (TransportOrderCreationViewModel)creation.BindingContext;
            await Host.InvokeAsync(() => page.Navigation.PushAsync(creation));
            await AppFixture.WaitForAsync(() => model.TransportOrders != null);
            AppFixture.Asked.Clear();
            // Offline sets no network. Otherwise null keeps the normal network.
            Connectivity.SetNetworkAccess(offline ? NetworkAccess.None : null);
            try
            {
                await Host.InvokeAsync(() =>
                {
                    // Only offline is a row picked. The press then reaches the sending step, where
                    // the app refuses.
                    if (offline)
                    {
                        Screen.Find<CollectionView>(creation).SelectedItem = model.TransportOrders.Single();
                    }
                    // Online, the inactive "AddDN.png" button is pressed with no row picked.
                    Screen.Find<ImageButton>(creation, b => (b.Source as FileImageSource)?.File == (offline ? "AddDN_active.png" : "AddDN.png")).SendClicked();
                });
                // Waits for the alert the press raises.
                await AppFixture.WaitForAsync(() => AppFixture.Asked.Any());
            }
            finally
            {
                // Restores the network even if no alert came.
                Connectivity.SetNetworkAccess(null);
            }

            // Exactly one alert, with the expected translated message.
            Assert.Equal(App.LocalizationManager.GetTranslation(message), AppFixture.Asked.Single().Message);
            await Host.InvokeAsync(() => page.Navigation.PopToRootAsync());
        }
    }
}

/*
 * End-to-end tests that drive the running app against a backend whose data file the shared fixture
 * rewrites, then poll until the app's list or local store shows the change. Most tests log in
 * through Screen and wait for the SignalR hub connection, so the push that follows a data change
 * can reach the app. They then change the data file through the fixture and wait with
 * AppFixture.WaitForAsync. Where a push may be dropped during a sync, they wait PushOrTimer
 * seconds. AddNote clones note 1004, so each added note carries a full set of fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Shared.ItemTemplates;
using DeliveryNoteWebService.Common.Enums;
using DeviceHost;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    /// <summary>
    /// The collection shares one AppFixture, and with it one app and one data file, among these and
    /// the other collection tests, which xUnit runs one at a time.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class NoteListTests
    {
        private readonly AppFixture _fixture;

        /// <summary>
        /// xUnit hands in the collection's single fixture instance, so data changes made here stay
        /// visible to later tests.
        /// </summary>
        public NoteListTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Seconds for a later change to arrive: the app drops a push that comes while a sync runs,
        /// and its one-minute sync brings the change then.
        /// </summary>
        private const int PushOrTimer = 70;

        /// <summary>
        /// The dispatcher adds a copy of the driver's note 1004, changed as given, to the backend's data file.
        /// </summary>
        private void AddNote(string no, Action<JObject> change = null)
        {
            // ChangeData hands over the data file's JSON root. The new note is appended to its
            // Notes array.
            _fixture.ChangeData(data =>
            {
                var notes = (JArray)data["Notes"];
                // DeepClone leaves note 1004 itself untouched while the copy is edited. First
                // throws if the file holds no note 1004.
                var note = (JObject)notes.First(n => (string)n["No"] == "1004").DeepClone();
                // The Id is the number parsed as an integer ("2001" gives 2001), so the store
                // lookups by id later in this file match the number.
                note["Id"] = int.Parse(no);
                note["No"] = no;
                // The optional change runs after Id and No are set, so it can still override any
                // field, those two included.
                change?.Invoke(note);
                notes.Add(note);
            });
        }

        [Fact]
        public async Task NoteAddedAtTheBackendArrivesThroughThePush()
        {
            var shell = await Screen.LoggedInAsync();
            // Waiting for the hub connection first means the push caused by the next data change
            // is not lost while the app is still connecting.
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);

            // With no change, the note is an exact copy of 1004 apart from its id and number.
            AddNote("2001");

            // Uses WaitForAsync's default wait, since the push should bring the note without a
            // timed sync.
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2001"));
        }

        [Fact]
        public async Task NoteMarkedForDeletionByTheBackendLeavesTheLocalStore()
        {
            var shell = await Screen.LoggedInAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
            AddNote("2021");
            // The note must be listed before it is marked, or its later absence would prove
            // nothing.
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2021"));

            // Only the backend copy changes its NoteType to MarkNoteToDelete. The app must then
            // remove the note on its own.
            _fixture.ChangeData(data => data["Notes"].First(n => (string)n["No"] == "2021")["NoteType"] = (int)DeliveryNoteType.MarkNoteToDelete);

            // The removal may only come with the minute sync if the push lands during a sync,
            // hence PushOrTimer.
            await AppFixture.WaitForAsync(() => !Screen.Lists(shell, "2021"), PushOrTimer);
            // Checks the local database as well as the list, so a note hidden from the view but
            // still stored would fail.
            Assert.Null(await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(2021));
            // Note 1004 still being listed shows that only the marked note went, not the whole
            // list.
            Assert.True(Screen.Lists(shell, "1004"));
        }

        /// <summary>
        /// The dispatcher changes a field the app doesn't keep on 2031 and the quantity of 2032; the
        /// unchanged 2031 comes first in the answer.
        /// </summary>
        [Fact]
        public async Task ChangeAfterAnUnchangedNoteInTheSameAnswerIsStored()
        {
            // A static local function that sets both material arrays to empty arrays in one tuple
            // assignment.
            static void WithMaterials(JObject note) => (note["Admixtures"], note["CementAndAdditives"]) = (new JArray(), new JArray());
            var shell = await Screen.LoggedInAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
            AddNote("2031", WithMaterials);
            AddNote("2032", WithMaterials);
            // Both notes must be stored before the change, so that the next answer carries 2031
            // unchanged ahead of the changed 2032.
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2031") && Screen.Lists(shell, "2032"));

            _fixture.ChangeData(data =>
            {
                // PlantName is the field the summary names as not kept, so the app sees 2031 as
                // unchanged.
                data["Notes"].First(n => (string)n["No"] == "2031")["PlantName"] = "Quarry West";
                data["Notes"].First(n => (string)n["No"] == "2032")["DeliveryQuantity"] = 14;
            });

            // Passes only once 2032 shows quantity 14, that is, once its change was stored even
            // though it followed an unchanged note.
            await AppFixture.WaitForAsync(() => shell.Model.ActiveDeliveryNotes.Any(n => n.DeliveryNote?.No == "2032" && n.DeliveryNote.DeliveryQuantity == 14), PushOrTimer);
        }

        [Fact]
        public async Task NoteWithAPictureKeepsItAfterTheDispatcherChangesTheNote()
        {
            // A base64 string used as both the thumbnail and the attachment data.
            const string png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";
            var shell = await Screen.LoggedInAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
            // Attachments becomes a one-item array serialized from an anonymous object. Its
            // DeliverynoteNo matches the new note's number.
            AddNote("2041", note => note["Attachments"] = JArray.FromObject(new[] { new { BackendId = 901, CustomerSystemId = "DEMO", DeliverynoteNo = "2041", ThumbnailData = png, AttachmentData = png, UserMail = "driver@example.com", FileName = "site-2041.png" } }));
            // HavePictures confirms the attachment was stored before the dispatcher's change.
            await AppFixture.WaitForAsync(() => shell.Model.ActiveDeliveryNotes.Any(n => n.DeliveryNote?.No == "2041" && n.HavePictures));

            // Changing only the quantity makes the app replace its stored copy of 2041.
            _fixture.ChangeData(data => data["Notes"].First(n => (string)n["No"] == "2041")["DeliveryQuantity"] = 9);

            await AppFixture.WaitForAsync(() => shell.Model.ActiveDeliveryNotes.Any(n => n.DeliveryNote?.No == "2041" && n.DeliveryNote.DeliveryQuantity == 9), PushOrTimer);
            // Reads the database, so the test proves the stored note kept its picture after the
            // update, not just the list entry.
            Assert.True((await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(2041)).HavePictures);
        }

        /// <summary>
        /// Asleep, the app misses the push of the added note; it returns once the backend serves the note.
        /// </summary>
        private async Task AddWhileAsleepAsync(string no)
        {
            // While the app sleeps, the wait for Disconnected makes sure the push of the added
            // note cannot reach it.
            await Host.SleepAsync();
            // Connection is not null-checked here, so the app must have connected earlier in the
            // test.
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection.State == HubConnectionState.Disconnected);
            AddNote(no);
            // Polls the backend at most 50 times, 200 ms apart (about 10 seconds), until its
            // answer holds the number. A null answer or one without the note both count as not
            // yet, through the comparison with true.
            for (int i = 0; i < 50 && (await App.RestService.RefreshDataAsync(false))?.Any(n => n.No == no) != true; i++)
            {
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// The user pulls (again while a pull finds nothing new) until the note is listed.
        /// </summary>
        private static async Task PullUntilListedAsync(AppShell shell, string no)
        {
            // The RefreshView is looked up on the UI thread.
            var refresh = await Host.InvokeAsync(() => Screen.Find<RefreshView>(shell));
            await AppFixture.WaitForAsync(() =>
            {
                // Setting IsRefreshing on every poll starts a new pull whenever the previous one
                // has ended without the note.
                refresh.IsRefreshing = true;
                return Screen.Lists(shell, no);
            });
        }

        [Fact]
        public async Task PullToRefreshFetchesANoteAddedWhileTheAppSlept()
        {
            // Asleep, the app misses the push; the backend serves the note before the app resumes.
            var shell = await Screen.LoggedInAsync();
            // On return, the backend already serves note 2002.
            await AddWhileAsleepAsync("2002");
            // Resumes before pulling, so the pull runs with the app awake.
            await Host.ResumeAsync();

            // The pull, not a push, must bring the note.
            await PullUntilListedAsync(shell, "2002");
        }

        [Fact]
        public async Task ReconnectOfAVersionWithoutBuildNumberPullsANoteAddedWhileTheAppSlept()
        {
            var shell = await Screen.LoggedInAsync();
            await AddWhileAsleepAsync("2051");
            // Gives the app the version 3.0.0, which has no build number, for the reconnect below.
            Environment.SetEnvironmentVariable("DNOG_APP_VERSION", "3.0.0");
            try
            {
                // Cutting the network and then clearing the override with null makes the app
                // reconnect, which should pull note 2051.
                Connectivity.SetNetworkAccess(NetworkAccess.None);
                Connectivity.SetNetworkAccess(null);
                await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2051"));
            }
            finally
            {
                // Runs even if the wait fails, so later tests find the usual version and an awake
                // app.
                Environment.SetEnvironmentVariable("DNOG_APP_VERSION", null);
                await Host.ResumeAsync();
            }
        }

        [Fact]
        public async Task PullAfterAnOfflineLoginListsTheNotesAddedMeanwhile()
        {
            await Screen.LoggedInAsync();
            // The logout leaves the login page for the offline sign-in.
            var page = await Screen.LoggedOutAsync();
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            try
            {
                // Signs in with no network, so the login has to succeed without the backend.
                await Screen.SignInAsync(page, "driver@example.com", "secret");
                await AppFixture.WaitForAsync(() => Host.CurrentPage is AppShell);
                // Added while offline, so no push can bring note 2003 and only a pull can list it.
                AddNote("2003");
            }
            finally
            {
                // Restores the network, even if the login failed, before the pull below.
                Connectivity.SetNetworkAccess(null);
            }

            // The shell is fetched again because the offline login made a new one.
            await PullUntilListedAsync(await Host.InvokeAsync(() => (AppShell)Host.CurrentPage), "2003");
        }

        [Fact]
        public async Task ListWarnsOnceTheActiveNotesReachTheMaximumOfTheirBehaviour()
        {
            // The mixer's notes 2004 and 2005 come first on the list, so their behaviour sets the maximum.
            static void Limited(JObject note)
            {
                // Belongs to the mixer, so only the mixer's list shows it.
                note["User"] = "mixer@example.com";
                // The early production time is what the test comment relies on to put these notes
                // first on the list.
                note["ProductionDateTime"] = "06:00:00";
                // The behaviour's payload is a JSON string that sets the maximum to 3 active
                // notes.
                note["Behaviors"] = JArray.FromObject(new[] { new { Name = "MaxNumberOfDeliveryNotesBehavior", TenantName = "DEMO", PayLoad = "{\"MaxNumberOfDeliveryNotes\": 3}" } });
            }
            // Logs in as the mixer, whose notes carry the limiting behaviour.
            var shell = await Screen.LoggedInAsync("mixer@example.com");
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
            // The warning appears as this list's Header.
            var list = await Host.InvokeAsync(() => shell.FindByName<CollectionView>("ActiveDeliveryNotesCollectionView"));

            AddNote("2004", Limited);
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2004"));
            // Two active notes after 2004 means the mixer already had one. Below the maximum of 3,
            // no header is shown yet.
            Assert.Equal(2, await Host.InvokeAsync(() => shell.Model.ActiveDeliveryNotes.Count));
            Assert.Null(await Host.InvokeAsync(() => list.Header));

            AddNote("2005", Limited);
            // With 2005 the count reaches 3, the maximum, and the header turns into the warning
            // template.
            await AppFixture.WaitForAsync(() => list.Header is WarningHeaderViewTemplate, PushOrTimer);
            // Logs back in as the default user, so later tests start from that list.
            await Screen.LoggedInAsync();
        }

        [Fact]
        public async Task PumpNoteWithTwoNestedNotesAndBulkNoteWithWeightsArriveInTheLocalStoreWithThoseFields()
        {
            // The dispatcher adds a pump note with two mixer notes on it and a bulk note.
            var shell = await Screen.LoggedInAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);
            _fixture.ChangeData(data =>
            {
                var notes = (JArray)data["Notes"];
                // Each tuple gives the template note, the new id and its master. Pump 2011 (from
                // 1002) holds 2012 and 2013 (both from 1003), bulk 2014 comes from 1004, and the
                // top-level notes get master 0.
                foreach (var (of, id, master) in new[] { ("1002", 2011, 0), ("1003", 2012, 2011), ("1003", 2013, 2011), ("1004", 2014, 0) })
                {
                    var note = (JObject)notes.First(n => (string)n["No"] == of).DeepClone();
                    note["Id"] = id;
                    note["No"] = id.ToString();
                    note["MasterNoteId"] = master;
                    notes.Add(note);
                }
            });

            // Waits only for the two top-level notes, since the nested ones are read from the pump
            // below.
            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2011") && Screen.Lists(shell, "2014"));
            var pump = await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(2011);
            var bulk = await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(2014);

            // Sorted because the store's order of nested notes is not relied on.
            Assert.Equal(new[] { "2012", "2013" }, pump.ConcreteDeliveryNotes.Select(n => n.DeliveryNote.No).OrderBy(n => n));
            // Both nested notes are copies of 1003, so a total of 16 means each carries 8.
            Assert.Equal(16, pump.ConcreteDeliveryNotes.Sum(n => n.DeliveryNote.DeliveryQuantity));
            // The weights and the weighing reference are copied unchanged from note 1004's data.
            Assert.Equal(12500, bulk.BulkMaterialNote.Nettoweight);
            Assert.Equal(26500, bulk.BulkMaterialNote.Bruttoweight);
            Assert.Equal("W-778", bulk.BulkMaterialNote.WeighingreferenceNo);
        }
    }
}

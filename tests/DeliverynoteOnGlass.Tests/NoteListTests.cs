using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Service;
using DeviceHost;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    [Collection(AppCollection.Name)]
    public class NoteListTests
    {
        private readonly AppFixture _fixture;

        public NoteListTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// The dispatcher adds a note of the driver to the backend's data file.
        /// </summary>
        private void AddNote(string no)
        {
            var data = JObject.Parse(File.ReadAllText(_fixture.DataFile));
            var notes = (JArray)data["Notes"];
            var note = (JObject)notes.First(n => (string)n["No"] == "1004").DeepClone();
            note["Id"] = int.Parse(no);
            note["No"] = no;
            notes.Add(note);
            File.WriteAllText(_fixture.DataFile, data.ToString());
        }

        [Fact]
        public async Task NoteAddedAtTheBackendArrivesThroughThePush()
        {
            var shell = await Screen.LoggedInAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection?.State == HubConnectionState.Connected);

            AddNote("2001");

            await AppFixture.WaitForAsync(() => Screen.Lists(shell, "2001"));
        }

        [Fact]
        public async Task PullToRefreshFetchesANoteAddedWhileTheAppSlept()
        {
            var shell = await Screen.LoggedInAsync();
            await Host.SleepAsync();
            await AppFixture.WaitForAsync(() => SignalRConnectionProvider.Instance.Connection.State == HubConnectionState.Disconnected);
            AddNote("2002");
            for (int i = 0; i < 50 && !(await App.RestService.RefreshDataAsync(false)).Any(n => n.No == "2002"); i++)
            {
                await Task.Delay(200);
            }
            await Host.ResumeAsync();
            var refresh = await Host.InvokeAsync(() => Screen.Find<RefreshView>(shell));

            // The user pulls again while a pull finds nothing new.
            await AppFixture.WaitForAsync(() =>
            {
                refresh.IsRefreshing = true;
                return Screen.Lists(shell, "2002");
            });
        }
    }
}

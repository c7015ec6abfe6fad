using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeviceHost;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    [CollectionDefinition(Name)]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
        public const string Name = "app";
    }

    /// <summary>
    /// One app per process, as on the tablet: the backend stand-in on a free port of 127.0.0.1,
    /// the app pointed at it through its settings and started through the host's platform part.
    /// </summary>
    public class AppFixture : IAsyncLifetime
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "dnog-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// What the tests answer to alerts, prompts and popups, in order; each alert is recorded.
        /// </summary>
        public static readonly ConcurrentQueue<(string Button, string Text)> Answers = new ConcurrentQueue<(string, string)>();
        public static readonly ConcurrentQueue<HostRequest> Asked = new ConcurrentQueue<HostRequest>();

        public WebApplication Backend { get; private set; }
        public string BackendUrl { get; private set; }
        public string DataFile => Path.Combine(Folder, "data.json");
        public App App { get; private set; }

        /// <summary>
        /// Changes the backend's data file as the dispatcher does; the backend reloads it and tells the app.
        /// </summary>
        public void ChangeData(Action<JObject> change)
        {
            var data = JObject.Parse(File.ReadAllText(DataFile));
            change(data);
            File.WriteAllText(DataFile, data.ToString());
        }

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("DNOG_APPDATA", Folder);
            Environment.SetEnvironmentVariable("GRAYLOG_STUB_DIR", Folder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "sample-data.json"), DataFile);
            Backend = global::Backend.BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", DataFile });
            await Backend.StartAsync();
            BackendUrl = Backend.Urls.First();
            Xamarin.Essentials.Preferences.Set("LocalBackend", BackendUrl);
            Xamarin.Essentials.Preferences.Set("SavedRoute", BackendUrl);
            Host.Answerer = request =>
            {
                Asked.Enqueue(request);
                return Task.FromResult(Answers.TryDequeue(out var answer) ? answer : (request.Buttons.FirstOrDefault(), request.Text));
            };
            App = await Host.StartAsync<App>();
        }

        public async Task DisposeAsync() => await Backend.StopAsync();

        /// <summary>
        /// Waits on the UI thread until the condition holds, or fails after the timeout.
        /// </summary>
        public static async Task WaitForAsync(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!await Host.InvokeAsync(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("condition not met");
                await Task.Delay(100);
            }
        }
    }
}

// Stands in for Xamarin.Forms' Android platform and the app's MainActivity (Forms.Init, LoadApplication, the
// activity lifecycle, the alert and prompt dialogs): one UI thread, the platform services and the lifecycle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceHost
{
    /// <summary>
    /// A dialog the app shows: an alert, a prompt, an entry popup or an opened file.
    /// </summary>
    public class HostRequest
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string[] Buttons { get; set; }

        /// <summary>
        /// The text of the dialog's entry; null when it has none.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// The device: the UI thread, the app on it and its lifecycle.
    /// </summary>
    public static partial class Host
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static Thread _uiThread;
        private static Page _shownPage;
        private static VisualElement _focused;

        public static readonly Size ScreenSize = new Size(1280, 800);

        public static Application App { get; private set; }

        /// <summary>
        /// Answers the app's dialogs with the caption of the pressed button and the entry's text; the text
        /// renderer asks the user, tests script the answers. A dialog stays open until it is answered.
        /// </summary>
        public static Func<HostRequest, Task<(string Button, string Text)>> Answerer { get; set; }

        /// <summary>
        /// Gets the exceptions that nothing caught; they are printed unless this is replaced.
        /// </summary>
        public static Action<Exception> OnError { get; set; } = e => Console.Error.WriteLine("Unhandled exception: " + e);

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        /// <summary>
        /// The page on the screen: the top modal page or the main page, through its navigation and tabs.
        /// </summary>
        public static Page CurrentPage => Leaf(Root);

        private static Page Root => App?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App?.MainPage;

        #region UI thread

        public static void Post(Action action) => _queue.Add(action);

        public static Task<T> InvokeAsync<T>(Func<T> func)
        {
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    result.SetResult(func());
                }
                catch (Exception e)
                {
                    result.SetException(e);
                }
            });
            return result.Task;
        }

        public static Task InvokeAsync(Action action) => InvokeAsync(() => { action(); return true; });

        public static Task InvokeAsync(Func<Task> func) => InvokeAsync<Task>(func).Unwrap();

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    // A page shown or closed is synced at once, as the renderers do with the navigation.
                    if (_queue.Count == 0 || CurrentPage != _shownPage)
                    {
                        SyncPages();
                    }
                }
                catch (Exception e)
                {
                    OnError(e);
                }
            }
        }

        private class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread)
                {
                    d(state);
                }
                else
                {
                    InvokeAsync(() => d(state)).Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Sets up the platform as Forms.Init does, then creates the app on the UI thread and starts it.
        /// </summary>
        public static Task<T> StartAsync<T>() where T : Application, new()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) => OnError(e.ExceptionObject as Exception);
            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                OnError(e.Exception);
                e.SetObserved();
            };
            Device.PlatformServices = new PlatformServices(typeof(T).Assembly);
            Device.Info = new TabletInfo();
            Device.SetIdiom(TargetIdiom.Tablet);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, Deserializer>();
            RegisterDeviceServices();
            MessagingCenter.Subscribe<Page, AlertArguments>(_queue, Page.AlertSignalName, (page, alert) =>
                Ask(new HostRequest { Title = alert.Title, Message = alert.Message, Buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray() },
                    (button, text) => alert.SetResult(button == alert.Accept)));
            MessagingCenter.Subscribe<Page, PromptArguments>(_queue, Page.PromptSignalName, (page, prompt) =>
                Ask(new HostRequest { Title = prompt.Title, Message = prompt.Message, Buttons = new[] { prompt.Accept, prompt.Cancel }, Text = prompt.InitialValue ?? "" },
                    (button, text) => prompt.SetResult(button == prompt.Accept ? text : null)));
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
            return InvokeAsync(() =>
            {
                var app = new T();
                App = app;
                app.SendStart();
                return app;
            });
        }

        public static Task SleepAsync() => InvokeAsync(() => App.SendSleep());

        public static Task ResumeAsync() => InvokeAsync(() => App.SendResume());

        /// <summary>
        /// The back button: the shown page may handle it, else a modal page closes, else the app goes to the background.
        /// </summary>
        public static Task BackAsync() => InvokeAsync(async () =>
        {
            var modal = App.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    await App.MainPage.Navigation.PopModalAsync();
                }
            }
            else if (!App.MainPage.SendBackButtonPressed())
            {
                App.SendSleep();
            }
        });

        /// <summary>
        /// Hands a dialog to the answerer and runs the answer on the UI thread.
        /// </summary>
        public static void Ask(HostRequest request, Action<string, string> answered)
        {
            Answerer?.Invoke(request).ContinueWith(t => Post(() => answered(t.Result.Button, t.Result.Text)));
        }

        static partial void RegisterDeviceServices();

        /// <summary>
        /// Does after each change what the platform's renderers do: enables the pages and their views, lays out and raises appearing.
        /// </summary>
        private static void SyncPages()
        {
            if (App?.MainPage == null)
            {
                return;
            }
            foreach (var page in new[] { App.MainPage }.Concat(App.MainPage.Navigation.ModalStack))
            {
                Enable(page);
            }
            var shown = CurrentPage;
            if (shown == _shownPage)
            {
                return;
            }
            _shownPage?.SendDisappearing();
            _shownPage = shown;
            Root.Layout(new Rectangle(Point.Zero, ScreenSize));
            Root.ForceLayout();
            Root.SendAppearing();
            shown.SendAppearing();
        }

        private static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                visual.FocusChangeRequested -= OnFocusChangeRequested;
                visual.FocusChangeRequested += OnFocusChangeRequested;
                foreach (var child in ((IElementController)visual).LogicalChildren)
                {
                    Enable(child);
                }
            }
        }

        /// <summary>
        /// Answers Focus() and Unfocus() as a renderer does: the element takes the focus from the one that had it.
        /// </summary>
        private static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var previous = _focused;
            _focused = e.Focus ? (VisualElement)sender : null;
            if (e.Focus)
            {
                ((IVisualElementController)previous)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
            ((IVisualElementController)sender).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            e.Result = true;
        }

        private static Page Leaf(Page page) => page is IPageContainer<Page> container && container.CurrentPage != null ? Leaf(container.CurrentPage) : page;

        #endregion
    }

    internal class PlatformServices : IPlatformServices
    {
        private readonly Assembly _appAssembly;

        public PlatformServices(Assembly appAssembly) => _appAssembly = appAssembly;

        public bool IsInvokeRequired => !Host.IsUiThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Host.Post(action);

        public Ticker CreateTicker() => new FrameTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies()
            .Append(typeof(Xamarin.Forms.Xaml.Extensions).Assembly).Append(_appAssembly).Distinct().ToArray();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14,
        };

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("Open " + uri);

        public void QuitApplication() => Environment.Exit(0);

        public async void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            do
            {
                await Task.Delay(interval).ConfigureAwait(false);
            }
            while (await Host.InvokeAsync(callback));
        }
    }

    /// <summary>
    /// Signals the animations about every 16 ms, as the display's frames do.
    /// </summary>
    internal class FrameTicker : Ticker
    {
        private Timer _timer;

        protected override void EnableTimer() => _timer = new Timer(_ => Host.Post(() => SendSignals()), null, 0, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    internal class TabletInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1920, 1200);

        public override Size ScaledScreenSize => Host.ScreenSize;

        public override double ScalingFactor => 1.5;
    }

    internal class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class Deserializer : IDeserializer
    {
        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());

        public Task SerializePropertiesAsync(IDictionary<string, object> properties) => Task.CompletedTask;
    }
}

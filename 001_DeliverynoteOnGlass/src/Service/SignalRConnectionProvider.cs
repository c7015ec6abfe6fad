/*
 * Manages a SignalR hub connection to the backend through a lazily created shared instance and
 * turns the hub's push messages into data synchronizations. InitUrl has to run first: it stores
 * the hub URL and services and subscribes to login changes. After that, a logout stops the
 * connection and other login changes call Start. Start builds the HubConnection, registers three
 * server messages that all end in FireSynchronize, and awaits ConnectWithRetryAsync, which loops
 * until there is a valid token, a reachable backend and a started connection. Connection,
 * _CancellationToken and _IsConnected are shared by Start, Stop, the connection event handlers and
 * the retry loop.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Service;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;

namespace DeliverynoteOnGlass.Service
{
    public class SignalRConnectionProvider
    {
        /// <summary>
        /// Every wait in the retry loop, and the timeout raced against StartAsync, uses this value
        /// of 10000 ms (10 seconds).
        /// </summary>
        const int RECONNECTION_INTERVAL_IN_MS = 10000;
        static SignalRConnectionProvider _Instance;

        Func<Task<string>> _AccessTokenProviver;
        /// <summary>
        /// Set only by the Closed, Reconnecting and Reconnected handlers and, from the actual
        /// connection state, at the end of the retry loop; Start skips the retry loop while it is
        /// true.
        /// </summary>
        bool _IsConnected;
        /// <summary>
        /// Replaced by every Start call; Stop cancels whichever source is current at that moment.
        /// </summary>
        CancellationTokenSource _CancellationToken;
        IRestService _RestService;
        ILoginManager _LoginManager;
        Action _Throttled_FireSynchronize;

        public string Url { get; private set; }
        public HubConnection Connection { get; private set; }
        /// <summary>
        /// Created on first read and reused by every later read.
        /// </summary>
        public static SignalRConnectionProvider Instance => _Instance ?? (_Instance = new SignalRConnectionProvider());

        /// <summary>
        /// Must run before Start, because Start reads Url and the retry loop calls _RestService and
        /// _LoginManager; each call subscribes one more OnLoginChanged handler.
        /// </summary>
        public void InitUrl(string url, IRestService restService, ILoginManager loginManager)
        {
            Url = url;
            _RestService = restService;
            _LoginManager = loginManager;
            // A push starts the sync, which itself drops a call while one is running.
            _Throttled_FireSynchronize = FireSynchronize;

            // On logout, with both a token source and a connection present, the connection is
            // stopped. In every other case, login included, Start runs, and it returns early when
            // the current connection is not Disconnected.
            _LoginManager.OnLoginChanged += async (s, isLoggedIn) =>
            {
                if (!isLoggedIn && _CancellationToken != null && Connection != null)
                {
                    MagicLogger.Instance.LogInfo("Stop SignalR connection - because of logout", "InitUrl").SafeFireAndForget(false, null);
                    await Stop();
                }
                else
                {
                    await Start();
                }
            };
        }

        public async Task Stop()
        {
            if (Connection != null)
            {
                // Cancelling first also cancels a StartAsync that the retry loop is still running
                // with this token source; after the stop, the Closed handler gets no exception and
                // so does not reconnect.
                _CancellationToken.Cancel();
                await Connection?.StopAsync(_CancellationToken.Token);
            }
        }

        public async Task Start()
        {
            try
            {
                _CancellationToken = new CancellationTokenSource();
                // Only a missing or Disconnected connection is rebuilt; a Connecting, Connected or
                // Reconnecting one is kept as it is.
                if (Connection != null && Connection.State != HubConnectionState.Disconnected)
                {
                    MagicLogger.Instance.LogInfo("Signal R is already connected. No need to reinitialize", "Start").SafeFireAndForget(false, null);
                    return;
                }

                // Assigning a new HubConnection to Connection makes any retry loop still working
                // on the old object return false on its next pass.
                Connection = new HubConnectionBuilder()
                    .WithUrl(Url, opts =>
                    {
                        opts.AccessTokenProvider = _AccessTokenProviver;
                        opts.HttpMessageHandlerFactory = (message) =>
                        {
                            // Only an HttpClientHandler gets the certificate check, and any other
                            // handler is returned unchanged. The added callback accepts a server
                            // certificate only when no SSL policy errors were reported.
                            if (message is HttpClientHandler clientHandler)
                            {
                                // always verify the SSL certificate
                                clientHandler.ServerCertificateCustomValidationCallback +=
                                    (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
                            }

                            return message;
                        };
                    })
                    .Build();

                // The client sends a keep-alive every 10 seconds and allows 20 seconds for the
                // handshake. It treats the connection as lost after 110 seconds without any
                // message from the server, which raises Closed.
                Connection.KeepAliveInterval = TimeSpan.FromSeconds(10);
                Connection.HandshakeTimeout = TimeSpan.FromSeconds(20);
                Connection.ServerTimeout = TimeSpan.FromSeconds(110);
                Connection.Closed += ConnectionOnClosed;
                Connection.Reconnecting += ConnectionOnReconnecting;
                Connection.Reconnected += ConnectionOnReconnected;

                // The strings must match the hub method names the server invokes, and the type
                // arguments must match its argument types. The ids of all three messages are used
                // only for logging.
                Connection.On<int>("NewDeliveryNoteAsync", HandleNewDeliveryNoteCall);
                Connection.On<int, int>("UpdatePumpNoteWithNewEntryAsync", HandleNewDependentNote);
                Connection.On<int, int>("PdfIsUpdatedAsync", HandleUpdatedPdf);

                // Awaited, so Start completes only when the retry loop returns or throws; while
                // _IsConnected is still true, the new connection is not started here.
                if (!_IsConnected)
                    await ConnectWithRetryAsync(Connection, _CancellationToken);
            }
            catch (Exception e)
            {
                // Exceptions from building or connecting are logged and printed, not rethrown.
                e.LogError("Start");
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Despite being async, this runs synchronously: it logs the id and triggers the
        /// synchronization without waiting for it.
        /// </summary>
        async Task HandleNewDeliveryNoteCall(int deliveryNoteId)
        {
            MagicLogger.Instance.LogInfo($"Get notified from SignalR - Note Id {deliveryNoteId}", "HandleNewDeliveryNoteCall").SafeFireAndForget(false, null);

            // donot spam update call, so throttle the incoming updates
            _Throttled_FireSynchronize();
        }

        /// <summary>
        /// Does nothing while AppShellViewModel.DeliveryNoteIds is null. Otherwise it starts
        /// SynchronizeDataFromBackendAsync with those ids, false and App.UserMail without awaiting
        /// it, so the SignalR handler returns at once.
        /// </summary>
        void FireSynchronize()
        {
            if (AppShellViewModel.DeliveryNoteIds == null) return;

            MagicLogger.Instance.LogInfo("Get notified from SignalR - FIRE SynchronizeDataFromBackendAsync", "FireSynchronize").SafeFireAndForget(false, null);
            ContentManager.Instance.SynchronizeDataFromBackendAsync(AppShellViewModel.DeliveryNoteIds, false, App.UserMail).SafeFireAndForget(false, null);
        }

        /// <summary>
        /// pdfId and noteId appear only in the log; the reaction is the same full synchronization
        /// as for a new note.
        /// </summary>
        async Task HandleUpdatedPdf(int pdfId, int noteId)
        {
            MagicLogger.Instance.LogInfo($"Get notified from SignalR - PDf has changed with BackendId=<{pdfId}>", "HandleUpdatedPdf").SafeFireAndForget(false, null);

            // donot spam update call, so throttle the incoming updates
            _Throttled_FireSynchronize();
        }

        async Task HandleNewDependentNote(int masterNoteId, int deliveryNoteId)
        {
            MagicLogger.Instance.LogInfo($"Get notified from SignalR - MasterNote Id{masterNoteId}; Deliverynote Id {deliveryNoteId}", "HandleNewDependentNote").SafeFireAndForget(false, null);

            // donot spam update call, so throttle the incoming updates
            _Throttled_FireSynchronize();
        }

        /// <summary>
        /// Marks the connection as up again; arg is only logged.
        /// </summary>
        Task ConnectionOnReconnected(string arg)
        {
            _IsConnected = true;
            MagicLogger.Instance.LogInfo("Reconnected to signalR with argument " + arg, "ConnectionOnReconnected").SafeFireAndForget(false, null);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the flag and runs the retry loop on the same connection from inside the event, so
        /// this handler completes only when that loop returns.
        /// </summary>
        async Task ConnectionOnReconnecting(Exception arg)
        {
            _IsConnected = false;
            MagicLogger.Instance.LogInfo($"Reconnecting to signalR with Exception: {arg}", "ConnectionOnReconnecting").SafeFireAndForget(false, null);
            await ConnectWithRetryAsync(Connection, _CancellationToken);
        }

        /// <summary>
        /// With a null exception, as after Stop, or with a logged-out user, the connection stays
        /// closed. Otherwise the retry loop runs on the closed connection, whose Disconnected state
        /// sends it into StartAsync.
        /// </summary>
        async Task ConnectionOnClosed(Exception arg)
        {
            _IsConnected = false;
            if (arg != null && _LoginManager.IsUserLoggedInOnApp)
            {
                MagicLogger.Instance.LogInfo($"Connection to signalR closed from Server. Try to reconnect. Exception: {arg}", "ConnectionOnClosed").SafeFireAndForget(false, null);
                if (!_IsConnected)
                    await ConnectWithRetryAsync(Connection, _CancellationToken);
            }
        }

        //https://stackoverflow.com/questions/58078868/how-open-a-persistent-connection-to-a-azure-signalr-endpoint-from-xamarin-forms
        public async Task<bool> ConnectWithRetryAsync(HubConnection connection, CancellationTokenSource token)
        {
            // Keep trying until we can start.
            while (true)
            {
                // A later Start has replaced this connection; starting it too would keep a second one.
                if (connection != Connection)
                    return false;

                // if there is no valid token wait
                if (!App.LoginManager.IsTokenValid)
                {
                    // Without a valid token, the loop waits 10 seconds and checks again, with no
                    // limit on the number of passes.
                    MagicLogger.Instance.LogWarn($"Try to connect with SignalR -Token is invalid - reconnect in {RECONNECTION_INTERVAL_IN_MS} ms", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                    await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                    continue;
                }

                // checks backend availability
                var isBackendAvailable = await _RestService.IsBackendApiAvailable();

                // IsBackendAvailable is written only when the new result differs from the stored
                // value.
                if (_LoginManager.IsBackendAvailable != isBackendAvailable)
                    _LoginManager.IsBackendAvailable = isBackendAvailable;

                // An unreachable backend means another 10-second wait, after which the whole check
                // sequence, token check included, runs again.
                if (isBackendAvailable == false)
                {
                    MagicLogger.Instance.LogWarn($"Try to connect with SignalR -backend is not available  - reconnect in {RECONNECTION_INTERVAL_IN_MS} ms", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                    await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                    continue;
                }

                try
                {
                    // check state
                    if (connection.State == HubConnectionState.Disconnected)
                    {
                        var connectionTask = connection.StartAsync(token.Token);

                        // StartAsync is raced against a 10-second delay. Example: if starting
                        // takes 15 s, the delay wins at 10 s and the loop waits until 20 s. The
                        // next pass then finds the state Connected, skips this block, and returns
                        // true with _IsConnected set to true.
                        var worker = await Task.WhenAny(connectionTask, Task.Delay(RECONNECTION_INTERVAL_IN_MS));
                        if (worker == connectionTask)
                        {
                            // A faulted start is logged with its base exception and retried after
                            // 10 seconds; a cancelled start is not faulted and goes on to the
                            // state check.
                            if (connectionTask.IsFaulted)
                            {
                                MagicLogger.Instance.LogWarn($"Try to connect with SignalR - start failed: {connectionTask.Exception?.GetBaseException()} - try again in {RECONNECTION_INTERVAL_IN_MS} ms", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                                await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                                continue;
                            }

                            // Reaching this point still returns true even when the state is not
                            // Connected. The method only waits one more interval first, and the flag
                            // then keeps the real state, so a connection stopped while it started is
                            // started again by the next Start.
                            if (connection.State == HubConnectionState.Disconnected || connection.State == HubConnectionState.Connecting)
                            {
                                MagicLogger.Instance.LogWarn($"Try to connect with SignalR - state 1 is not connected - try again in {RECONNECTION_INTERVAL_IN_MS} ms", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                                await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                            }

                            // Succeeded: return true.
                            MagicLogger.Instance.LogInfo("Try to connect with SignalR -connected", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                            _IsConnected = connection.State == HubConnectionState.Connected;
                            return true;
                        }
                        else
                        {
                            //Otherwise wait for the given amount of time if there is no timeout, to retry after given time again.
                            await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                            // StartAsync keeps running in the background, so on the next pass the
                            // state is no longer Disconnected unless that start has already ended.
                            continue;
                        }
                    }

                    // Reached when the state was not Disconnected on entry. Connecting gets one
                    // 10-second wait before true is returned whatever the state is then, while
                    // Connected or Reconnecting return at once.
                    if (connection.State == HubConnectionState.Disconnected || connection.State == HubConnectionState.Connecting)
                    {
                        MagicLogger.Instance.LogWarn($"Try to connect with SignalR - state 2 is not connected - try again in {RECONNECTION_INTERVAL_IN_MS} ms", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                        await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                    }

                    // Succeeded: return true.
                    MagicLogger.Instance.LogInfo("Try to connect with SignalR -connected", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                    _IsConnected = connection.State == HubConnectionState.Connected;
                    return true;
                }
                catch (System.IO.IOException)
                {
                    // Only IOException is caught and retried after 10 seconds; any other exception
                    // leaves the loop and reaches the caller.
                    MagicLogger.Instance.LogWarn($"Try to connect with SignalR - Network subsystem is down  - reconnect in {RECONNECTION_INTERVAL_IN_MS} ms", "ConnectWithRetryAsync").SafeFireAndForget(false, null);
                    await Task.Delay(RECONNECTION_INTERVAL_IN_MS);
                }
            }
        }

        /// <summary>
        /// Returns the logged-in user's token, or null when there is no login manager or no
        /// logged-in user, as an already completed task.
        /// </summary>
        Task<string> GetAccessTokenAsync() => Task.FromResult(_LoginManager?.LogedInUser?.Token);
    }


    /// <summary>
    /// Asks for a 5000-second delay (about 83 minutes) before every retry and never returns null,
    /// so a reconnect driven by this policy never stops by itself.
    /// </summary>
    public class ForEverRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            return TimeSpan.FromSeconds(5000);
        }
    }
}

/*
 * Runs a background pass about once a minute. Each pass refreshes whether the backend is
 * reachable, logs the stored user in again when the token is invalid, then pushes local data to
 * the backend and pulls changes back. The constructor enables a System.Timers.Timer right away.
 * Each Elapsed pass stops the timer, works through the steps in order and restarts it in finally,
 * unless StopTimer has set the volatile flag. Availability and login state live in the login
 * manager. The mail address, note ids and active/done filter are read from App and
 * AppShellViewModel statics.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Extensions;
using System;
using DeliverynoteOnGlass.ViewModels;

namespace DeliverynoteOnGlass.Service
{
    public class AutomaticKeepSyncWorkaround
    {
        /// <summary>
        /// The interval is in minutes; 1 gives 1 * 60 * 1000 = 60000 ms when the timer is created.
        /// </summary>
        private const int TIMER_INTERVAL_IN_MINUTES = 1;
        private readonly ILoginManager _loginManager;
        private readonly IContentManager _contentManager;
        private readonly IRestService _restService;

        private readonly System.Timers.Timer _synchronizationTimer;
        /// <summary>
        /// Elapsed runs on thread-pool threads while StartTimer and StopTimer are called from
        /// elsewhere, so finally must see a stop that happened during an awaited request.
        /// </summary>
        private volatile bool _isStoppedExternally;

        public AutomaticKeepSyncWorkaround(ILoginManager loginManager,IContentManager contentManager, IRestService restService)
        {
            _loginManager = loginManager;
            _contentManager = contentManager;
            _restService = restService;

            _synchronizationTimer = new System.Timers.Timer(TIMER_INTERVAL_IN_MINUTES * 60 * 1000);
            _synchronizationTimer.Elapsed += OnTimerElapsed;
            // Enabling the timer here starts it at construction, so the first pass comes about a
            // minute later without any call to StartTimer.
            _synchronizationTimer.Enabled = true;
        }
        /// <summary>
        /// Clearing the flag also lets a pass that is still running restart the timer in its
        /// finally block.
        /// </summary>
        public void StartTimer() { _isStoppedExternally = false; _synchronizationTimer.Start(); }
        /// <summary>
        /// The flag is set first, so a pass that is waiting on a request will not restart the timer
        /// when it ends.
        /// </summary>
        public void StopTimer() { _isStoppedExternally = true; _synchronizationTimer.Stop(); }

        /// <summary>
        /// This is async void because it is an event handler, so the catch below is the only thing
        /// that keeps exceptions from escaping onto the thread pool.
        /// </summary>
        private async void OnTimerElapsed(object state, EventArgs e)
        {
            try
            {
                // Stopped first so a slow request cannot let the next Elapsed fire into a running
                // pass; finally restarts it on every exit path, including the early returns,
                // unless StopTimer was called meanwhile.
                _synchronizationTimer.Stop();
                var isBackendAvailable = await _restService.IsBackendApiAvailable();
                if (_loginManager.IsBackendAvailable != isBackendAvailable)
                {
                    _loginManager.IsBackendAvailable = isBackendAvailable;
                }

                // This reads the value just written, so nothing else runs while the backend is
                // down.
                if (!_loginManager.IsBackendAvailable)
                {
                    MagicLogger.Instance.LogInfo("AutomaticKeepSyncWorkaround - Backend not available", nameof(OnTimerElapsed)).SafeFireAndForget();
                    return;
                }

                // Login is retried only when the token is invalid, the user counts as logged in on
                // the app and a stored user exists. A login error ends the pass before any sync.
                if (!_loginManager.IsTokenValid
                    && _loginManager.IsUserLoggedInOnApp
                    && _loginManager.LogedInUser != null)
                {
                    MagicLogger.Instance.LogInfo("AutomaticKeepSyncWorkaround - Try to log in", nameof(OnTimerElapsed)).SafeFireAndForget();
                    var logonResultMessage = await _restService.LoginAsync(_loginManager.LogedInUser);
                    if (logonResultMessage.IsError)
                    {
                        MagicLogger.Instance.LogInfo("AutomaticKeepSyncWorkaround - log in error " + logonResultMessage.Message, nameof(OnTimerElapsed)).SafeFireAndForget();
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(App.UserMail))
                {
                    // The pull asks for done notes whenever the shell is not showing active notes.
                    var showDoneNotes = !AppShellViewModel.ShowActiveNotes;
                    // Without note ids, this pass syncs nothing, not even the upload.
                    if (AppShellViewModel.DeliveryNoteIds != null)
                    {
                        MagicLogger.Instance.LogInfo("AutomaticKeepSyncWorkaround - Check if data needs to be updated", nameof(OnTimerElapsed)).SafeFireAndForget();
                        if (!string.IsNullOrEmpty(_loginManager.TenantClaim))
                        {
                            // Transport orders are fetched only when a tenant claim is present.
                            // The continuation hands the result to TransportOrderManager.
                            await _contentManager.CheckForTransportOrdersAsync(App.UserMail, _loginManager.TenantClaim).ContinueWith(
                                x =>
                                {
                                    TransportOrderManager.Instance.SetTransportOrderModel(x.Result);
                                });
                        }
                        // Pushing first means the pull that follows sees a backend that already
                        // holds this device's changes.
                        await _contentManager.SynchronizeDataToBackendAsync();
                        // Only DoneAndDataChanged is logged; every other result is passed over
                        // silently.
                        if (await _contentManager.SynchronizeDataFromBackendAsync(AppShellViewModel.DeliveryNoteIds, showDoneNotes, App.UserMail) == Enums.SynchronizationResult.DoneAndDataChanged)
                        {
                            MagicLogger.Instance.LogInfo("AutomaticKeepSyncWorkaround - Needs to synchronize", nameof(OnTimerElapsed)).SafeFireAndForget();
                        };
                    }
                }
 
            }
            catch (Exception exception)
            {
                 // A failure in any step ends the pass with a warning, and finally still restarts
                 // the timer.
                 exception.LogWarn(nameof(OnTimerElapsed));
            }
            finally
            {
                if (!_isStoppedExternally)
                {
                    _synchronizationTimer.Start();
                }
            }
        }
    }
}

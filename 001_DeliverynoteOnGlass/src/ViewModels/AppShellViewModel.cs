/*
 * Backs the main shell screen with two lists of delivery notes, active and done, kept in step with
 * the local database and synchronized with the backend, plus a count of transport orders. Database
 * loads run on construction and on every ContentManager DataChanged event, and merge the fresh
 * rows into a copy of the visible list before swapping that copy in and raising PropertyChanged.
 * Backend syncs run on background tasks, each list guarded by its own busy flag, and an
 * active-notes sync always chains a done-notes sync. The first active load after construction
 * calls TryToLoginAfterStart, which logs in if needed and then starts the active sync. The
 * selected tab decides which list's ids are published through the static ShowActiveNotes and
 * DeliveryNoteIds.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views;
using Polly;
using System;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.ViewModels
{
    public class AppShellViewModel : BaseViewModel
    {
        private readonly ILoginManager _loginManager;
        private readonly AutomaticKeepSyncWorkaround _keepSyncWorkaround;
        private readonly IRestService _restService;


        /// <summary>
        /// Static, so it holds whatever the last call to ActualizeDataForActiveTab on any instance
        /// wrote; true means the active tab is shown.
        /// </summary>
        public static bool ShowActiveNotes { get; set; }

        /// <summary>
        /// Raised by SetMaxNumberOfDeliveryNotesLimit whenever ActiveDeliveryNotes exists, whether
        /// or not the count changed.
        /// </summary>
        public event EventHandler NumberOfActiveNotesChanged;

        /// <summary>
        /// Static id list of the notes on the shown tab. For the active tab it is built from every
        /// active database note, including self-collector notes that the merge hides from
        /// ActiveDeliveryNotes.
        /// </summary>
        public static SmallNoteDto[] DeliveryNoteIds { get; set; }

        /// <summary>
        /// Replaced wholesale by InitActiveDeliveryNotes and on language change. The property
        /// raises no change itself, so each replacement is followed by an explicit
        /// OnPropertyChanged.
        /// </summary>
        public SortableObservableCollection<LocalNote> ActiveDeliveryNotes { get; set; }

        public SortableObservableCollection<LocalNote> InActiveDeliveryNotes { get; set; }

        /// <summary>
        /// Null-safe, so it is false both when no orders were set and when the set list is empty.
        /// </summary>
        public bool HaveOrders => TransportOrders?.Count > 0;

        private int _orderQuantity;
        public int OrderQuantity
        {
            get => _orderQuantity;
            set
            {
                _orderQuantity = value;
                OnPropertyChanged(nameof(OrderQuantity));
            }
        }

        private ObservableCollection<TransportOrderModel> _transportOrders;
        public ObservableCollection<TransportOrderModel> TransportOrders
        {
            get => _transportOrders;
            set
            {
                _transportOrders = value;
                // The quantity is the number of merged order slots from GetTransportOrderCount,
                // not the raw list length. The setter reads the new list at once, so it needs a
                // non-null value.
                OrderQuantity = GetTransportOrderCount(_transportOrders.ToList());
                OnPropertyChanged(nameof(HaveOrders));
                OnPropertyChanged(nameof(OrderQuantity));
                OnPropertyChanged(nameof(TransportOrders));
            }
        }


        private bool _isActiveLoading;
        public bool IsActiveLoading
        {
            get => _isActiveLoading;
            set => SetProperty(ref _isActiveLoading, value);
        }

        private bool _isInActiveLoading;
        public bool IsInActiveLoading
        {
            get => _isInActiveLoading;
            set => SetProperty(ref _isInActiveLoading, value);
        }

        private int _selectedTabIndex;
        /// <summary>
        /// Tab index used by the data logic. It starts at 1, the active tab, and
        /// UpdateDateFromOutside can change it without touching the bound SelectedTabIndex.
        /// </summary>
        private int _currentSelectedTabIndex;
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                // The working index is set before the refresh below so that
                // ActualizeDataForActiveTab already sees the new tab.
                _currentSelectedTabIndex = value;
                SetProperty(ref _selectedTabIndex, value);
                ActualizeDataForActiveTab();
            }
        }

        private string _recipientLocalization;
        public string RecipientLocalization
        {
            get => _recipientLocalization;
            set => SetProperty(ref _recipientLocalization, value);
        }

        private string _driverLocalization;
        public string DriverLocalization
        {
            get => _driverLocalization;
            set => SetProperty(ref _driverLocalization, value);
        }


        private string _factoryLocalization;
        public string FactoryLocalization
        {
            get => _factoryLocalization;
            set => SetProperty(ref _factoryLocalization, value);
        }

        private string _signaturesLocalization;
        public string SignaturesLocalization
        {
            get => _signaturesLocalization;
            set => SetProperty(ref _signaturesLocalization, value);
        }

        private string _headerLocalization;
        public string HeaderLocalization
        {
            get => _headerLocalization;
            set => SetProperty(ref _headerLocalization, value);
        }

        private string _doneDeliveryNoteLocalization;
        public string DoneDeliveryNoteLocalization
        {
            get => _doneDeliveryNoteLocalization;
            set => SetProperty(ref _doneDeliveryNoteLocalization, value);
        }

        private string _deliveryNoteLocalization;
        public string DeliveryNoteLocalization
        {
            get => _deliveryNoteLocalization;
            set => SetProperty(ref _deliveryNoteLocalization, value);
        }

        public MultiLineDescription CurrentMaxDescriptionLinesToShow { get; set; }

        public bool MaxDescriptionLinesReached { get; set; }

        public MaxNumberOfDeliveryNotesBehavior CurrentMaxNumberOfDeliveryNotesBehavior { get; set; }

        public bool MaxNumberOfDeliveryNotesReached { get; set; }

        public CollectiveSignatureBehaviorSelfCollector CollectiveSignatureSelfCollector { get; set; }

        private string _warningLocalization;
        public string WarningLocalization
        {
            get => _warningLocalization;
            set => SetProperty(ref _warningLocalization, value);
        }

        /// <summary>
        /// Busy flags that stop a second backend sync for the same list from starting while one is
        /// running; each is cleared in the finally block of its sync task.
        /// </summary>
        private bool _IsSynchronizationForActiveNotesActive;
        private bool _IsSynchronizationForInActiveNotesActive;
        /// <summary>
        /// Small-note form of every active note from the last database load, before the
        /// self-collector merge. It stays null until the first active load finishes.
        /// </summary>
        private SmallNoteDto[] _allActiveDeliveryNotesAsSmallNotes;

        public AppShellViewModel(IConnectionManager connectionManager, ILocalizationManager localizationManager,
            ILoginManager loginManager, AutomaticKeepSyncWorkaround keepSyncWorkaround, IRestService restService,
            AvailabilityHelper availabilityHelper, List<RawBehaviorDto> rawBehaviors) : base(connectionManager,
            localizationManager)
        {
            _loginManager = loginManager;
            _keepSyncWorkaround = keepSyncWorkaround;
            _restService = restService;
            // Index 1 selects the active tab, so the first refreshes publish active note ids.
            _currentSelectedTabIndex = 1;
            ShowActiveNotes = true;
            ActiveDeliveryNotes = new SortableObservableCollection<LocalNote>();
            InActiveDeliveryNotes = new SortableObservableCollection<LocalNote>();
            UpdateLocalizedTexts();
            // The constructor subscribes to these singleton events and never unsubscribes.
            ContentManager.Instance.DataChanged += OnDataChanged;
            ContentManager.Instance.PdfChanged += OnPdfChanged;
            ContentManager.Instance.AttachmentChanged += OnAttachmentChanged;
            TransportOrderManager.Instance.TransportOrdersChanged += OnTransportOrderChanged;
            // Initial collective-signature settings come from the raw behaviors passed in.
            // InitActiveDeliveryNotes replaces them with the settings of the first active database
            // note once one exists.
            this.CollectiveSignatureSelfCollector = rawBehaviors.GetBehaviorByType<CollectiveSignatureBehaviorSelfCollector>();
            // Passing true makes the active load call TryToLoginAfterStart when it completes, so
            // login and the first backend sync wait for the local notes. The done-notes load does
            // nothing different with the flag.
            this.InitActiveDeliveryNotes(firstInitialization: true);
            this.InitInActiveDeliveryNotes(firstInitialization: true);
            App.LocalizationManager.LanguageChanged += (s, e) =>
            {
                UpdateLocalizedTexts();
                // New collection instances built from the same notes, together with the
                // notifications below, make bound views rebuild their items with the new language.
                ActiveDeliveryNotes = new SortableObservableCollection<LocalNote>(ActiveDeliveryNotes.ToList());
                InActiveDeliveryNotes = new SortableObservableCollection<LocalNote>(InActiveDeliveryNotes.ToList());
                OnPropertyChanged(nameof(ActiveDeliveryNotes));
                OnPropertyChanged(nameof(InActiveDeliveryNotes));
            };
        }


        private void OnTransportOrderChanged(object sender, bool haveValues)
        {
            // Rebuilds the list from the manager's current orders. Going through the
            // TransportOrders setter also recomputes OrderQuantity and HaveOrders.
            TransportOrders = new SortableObservableCollection<TransportOrderModel>(
                TransportOrderManager.Instance.ActualTransportOrders);
        }

        private void TryToLoginAfterStart()
        {
            // When the token is not valid, a login is started, and the active sync runs in a
            // continuation, which runs whether the login succeeded or not.
            if (!_loginManager.IsTokenValid)
            {

                _restService.LoginAsync(_loginManager.LogedInUser, _loginManager.IsLastLoginScanned, false).ContinueWith(x =>
                {
                    this.GetDataFromBackendForActiveNotes(calledAfterLogin: true);
                });
                return;
            }

            // A valid token without a user email only shows an alert on the main thread, and no
            // sync is started.
            if (_loginManager.IsTokenValid && string.IsNullOrEmpty(_loginManager.LogedInUser.Email))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    FireDisplayAlert(new DisplayAlertEventArgs(AppResources.MainPage,
                        AppResources.Loginemailorpasswordnotvalid, "Ok"));
                });
                return;
            }

            // Passing calledAfterLogin true makes the sync chain also fetch surcharges and
            // activities.
            this.GetDataFromBackendForActiveNotes(calledAfterLogin: true);
        }

        private async void OnPdfChanged(object sender, int e)
        {
            // Only notes in the active list get their PDF refreshed, and ids that are not shown
            // are ignored.
            var entry = ActiveDeliveryNotes.FirstOrDefault(x => x.Id == e);
            if (entry == null)
                return;
            var pdf = await ContentManager.Instance.GetFileFromRepository(e);
            entry.Pdf = pdf;
        }

        private async void OnAttachmentChanged(object sender, int e)
        {
            // Marks whether the note has stored attachments. Init*DeliveryNotes calls this for
            // every listed note after each reload.
            var firstEntry = ActiveDeliveryNotes.FirstOrDefault(x => x.Id == e);
            if (firstEntry == null)
                return;

            var attachments =
                await ContentManager.Instance.GetAllLocalNoteAttachmentsForNoteWithIdFromDatabaseAsync(e);
            firstEntry.HavePictures = attachments.Any();
        }

        private void UpdateLocalizedTexts()
        {
            HeaderLocalization = Resources["SkipTransports"];
            SignaturesLocalization = Resources["Signatures"];
            FactoryLocalization = Resources["Factory"];
            DriverLocalization = Resources["Driver"];
            RecipientLocalization = Resources["Recipient"];
            DoneDeliveryNoteLocalization = Resources["DeliverynoteMarkedasDone"];
            DeliveryNoteLocalization = Resources["Active"];
            // The warning text embeds a translated format string, so it is rebuilt here whenever
            // the language changes.
            SetMaxNumberOfDeliveryNotesLimit();
        }

        /// <summary>
        /// Refreshes transport orders when a user email is known, then syncs the list for the given
        /// tab. A value of 0 or less means the done-notes tab and anything else means the active
        /// tab.
        /// </summary>
        public void UpdateDateFromOutside(int selectedTab)
        {
            if (!string.IsNullOrEmpty(App.UserMail))
            {
                ContentManager.Instance.CheckForTransportOrdersAsync(App.UserMail, _loginManager.TenantClaim).ContinueWith(x =>
                {
                    // x.Result is read inside the continuation after the order check has finished,
                    // then handed to the manager, which raises TransportOrdersChanged.
                    TransportOrderManager.Instance.SetTransportOrderModel(x.Result);
                });
            }

            _currentSelectedTabIndex = selectedTab;
            if (_currentSelectedTabIndex <= 0)
            {
                // The Get* calls return as soon as their background task is queued, so on iOS the
                // loading flag is on only while that call runs. On other platforms the task sets
                // and clears the flag itself.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    IsInActiveLoading = true;
                GetDataFromBackendForInActiveNotes();
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    IsInActiveLoading = false;
            }
            else
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    IsActiveLoading = true;
                GetDataFromBackendForActiveNotes(calledAfterLogin: false);
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    IsActiveLoading = false;
            }
        }

        private void OnDataChanged(object sender, WorkType workType)
        {
            // Both lists reload from the database on any data change, whatever the work type.
            InitInActiveDeliveryNotes();
            InitActiveDeliveryNotes();
        }

        private void ActualizeDataForActiveTab()
        {
            // Tab 0 or less shows done notes: their visible ids are published and ShowActiveNotes
            // becomes false.
            if (_currentSelectedTabIndex <= 0)
            {
                ShowActiveNotes = false;
                DeliveryNoteIds = InActiveDeliveryNotes.ToSmallNotes();
                return;
            }

            ShowActiveNotes = true;
            // For the active tab the full, unmerged database list is preferred. Before the first
            // active load it falls back to the visible notes.
            DeliveryNoteIds = this._allActiveDeliveryNotesAsSmallNotes ?? ActiveDeliveryNotes.ToSmallNotes();
        }

        private void GetSurchargesFromBackend()
        {
            // The catch covers exceptions thrown while the synchronize call starts on the thread
            // pool.
            Task.Run(() =>
            {
                try
                {
                    ContentManager.Instance.SynchronizeSurchargesFromBackend().SafeFireAndForget();
                }
                catch (Exception exception)
                {
                    exception.LogError(nameof(GetSurchargesFromBackend));
                }
            });
        }

        private void GetActivitiesFromBackend()
        {
            Task.Run(() =>
            {
                try
                {
                    ContentManager.Instance.SynchronizeActivitiesFromBackend().SafeFireAndForget();
                }
                catch (Exception exception)
                {
                    exception.LogError(nameof(GetActivitiesFromBackend));
                }
            });
        }

        private void GetCommentsFromBackend()
        {
            Task.Run(() =>
            {
                try
                {
                    ContentManager.Instance.SynchronizeCommentsFromBackendAsync().SafeFireAndForget();
                }
                catch (Exception exception)
                {
                    exception.LogError(nameof(GetCommentsFromBackend));
                }
            });
        }

        private void GetDataFromBackendForActiveNotes(bool calledAfterLogin)
        {
            // A second call while a sync for active notes is running returns at once without
            // queuing anything.
            if (_IsSynchronizationForActiveNotesActive)
                return;

            _IsSynchronizationForActiveNotesActive = true;

            MagicLogger.Instance.LogInfo("Load active notes", nameof(GetDataFromBackendForActiveNotes)).SafeFireAndForget();
            Task.Run(async () =>
            {
                try
                {


                    // Checked inside the task, so a null list still ends in the finally block,
                    // which clears the busy flag.
                    if (ActiveDeliveryNotes == null)
                        return;

                    if (DeviceInfo.Platform != DevicePlatform.iOS)
                        Device.BeginInvokeOnMainThread(() => { IsActiveLoading = true; });
                    GetCommentsFromBackend();

                    // Sends the ids of every active database note, or an empty array before the
                    // first load; false selects active notes. Only an ExceptionAppeared result is
                    // shown to the user, as a manual-refresh hint on the main thread.
                    var syncResult = await ContentManager.Instance.SynchronizeDataFromBackendAsync(this._allActiveDeliveryNotesAsSmallNotes ?? Array.Empty<SmallNoteDto>(), false, App.UserMail);
                        if (syncResult == SynchronizationResult.ExceptionAppeared)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.MainPage,
                                    AppResources.ManualActualizeMessage, "Ok", false));
                            });
                        }
                        // Blocks the pool thread for one second before the finally block runs, so
                        // the loading indicator and the busy flag stay on for at least that long
                        // after the sync returns.
                        Thread.Sleep(1000);


                }
                catch (Exception e)
                {
                    e.LogError(nameof(GetDataFromBackendForActiveNotes));
                }
                finally
                {
                    if (DeviceInfo.Platform != DevicePlatform.iOS)
                        Device.BeginInvokeOnMainThread(() => { IsActiveLoading = false; });
                    _IsSynchronizationForActiveNotesActive = false;
                }
            }).ContinueWith(x =>
            {
                // The continuation runs after the task ends, whether it synced, returned early or
                // caught an error. The done-notes sync runs without showing its loading indicator.
                this.GetDataFromBackendForInActiveNotes(informUser: false);

                //Don´t call this the first time after login, otherwise we get the tenant surcharge nearly two times
                //After the login we do a sync with the backend, this is if the user comes back to the app
                if (calledAfterLogin)
                {
                    // Only runs when calledAfterLogin is true, which TryToLoginAfterStart passes;
                    // UpdateDateFromOutside passes false.
                    this.GetSurchargesFromBackend();
                    this.GetActivitiesFromBackend();
                }

            }).SafeFireAndForget();
        }

        private void GetDataFromBackendForInActiveNotes(bool informUser = true)
        {
            if (this._IsSynchronizationForInActiveNotesActive)
                return;

            this._IsSynchronizationForInActiveNotesActive = true;
            MagicLogger.Instance.LogInfo("Load done notes", nameof(GetDataFromBackendForInActiveNotes)).SafeFireAndForget();
            Task.Run(async () =>
            {
                try
                {
                    if (InActiveDeliveryNotes == null)
                        return;

                    // When informUser is false, as in the call chained from the active sync, the
                    // loading indicator is neither set nor cleared.
                    if (informUser && DeviceInfo.Platform != DevicePlatform.iOS)
                        Device.BeginInvokeOnMainThread(() => { IsInActiveLoading = true; });
                    GetCommentsFromBackend();
                    var syncResult =
                        await ContentManager.Instance.SynchronizeDataFromBackendAsync(InActiveDeliveryNotes.ToSmallNotes(), true, App.UserMail);
                    if (syncResult == SynchronizationResult.ExceptionAppeared)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            FireDisplayAlert(new DisplayAlertEventArgs(AppResources.MainPage,
                                AppResources.ManualActualizeMessage, "Ok", false));
                        });
                    }

                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    e.LogError(nameof(GetDataFromBackendForInActiveNotes));
                }
                finally
                {
                    this._IsSynchronizationForInActiveNotesActive = false;
                    if (informUser && DeviceInfo.Platform != DevicePlatform.iOS)
                        Device.BeginInvokeOnMainThread(() => { IsInActiveLoading = false; });
                }
            }).SafeFireAndForget();
        }

        public void InitInActiveDeliveryNotes(bool firstInitialization = false)
        {
            try
            {
                // Loads the logged-in user's done notes (true) from the database. The merge below
                // runs in a continuation that nothing awaits, so this method returns before the
                // list changes.
                ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(_loginManager.LogedInUser.Email, true)
                    .ContinueWith(async task =>
                    {
                        if (!task.IsCompleted)
                            return;

                        // Works on a copy so the bound collection is not mutated item by item. The
                        // copy is swapped in at the end.
                        var manipulatedList = new SortableObservableCollection<LocalNote>(InActiveDeliveryNotes);
                        var notesFromDatabase = task.Result.ToList().Distinct();
                        var needToNotifyPropertyChanged = notesFromDatabase.Any() && manipulatedList.Count <= 0;
                        var visibleNoteIds = manipulatedList.Select(x => x.Id).ToList();
                        var databaseNoteIds = notesFromDatabase.Select(x => x.Id).ToList();
                        // Diff by id. For example, visible ids 1,2,3 and database ids 2,3,4 give 1
                        // to remove and 4 to add, and 2 and 3 are checked in place.
                        var noteIdsToRemove = visibleNoteIds.Where(x => !databaseNoteIds.Contains(x)).ToList();
                        var noteIdsToAdd = databaseNoteIds.Where(x => !visibleNoteIds.Contains(x)).ToList();
                        foreach (var noteId in noteIdsToRemove.ToList())
                        {
                            var visibleNote = manipulatedList.ToList().FirstOrDefault(x => x.Id == noteId);
                            if (visibleNote == null)
                                continue;

                            await Device.InvokeOnMainThreadAsync(() => manipulatedList.Remove(visibleNote));
                        }

                        var counter = 0;
                        // Iterates a snapshot while counter tracks the matching index in
                        // manipulatedList. Every branch increments counter, so index and item stay
                        // aligned.
                        foreach (var note in manipulatedList.ToList())
                        {
                            var newNote = notesFromDatabase.FirstOrDefault(x => x.Id == note.Id);
                            if (newNote == null)
                            {
                                counter++;
                                continue;
                            }

                            // When EqualsInternally says the contents match, the visible instance
                            // is kept and only a newer ModifiedDate is copied onto it. Otherwise
                            // the database instance replaces it at the same index.
                            if (note.EqualsInternally(newNote))
                            {
                                //Update ModifiedDate to force the refresh of Picture
                                if (newNote.ModifiedDate > manipulatedList[counter].ModifiedDate)
                                    manipulatedList[counter].ModifiedDate = newNote.ModifiedDate;
                                counter++;
                                continue;
                            }

                            await Device.InvokeOnMainThreadAsync(() => manipulatedList[counter] = newNote);
                            counter++;
                        }

                        foreach (var noteId in noteIdsToAdd.ToList())
                        {
                            var databaseNote = notesFromDatabase.FirstOrDefault(x => x.Id == noteId);
                            if (databaseNote == null)
                                continue;

                            await Device.InvokeOnMainThreadAsync(() => manipulatedList.Add(databaseNote));
                        }

                        // Done notes are shown newest production time first, and notes without
                        // detail sort by a null key.
                        await Device.InvokeOnMainThreadAsync(() => manipulatedList.Sort(x => x.DeliveryNoteDetail?.ProductionDateTime, ListSortDirection.Descending));

                        if (needToNotifyPropertyChanged)
                            OnPropertyChanged(nameof(manipulatedList));
                        ActualizeDataForActiveTab();

                        // The published collection is a new instance built from the merged copy,
                        // and its change is announced explicitly below.
                        InActiveDeliveryNotes = new SortableObservableCollection<LocalNote>(manipulatedList);

                        foreach (var localNote in InActiveDeliveryNotes)
                        {
                            OnAttachmentChanged(this, localNote.Id);
                        }

                        OnPropertyChanged(nameof(InActiveDeliveryNotes));
                    });
            }
            catch (Exception e)
            {
                e.LogError(nameof(InitInActiveDeliveryNotes));
            }
        }

        public void InitActiveDeliveryNotes(bool firstInitialization = false)
        {
            try
            {
                // Same database-to-list merge as InitInActiveDeliveryNotes, for active notes
                // (false), with a self-collector merge step before the diff.
                ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(_loginManager.LogedInUser.Email, false)
                    .ContinueWith(async task =>
                    {
                        if (!task.IsCompleted)
                            return;
                        var manipulatedList = new SortableObservableCollection<LocalNote>(ActiveDeliveryNotes);
                        var notesFromDatabase = task.Result.ToList().Distinct();
                        var needToNotifyPropertyChanged = notesFromDatabase.Any() && manipulatedList.Count <= 0;

                        var visibleNoteIds = manipulatedList.Select(x => x.Id).ToList();
                        var databaseNoteIds = notesFromDatabase.Select(x => x.Id).ToList();

                        var firstNote = notesFromDatabase.FirstOrDefault();

                        // Settings from the first database note replace the current ones. With no
                        // notes, the previous settings stay.
                        if (firstNote != null)
                            this.CollectiveSignatureSelfCollector = firstNote.DeliveryNote.Behaviors.GetBehaviorByType<CollectiveSignatureBehaviorSelfCollector>();

                        //Return self collector merging from backend
                        if (this.CollectiveSignatureSelfCollector.AllowCollectiveSignaturesSelfCollector)
                        {
                            // Active-type self-collector notes are grouped by delivery day,
                            // vehicle plate, customer, construction site and concrete
                            // specification, and only the latest produced note of each group is
                            // kept. For example, three notes with one day, plate, customer, site
                            // and specification, produced at 8:00, 9:00 and 10:00, leave only the
                            // 10:00 note.
                            var toAdd = notesFromDatabase.Where(x => x.IsSelfCollectorNote && this.CollectiveSignatureSelfCollector.TypeIsActive(x.NoteType))
                                .GroupBy(x => new { deliverydate = x.DeliveryNoteDetail.DeliveryDate.Date, vehiclelicencenumber = x.DeliveryNoteDetail.VehicleLicenseNumber,
                                    customerno = x.DeliveryNoteDetail.CustomerNo, constructionsitenno = x.DeliveryNoteDetail.ConstructionSiteNo, concretespecificationno = x.DeliveryNoteDetail.ConcreteSpecificationNo })
                                .Select(x => x.OrderByDescending(a => a.ProductionDateTime).First()).ToList();

                            if (toAdd.Count() > 0)
                            {
                                // Despite its name, toRemove collects the ids that stay: every
                                // note outside the merge plus one kept note per group.
                                var toRemove = notesFromDatabase.Where(x => !x.IsSelfCollectorNote || (x.IsSelfCollectorNote && !this.CollectiveSignatureSelfCollector.TypeIsActive(x.NoteType)))
                                    .Select(x => new { x.Id, x.ProductionDateTime }).ToList();
                                toRemove.AddRange(toAdd.Select(x => new { x.Id, x.ProductionDateTime }));

                                databaseNoteIds.Clear();
                                // databaseNoteIds is rebuilt from that set, newest first, so the
                                // diff below removes hidden group members from the view and never
                                // adds them.
                                databaseNoteIds.AddRange(toRemove.OrderByDescending(x => x.ProductionDateTime).Select(x => x.Id).ToList());
                            }
                        }

                        var noteIdsToRemove = visibleNoteIds.Where(x => !databaseNoteIds.Contains(x)).ToList();
                        var noteIdsToAdd = databaseNoteIds.Where(x => !visibleNoteIds.Contains(x)).ToList();
                        foreach (var noteId in noteIdsToRemove.ToList())
                        {
                            var visibleNote = manipulatedList.ToList().FirstOrDefault(x => x.Id == noteId);
                            if (visibleNote == null)
                                continue;

                            await Device.InvokeOnMainThreadAsync(() => manipulatedList.Remove(visibleNote));
                        }

                        var counter = 0;
                        foreach (var note in manipulatedList.ToList())
                        {
                            var newNote = notesFromDatabase.FirstOrDefault(x => x.Id == note.Id);
                            if (newNote == null)
                            {
                                counter++;
                                continue;
                            }

                            if (note.EqualsInternally(newNote))
                            {
                                //Update ModifiedDate to force the refresh of Picture
                                if (newNote.ModifiedDate > manipulatedList[counter].ModifiedDate)
                                    manipulatedList[counter].ModifiedDate = newNote.ModifiedDate;
                                counter++;
                                continue;
                            }

                            await Device.InvokeOnMainThreadAsync(() => manipulatedList[counter] = newNote);
                            counter++;
                        }

                        foreach (var noteId in noteIdsToAdd.ToList())
                        {
                            var databaseNote = notesFromDatabase.FirstOrDefault(x => x.Id == noteId);
                            if (databaseNote == null)
                                continue;

                            await Device.InvokeOnMainThreadAsync(() => manipulatedList.Add(databaseNote));
                        }

                        // Active notes are shown oldest production time first, the reverse of the
                        // done list.
                        await Device.InvokeOnMainThreadAsync(() =>
                            manipulatedList.Sort(
                                x => x.DeliveryNoteDetail?.ProductionDateTime, ListSortDirection.Ascending));

                        if (firstInitialization)
                        {
                            // Runs only after the first load from the constructor, so login and
                            // the first backend sync follow the local data.
                            TryToLoginAfterStart();
                        }

                        if (needToNotifyPropertyChanged)
                            OnPropertyChanged(nameof(manipulatedList));

                        // Built from all database notes, before the self-collector merge, so the
                        // ids sent to the backend and published for the tab include hidden group
                        // members.
                        this._allActiveDeliveryNotesAsSmallNotes = new SortableObservableCollection<LocalNote>(notesFromDatabase).ToSmallNotes();
                        ActualizeDataForActiveTab();
                        ActiveDeliveryNotes = new SortableObservableCollection<LocalNote>(manipulatedList);
                        // Runs after the swap so the limit check counts the notes now shown.
                        SetMaxNumberOfDeliveryNotesLimit();
                        foreach (var localNote in ActiveDeliveryNotes)
                        {
                            OnAttachmentChanged(this, localNote.Id);
                        }

                        OnPropertyChanged(nameof(ActiveDeliveryNotes));
                    });
            }
            catch (Exception e)
            {
                e.LogError(nameof(InitActiveDeliveryNotes));
            }
        }

        /// <summary>
        /// Orders for the same construction site and vehicle whose time ranges overlap count as
        /// one. A copy of the kept order's range is widened to cover them all. For example, 8–10 and
        /// 9–12 for one site and plate count as 1, and the copy becomes 8–12.
        /// </summary>
        private int GetTransportOrderCount(List<TransportOrderModel> orders)
        {
            var singles = new List<TransportOrderModel>();
            // Sorting by start, then end, means each order is compared with the slots built from
            // the orders before it.
            foreach (var order in orders.OrderBy(x => x.OrderFrom).ThenBy(x => x.OrderTil))
            {
                var added = singles.FirstOrDefault(x =>
                {
                    // Only orders with the same construction site and plate can share a slot.
                    if (x.ConstructionSiteNo == order.ConstructionSiteNo &&
                        x.VehicleSignPlate == order.VehicleSignPlate)
                    {
                        // Overlap holds when the order covers the slot's start, covers its end, or
                        // lies inside it. Ends that touch count: 8–10 then 10–11 gives 10 <= 10
                        // and 11 >= 10, so they merge.
                        if ((order.OrderFrom <= x.OrderFrom && order.OrderTil >= x.OrderFrom) ||
                            (order.OrderFrom <= x.OrderTil && order.OrderTil >= x.OrderTil) ||
                            (order.OrderFrom >= x.OrderFrom && order.OrderTil <= x.OrderTil))
                            return true;
                    }

                    return false;
                });
                if (added == null)
                {
                    // A fresh model is stored so that widening the slot later leaves the caller's
                    // order untouched.
                    singles.Add(new TransportOrderModel { ConstructionSiteNo = order.ConstructionSiteNo, VehicleSignPlate = order.VehicleSignPlate, OrderFrom = order.OrderFrom, OrderTil = order.OrderTil });
                }
                else
                {
                    // This widens the copy kept in singles, so the caller's TransportOrderModel
                    // instances keep their own times.
                    if (added.OrderFrom > order.OrderFrom)
                        added.OrderFrom = order.OrderFrom;
                    if (added.OrderTil < order.OrderTil)
                        added.OrderTil = order.OrderTil;
                }
            }

            // One per merged slot. For example, 8–10, 9–12 and 14–15 for one site and plate give
            // 2.
            return singles.Count();
        }

        private void SetMaxNumberOfDeliveryNotesLimit()
        {
            // Limits come from the behaviors of the first active note, so all active notes are
            // checked against that note's maximum.
            if (ActiveDeliveryNotes != null && ActiveDeliveryNotes.Any())
            {
                var firstNote = ActiveDeliveryNotes.FirstOrDefault();
                this.CurrentMaxNumberOfDeliveryNotesBehavior = firstNote == null ? new MaxNumberOfDeliveryNotesBehavior().CreateDefaultBehavior() :
                    firstNote.DeliveryNote.Behaviors.GetBehaviorByType<MaxNumberOfDeliveryNotesBehavior>();
                OnPropertyChanged(nameof(CurrentMaxNumberOfDeliveryNotesBehavior));

                // Reached when the count equals or exceeds the maximum: with a maximum of 5, five
                // active notes already set it.
                this.MaxNumberOfDeliveryNotesReached = this.ActiveDeliveryNotes.Count >=
                                                       this.CurrentMaxNumberOfDeliveryNotesBehavior
                                                           .MaxNumberOfDeliveryNotes;
                // The translated warning is a format string that gets the maximum as its first
                // argument.
                this.WarningLocalization = string.Format(
                    LocalizationManager.GetTranslation("Warning_MaxNumberOfActiveDeliveryNotes"),
                    this.CurrentMaxNumberOfDeliveryNotesBehavior.MaxNumberOfDeliveryNotes);
                OnPropertyChanged(nameof(MaxNumberOfDeliveryNotesReached));
                NumberOfActiveNotesChanged?.Invoke(this, EventArgs.Empty);
            }
            else if (ActiveDeliveryNotes != null && !ActiveDeliveryNotes.Any())
            {
                // An empty list clears the flag and still raises NumberOfActiveNotesChanged, and a
                // null list leaves both unchanged.
                this.MaxNumberOfDeliveryNotesReached = false;
                OnPropertyChanged(nameof(MaxNumberOfDeliveryNotesReached));
                NumberOfActiveNotesChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

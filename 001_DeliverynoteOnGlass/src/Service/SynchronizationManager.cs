using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.Serializers;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Repository;
using DeliverynoteOnGlass.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ActionType = DeliveryNoteWebService.Common.Enums.ActionType;

namespace DeliverynoteOnGlass.Service
{
    public class SynchronizationManager
    {
        #region Member

        /// <summary>
        /// Holds the per-note activities; the upload reads them by DeliveryNoteId and sends them as
        /// one array per note.
        /// </summary>
        private readonly DeliveryNoteActivityRepository _deliveryNoteActivityRepository;
        /// <summary>
        /// Holds the activity templates that SynchronizeActivitiesFromBackendAsync inserts, updates
        /// or deletes from the backend's action list.
        /// </summary>
        private readonly ActivityTemplateRepository _activityTemplateRepository;

        /// <inheritdoc cref="EventHandler"/>
        public EventHandler ActivitiesChanged;

        /// <summary>
        /// Holds the comment templates, matched to backend entries by OriginalId and NoteType.
        /// </summary>
        private readonly CommentRepository _commentRepository;
        /// <summary>
        /// Checked at the start of most public backend methods, and its OnInternetConnectionChanged
        /// event starts the automatic upload.
        /// </summary>
        private readonly IConnectionManager _connectionManager;
        /// <summary>
        /// Makes the backend requests in this class, apart from the PDF loading through
        /// ContentManager; the methods here decide what to send and how to store the answers.
        /// </summary>
        private readonly Manager _manager;
        private readonly NoteRepository _noteRepository;
        private readonly NoteFileRepository _fileRepository;
        private readonly LocalNoteAttachmentRepository _attachmentRepository;
        /// <summary>
        /// Supplies the user email that scopes note queries and uploads, the token state checked
        /// before a re-login, and the backend availability flag.
        /// </summary>
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Re-entry guard for the active-note full pass. It is set for the whole pass and cleared
        /// in its finally block, so a second call meanwhile returns CancelAsItsAlreadyActive at
        /// once.
        /// </summary>
        private bool _IsSynchronizationForActiveNotesActive;
        /// <summary>
        /// Re-entry guard for the finished-note full pass. It is independent of the active-note
        /// flag, so both full passes can run at the same time.
        /// </summary>
        private bool _IsSynchronizationForInActiveNotesActive;
        /// <summary>
        /// Re-entry guard for the differential SynchronizationDataAsync. It does not block the full
        /// passes, and they do not block it.
        /// </summary>
        private bool _IsSynchronizationActive;
        /// <summary>
        /// Used only to parse the PDF JSON in SynchronizePdfFromBackendAsync(int, int).
        /// </summary>
        private ISerializeProvider _SerializeProvider;

        /// <summary>
        /// Raised, when a dranerecord for active, normal notes is changed.
        /// </summary>
        public EventHandler<WorkType> DataChanged;

        /// <summary>
        /// Raised, when the PDF of an element was changed (added, changed or removed).
        /// </summary>
        public EventHandler<int> PdfChanged;

        /// <summary>
        /// Holds the skip templates that SynchronizeSkipsFromBackendAsync keeps in line with the
        /// backend.
        /// </summary>
        private readonly SkipTemplateRepository _skipTemplateRepository;

        /// <summary>
        /// Raised once after a skip-template sync that changed at least one row; it runs on the
        /// calling thread, unlike NoteChanged and DataChanged.
        /// </summary>
        public EventHandler SkipTemplatesChanged;

        /// <summary>
        /// Holds the per-note surcharges, skip articles included; the two kinds are told apart by
        /// ArticleType.SkipArticle.
        /// </summary>
        private readonly DeliveryNoteSurchargeRepository _deliveryNoteSupplements;
        /// <summary>
        /// Holds the price-supplement templates, refreshed by
        /// SynchronizeSurchargesFromBackendAsync.
        /// </summary>
        private readonly PriceSurchargeRepository _priceSupplementTemplateRepository;

        /// <summary>
        /// Raised once after a price-supplement sync that changed at least one row, on the calling
        /// thread.
        /// </summary>
        public EventHandler PriceSupplementsChanged;

        #endregion Member
        #region Events

        /// <inheritdoc />
        public event EventHandler<NoteChangedEventArgs> NoteChanged;

        /// <summary>
        /// Raised, when the attachments of an element were changed (added, or removed).
        /// </summary>
        public event EventHandler<int> AttachmentChanged;

        #endregion Events

        /// <inheritdoc />
        public SynchronizationManager(NoteRepository noteRepository, CommentRepository commentRepository, NoteFileRepository fileRepository, Manager manager, IConnectionManager connectionManager, ILoginManager loginManager, PriceSurchargeRepository priceSupplementTemplateRepository, DeliveryNoteSurchargeRepository deliveryNoteSupplements, ISerializeProvider serializeProvider, ActivityTemplateRepository activityTemplateRepository, DeliveryNoteActivityRepository deliveryNoteActivityRepository, LocalNoteAttachmentRepository attachmentRepository, SkipTemplateRepository skipTemplateRepository)
        {
            // Only assignments and event subscriptions happen here; no backend request is made
            // until one of the two subscribed events fires.
            _noteRepository = noteRepository;
            _fileRepository = fileRepository;
            _manager = manager;
            _connectionManager = connectionManager;
            _loginManager = loginManager;
            _deliveryNoteSupplements = deliveryNoteSupplements;
            _commentRepository = commentRepository;
            _priceSupplementTemplateRepository = priceSupplementTemplateRepository;
            _activityTemplateRepository = activityTemplateRepository;
            _SerializeProvider = serializeProvider;
            _deliveryNoteActivityRepository = deliveryNoteActivityRepository;
            _attachmentRepository = attachmentRepository;
            _skipTemplateRepository = skipTemplateRepository;
            // When the device comes back online, local changes are uploaded first and the download
            // pass runs afterwards, so local edits reach the backend before incoming data is
            // compared with them. A lost connection triggers nothing.
            connectionManager.OnInternetConnectionChanged += async (argSender, argArgs) =>
            {
                // With an expired token, the stored user logs in again, and the upload and the
                // download run in the continuation of that login task.
                if (argArgs.IsConnected && !_loginManager.IsTokenValid)
                {
                    // This branch runs the upload whatever status code the login returned, unlike
                    // the backend-availability handler below.
                    await _manager.LoginAsync(_loginManager.LogedInUser, false).ContinueWith(async (a) =>
                    {
                        await SynchronizeDataToBackendAsync();
                        return await DoPlatformSpecificUpdate();
                    });
                }
                else if (argArgs.IsConnected && _loginManager.IsTokenValid)
                {
                    await SynchronizeDataToBackendAsync();
                    await DoPlatformSpecificUpdate();
                }
            };
            // Runs when the backend becomes reachable again; unlike the internet handler, it only
            // uploads and starts no download pass.
            loginManager.OnBackendAvailabilityChanged += async (s, backendIsAvailable) =>
            {
                if (backendIsAvailable && !_loginManager.IsTokenValid)
                {
                    await _manager.LoginAsync(_loginManager.LogedInUser, false).ContinueWith(async (a) =>
                    {
                        // Uploads only when the re-login returned status 200; with any other
                        // status the local changes keep their flags and wait for a later trigger.
                        if (a.Result.StatusCode == 200)
                        {
                            await SynchronizeDataToBackendAsync();
                        }
                    });

                }
                else if (backendIsAvailable && _loginManager.IsTokenValid)
                {
                    await SynchronizeDataToBackendAsync();
                }
            };
        }

        /// <summary>
        /// Chooses the download path by app version. Builds older than the parsed version run the
        /// full refresh of active notes. Later builds run the differential pass with the note ids
        /// from AppShellViewModel and the shown list: Ongoing when ShowActiveNotes is set,
        /// otherwise Finished. Platforms other than Android and iOS get NoDataAvailable without any
        /// request.
        /// </summary>
        private async Task<SynchronizationResult> DoPlatformSpecificUpdate()
        {
            var version11023Android = Version.Parse("2.1.13");

            // The whole version is compared, so every Android or iOS build falls into one of the
            // two branches.
            if (DeviceInfo.Platform == DevicePlatform.Android && AppInfo.Version < version11023Android)
            {
                // The parameterless overload defaults to onlyMarkedAsDone false, so older builds
                // refresh only the active notes, whichever list is shown.
                return await SynchronizationDataAsync();
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS && AppInfo.Version < version11023Android)
            {
                return await SynchronizationDataAsync();
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android && AppInfo.Version >= version11023Android)
            {
                // The email passed here is the one the differential pass compares with
                // App.UserMail before it applies anything.
                return await SynchronizationDataAsync(AppShellViewModel.DeliveryNoteIds, AppShellViewModel.ShowActiveNotes ? WorkType.Ongoing : WorkType.Finished, _loginManager.LogedInUser.Email);
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS && AppInfo.Version >= version11023Android)
            {
                return await SynchronizationDataAsync(AppShellViewModel.DeliveryNoteIds, AppShellViewModel.ShowActiveNotes ? WorkType.Ongoing : WorkType.Finished, _loginManager.LogedInUser.Email);
            }

            // Reached only on platforms other than Android and iOS.
            return SynchronizationResult.NoDataAvailable;
        }

        /// <summary>
        /// Pushes one note to the backend. IsMarkedAsDone is first copied from the note's
        /// DeliveryNote header, so the note is passed on with the header's value rather than its
        /// own.
        /// </summary>
        private async Task SynchronizeSingleNote(LocalNote note)
        {
            DeliveryNoteListDto serverNote = note.DeliveryNote;

            note.IsMarkedAsDone = serverNote.IsMarkedAsDone;
            MagicLogger.Instance.LogInfo($"SynchronizeSingleNote to Backend - {note.Id}", nameof(SynchronizeSingleNote)).SafeFireAndForget(false);
            await _manager.UpdateDeliveryNoteFromServerAsync(note);
        }

        /// <summary>
        /// Uploads the notes one at a time in list order, each in four steps: surcharges,
        /// activities, attachments, then the note. The surcharge and activity calls catch their own
        /// failures and return false, which is ignored here, so the note is still sent after such a
        /// failure. An exception from the attachment step or the note step ends the loop, leaves
        /// the later notes unsent in this round, and is rethrown after logging.
        /// </summary>
        private async Task SynchronizeDataFromDatabaseToServer(List<LocalNote> notes)
        {
            try
            {
                foreach (LocalNote note in notes)
                {
                    // Loads all supplements of the note, skip articles included;
                    // SynchronizeSurchargeToBackendAsync splits them by type.
                    List<LocalNotePriceSupplement> supplements = await _deliveryNoteSupplements.QueryAsyncInternal(x => x.DeliveryNoteId == note.Id);
                    await SynchronizeSurchargeToBackendAsync(note.Id, supplements);

                    // Loads every activity of the note; the whole list is sent, not only new or
                    // changed rows.
                    List<LocalNoteActivity> activities = await _deliveryNoteActivityRepository.QueryAsyncInternal(x => x.DeliveryNoteId == note.Id);
                    await SynchronizeActivitiesToBackendAsync(note.Id, activities);

                    // Attachments are uploaded before the note update; an exception here reaches
                    // the catch below, so the note keeps IsChangedLocally.
                    await SynchronizeAttachmentsToBackendAsync(note.Id);

                    await SynchronizeSingleNote(note);
                }
            }
            catch (Exception ex)
            {
                ex.LogError($"SynchronizeDataFromDatabaseToServer");
                throw;
            }
        }

        /// <summary>
        /// Synchronize Attachments to Backend
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public async Task SynchronizeAttachmentsToBackendAsync(long noteId)
        {
            // Brings the backend in line with the local attachment changes of one note. It first
            // uploads the rows not yet synced, then removes the rows marked for deletion, remotely
            // and then locally. AttachmentChanged is raised at the end on every run that does not
            // throw, even when neither query found a row.
            List<LocalNoteAttachment> newAttachments = await _attachmentRepository
                .QueryAsync(x => x.DeliveryNoteId == noteId && x.IsSyncedToBackend == false);

            foreach (LocalNoteAttachment attachment in newAttachments)
            {
                AttachmentDto attachmentDto = attachment.ToDto(_loginManager.LogedInUser.Email);
                // A false result leaves IsSyncedToBackend unset, so the attachment is offered
                // again on the next upload. An exception instead ends the method before the
                // deletions and the event.
                if (!await _manager.SynchronizeAttachmentsToBackendAsync(attachmentDto))
                    continue;
                attachment.IsSyncedToBackend = true;
                await _attachmentRepository.UpdateAsync(attachment);
            }

            List<LocalNoteAttachment> deletableAttachments = await _attachmentRepository
                .QueryAsync(x => x.DeliveryNoteId == noteId && x.IsMarkedForDeletion == true);

            // The local row is removed only after the backend call returns. If that call throws,
            // the row stays marked and is tried again on the next upload.
            foreach (LocalNoteAttachment attachment in deletableAttachments)
            {
                await DeleteAttachmentFromBackend(attachment);

                await _attachmentRepository.DeleteAsync(attachment);
            }

            // The note id is cast to int for the event argument.
            AttachmentChanged?.Invoke(this, (int)noteId);
        }

        /// <summary>
        /// Delete Attachment on Backend
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        public async Task DeleteAttachmentFromBackend(LocalNoteAttachment attachment)
        {
            // The backend is told which attachment to delete by note id, user email and file name,
            // not by the attachment's backend id.
            await _manager.SynchronizeDeletedAttachmentsToBackendAsync(attachment.DeliveryNoteId, _loginManager.LogedInUser.Email, attachment.FileName);
        }

        /// <inheritdoc />
        public async Task<bool> SynchronizeDataToBackendAsync()
        {
            // When offline, returns false at once and leaves the IsChangedLocally flag of every
            // note set for a later call.
            if (!_connectionManager.IsConnectedToInternet)
            {
                return false;
            }

            MagicLogger.Instance.LogInfo($"Try To {nameof(SynchronizeDataToBackendAsync)} ", nameof(SynchronizeDataToBackendAsync)).SafeFireAndForget(false);

            List<LocalNote> allChangedNotesFromDb;
            try
            {
                // The same list is used again in the continuation below, so the notes whose flag
                // is cleared are exactly the notes that were sent.
                allChangedNotesFromDb = await _noteRepository.GetAllChangedDeliveryNotesAsync(_loginManager.LogedInUser.Email);

                // With no changed notes nothing is sent, and the method still returns true.
                if (allChangedNotesFromDb.Count > 0)
                {
                    // The flags are cleared inside a continuation that skips all work when the
                    // upload faulted. In that case every note keeps IsChangedLocally and is
                    // uploaded again next time. The awaited continuation itself completes
                    // normally, so a failed upload still ends with this method returning true.
                    // Unwrap makes the await wait until the cleared flags are written, and a
                    // failed write reaches the catch below.
                    await SynchronizeDataFromDatabaseToServer(allChangedNotesFromDb)
                        .ContinueWith(async (x) =>
                        {
                            if (x.Exception != null)
                            {
                                return;
                            }

                            foreach (LocalNote y in allChangedNotesFromDb)
                            {
                                y.IsChangedLocally = false;
                                // Notes are written back one at a time; a failing write leaves the
                                // notes after it with their flag still set.
                                await _noteRepository.UpdateAsync(y);
                            }
                        }).Unwrap();
                }
            }
            catch (Exception ex)
            {
                // Returns false when the repository query or one of the flag writes failed.
                ex.LogError(nameof(SynchronizeDataToBackendAsync));
                return false;
            }

            return true;
        }

        /// <summary>
        /// BeginInvokeOnMainThread queues the call and returns at once, so the handlers run later
        /// on the UI thread and the sync loop does not wait for them.
        /// </summary>
        private void RaiseChangedOnMainThread(NoteChangedEventArgs modifications)
        {
            Device.BeginInvokeOnMainThread(() => { NoteChanged?.Invoke(this, modifications); });
        }

        /// <summary>
        /// Posted once per pass and work type, after all entries were applied; the handlers run
        /// later on the UI thread.
        /// </summary>
        private void RaiseDataChangedOnMainThread(WorkType workType)
        {
            Device.BeginInvokeOnMainThread(() => { DataChanged?.Invoke(this, workType); });
        }

        /// <inheritdoc />
        public async Task<SynchronizationResult> SynchronizationDataAsync(SmallNoteDto[] localNotesForActualWorkType, WorkType workType, string mailAddress)
        {
            // Applies the backend's list of note differences for one work type. The local note
            // summaries go to LoadDifferentNotes, whose answer is a JSON array of note actions.
            // Each entry is dispatched on its NoteType to a DTO, converted to a LocalNote and
            // merged through HandleIncomingNote. A NoteChanged event follows each entry that is
            // not skipped, and DataChanged follows once at the end when any row was stored or
            // deleted.
            if (_IsSynchronizationActive)
            {
                return SynchronizationResult.CancelAsItsAlreadyActive;
            }

            try
            {
                // The flag is set inside the try, so every return below, the early NoDataAvailable
                // ones included, clears it again in the finally block.
                _IsSynchronizationActive = true;

                // Sums the row counts from deletions and from HandleIncomingNote; at the end it
                // decides between DoneAndDataChanged and DoneWithoutError.
                int modifiedItemsCount = 0;

                string allDifferentNotesFromBackend = await _manager.LoadDifferentNotes(localNotesForActualWorkType, workType);
                if (allDifferentNotesFromBackend == null)
                {
                    // A null answer from the backend ends the pass with no local change.
                    return SynchronizationResult.NoDataAvailable;
                }

                // Each entry is kept as JSON, so its note reaches GetDto with the fields of its own type.
                var noteActions = JsonConvert.DeserializeObject<List<JObject>>(
                    allDifferentNotesFromBackend, new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.None,
                        DateParseHandling = DateParseHandling.None
                    });

                if (noteActions == null)
                {
                    return SynchronizationResult.NoDataAvailable;
                }

                // The user check runs after the download, so a mismatch between mailAddress and
                // App.UserMail, ignoring case, discards the downloaded list. A null mailAddress
                // throws here, and the pass ends in ExceptionAppeared.
                if (!mailAddress.ToLowerInvariant().Equals(App.UserMail.ToLowerInvariant()))
                {
                    return SynchronizationResult.NoDataAvailable;
                }

                foreach (JObject entry in noteActions)
                {
                    // Only NoteType, ActionType and ModifiedDate are read from this DTO; each
                    // branch below reads its typed note from the same JObject.
                    NoteActionWithoutInnerJsonDto dto = entry.ToObject<NoteActionWithoutInnerJsonDto>();
                    // An entry marked for deletion is removed, along with its PDF, before any
                    // handling below. Nothing else matches its type, so only the NoteChanged event follows.
                    if (dto.NoteType == DeliveryNoteType.MarkNoteToDelete)
                    {
                        // A delete entry is read as ConcreteNoteDto whatever its note type, and
                        // only its converted Id is used.
                        ConcreteNoteDto note = HelperExtension.GetDto<ConcreteNoteDto>(entry);

                        LocalNote localNote = note.ToLocalNote(mailAddress);
                        // The entry's id is matched against BackendId of the stored notes, not
                        // against their local Id. Only the first match is deleted, and the deleted
                        // row count is added to modifiedItemsCount.
                        var data = await _noteRepository.QueryAsync(x => localNote.Id == x.BackendId);

                        if (data != null && data.Count > 0)
                        {
                            modifiedItemsCount += await _noteRepository.DeleteAsync(data.FirstOrDefault());
                        }

                        // The PDF row is looked up by the same id and deleted only when one is
                        // found.
                        LocalNoteFile file = await _fileRepository.GetDeliveryNoteFilesByFileIdAsync(localNote.Id);
                        if (file != null)
                        {
                            await _fileRepository.DeleteAsync(file);
                        }
                    }

                    // One NoteChangedEventArgs is raised for every entry not skipped below, including
                    // deleted and unknown types, in which case it holds only the modification date.
                    NoteChangedEventArgs args = new NoteChangedEventArgs { LastModificationDate = dto.ModifiedDate };

                    // Pump notes pass the entry's ActionType to ToLocalNote, which the other
                    // types' conversions do not take.
                    if (dto.NoteType == DeliveryNoteType.Pump)
                    {
                        PumpNoteDto pump = HelperExtension.GetDto<PumpNoteDto>(entry);

                        LocalNote localNote = pump.ToLocalNote(mailAddress, dto.ActionType);

                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            // A count of 0 from HandleIncomingNote skips only the current entry:
                            // a note that is unchanged, or that was changed locally, raises no
                            // NoteChanged, and the entries after it are still processed.
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = pump.No;
                        args.ConstructionSiteArrivalDateTime = pump.ConstructionSiteArrivalDateTime;
                        // The pump departure time is nullable and becomes TimeSpan.Zero when
                        // absent; the other types assign theirs directly. Only pump notes also
                        // carry PumpBegin and PumpEnd.
                        args.ConstructionSiteDepartureDateTime = pump.ConstructionSiteDepartureDateTime ?? TimeSpan.Zero;
                        args.ConstructionSiteDischargingDateTimeBegin = pump.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = pump.ConstructionSiteDischargingDateTimeEnd;
                        args.PumpBegin = pump.PumpBegin;
                        args.PumpEnd = pump.PumpEnd;
                    }

                    if (dto.NoteType == DeliveryNoteType.Concrete)
                    {
                        ConcreteNoteDto concrete = HelperExtension.GetDto<ConcreteNoteDto>(entry);

                        LocalNote localNote = concrete.ToLocalNote(mailAddress);

                        // The same merge as for pump notes: 0 skips the entry, and any other count
                        // is added and the event data is filled in.
                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = concrete.No;
                        args.ConstructionSiteArrivalDateTime = concrete.ConstructionSiteArrivalDateTime;
                        args.ConstructionSiteDepartureDateTime = concrete.ConstructionSiteDepartureDateTime;
                        args.ConstructionSiteDischargingDateTimeBegin = concrete.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = concrete.ConstructionSiteDischargingDateTimeEnd;
                    }

                    if (dto.NoteType == DeliveryNoteType.Gravel)
                    {
                        // Gravel entries are read as BulkMaterialNoteDto.
                        BulkMaterialNoteDto concrete = HelperExtension.GetDto<BulkMaterialNoteDto>(entry);

                        LocalNote localNote = concrete.ToLocalNote(mailAddress);

                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = concrete.No;
                        args.ConstructionSiteArrivalDateTime = concrete.ConstructionSiteArrivalDateTime;
                        args.ConstructionSiteDepartureDateTime = concrete.ConstructionSiteDepartureDateTime;
                        args.ConstructionSiteDischargingDateTimeBegin = concrete.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = concrete.ConstructionSiteDischargingDateTimeEnd;
                    }

                    if (dto.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
                    {
                        // Hourly-paid tasks are read as HourlyPaidTaskDto and converted with the
                        // plain ToLocalNote.
                        HourlyPaidTaskDto concrete = HelperExtension.GetDto<HourlyPaidTaskDto>(entry);

                        LocalNote localNote = concrete.ToLocalNote(mailAddress);

                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = concrete.No;
                        args.ConstructionSiteArrivalDateTime = concrete.ConstructionSiteArrivalDateTime;
                        args.ConstructionSiteDepartureDateTime = concrete.ConstructionSiteDepartureDateTime;
                        args.ConstructionSiteDischargingDateTimeBegin = concrete.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = concrete.ConstructionSiteDischargingDateTimeEnd;
                    }


                    if (dto.NoteType == DeliveryNoteType.Skip)
                    {
                        // Skip entries have the HourlyPaidTaskDto shape but are converted with
                        // ToLocalNoteSkip.
                        HourlyPaidTaskDto concrete = HelperExtension.GetDto<HourlyPaidTaskDto>(entry);

                        LocalNote localNote = concrete.ToLocalNoteSkip(mailAddress);

                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = concrete.No;
                        args.ConstructionSiteArrivalDateTime = concrete.ConstructionSiteArrivalDateTime;
                        args.ConstructionSiteDepartureDateTime = concrete.ConstructionSiteDepartureDateTime;
                        args.ConstructionSiteDischargingDateTimeBegin = concrete.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = concrete.ConstructionSiteDischargingDateTimeEnd;
                    }

                    if (dto.NoteType == DeliveryNoteType.Mortar)
                    {
                        // Mortar entries are read as the base DeliveryNoteRootDto.
                        DeliveryNoteRootDto mortar = HelperExtension.GetDto<DeliveryNoteRootDto>(entry);

                        LocalNote localNote = mortar.ToLocalNote(mailAddress);

                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = mortar.No;
                        args.ConstructionSiteArrivalDateTime = mortar.ConstructionSiteArrivalDateTime;
                        args.ConstructionSiteDepartureDateTime = mortar.ConstructionSiteDepartureDateTime;
                        args.ConstructionSiteDischargingDateTimeBegin = mortar.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = mortar.ConstructionSiteDischargingDateTimeEnd;
                    }

                    if (dto.NoteType == DeliveryNoteType.Silo)
                    {
                        SiloNoteDto silo = HelperExtension.GetDto<SiloNoteDto>(entry);

                        LocalNote localNote = silo.ToLocalNote(mailAddress);

                        int tempModifiedCount = await HandleIncomingNote(localNote, dto, mailAddress, workType);
                        if (tempModifiedCount == 0)
                        {
                            continue;
                        }
                        else
                        {
                            modifiedItemsCount += tempModifiedCount;
                        }

                        args.DeliveryNoteNo = silo.No;
                        args.ConstructionSiteArrivalDateTime = silo.ConstructionSiteArrivalDateTime;
                        args.ConstructionSiteDepartureDateTime = silo.ConstructionSiteDepartureDateTime;
                        args.ConstructionSiteDischargingDateTimeBegin = silo.ConstructionSiteDischargingDateTimeBegin;
                        args.ConstructionSiteDischargingDateTimeEnd = silo.ConstructionSiteDischargingDateTimeEnd;
                    }

                    // Example: the entries are a changed Concrete note (count 1), an unchanged
                    // Pump note (count 0) and an entry of an unhandled type. The Pump entry is
                    // skipped, so two NoteChanged events are posted: one with the concrete note's
                    // number and times, and one with only the date.
                    RaiseChangedOnMainThread(args);
                }

                // In the example, modifiedItemsCount is 1, so DataChanged is posted for the work
                // type and DoneAndDataChanged is returned.
                if (modifiedItemsCount > 0)
                {
                    RaiseDataChangedOnMainThread(workType);
                    return SynchronizationResult.DoneAndDataChanged;
                }

                return SynchronizationResult.DoneWithoutError;
            }
            catch (Exception ex)
            {
                // Any exception, whether from the download, the parsing, a repository or a
                // conversion, ends the whole pass. Entries applied before it stay stored and their
                // NoteChanged events are already queued, but no DataChanged is raised for them.
                MagicLogger.Instance.LogAsync(LogEventLevel.Error, $"Exception while Syncing {ex}");
                return SynchronizationResult.ExceptionAppeared;
            }
            finally
            {
                _IsSynchronizationActive = false;
            }
        }

        /// <summary>
        /// Merges one incoming note into the database and returns the number of rows changed, where
        /// 0 means there is nothing to report. Insert and Update look up the stored note by Id and
        /// insert or merge it. Delete only stamps the stored note's ModifiedDate. Any other action
        /// type returns 0.
        /// </summary>
        private async Task<int> HandleIncomingNote(LocalNote note, NoteActionWithoutInnerJsonDto dto, string mailAddress, WorkType workType)
        {
            int result = 0;

            // The entry's date and a done state taken from the work type are set before the merge,
            // so they are part of the note compared and stored below.
            note.ModifiedDate = dto.ModifiedDate;
            // Example: a pass for WorkType.Finished marks every incoming note as done, whatever
            // the conversion set.
            note.IsMarkedAsDone = workType == WorkType.Finished;

            // The same user check as the caller makes. Returning 0 here makes the caller skip the
            // entry.
            if (!mailAddress.ToLowerInvariant().Equals(App.UserMail.ToLowerInvariant()))
            {
                return result;
            }

            int modifiedItemsCount = 0;

            if (dto.ActionType == DeliveryNoteWebService.Common.Enums.ActionType.Insert ||
                dto.ActionType == DeliveryNoteWebService.Common.Enums.ActionType.Update)
            {
                //check if note needs Update
                LocalNote localNote = await _noteRepository.GetDeliveryNotesAsync(note.Id);

                //if the note was just changed locally and will be synchronized in the next step, then we don't want to overwrite it already
                if (localNote != null && localNote.IsChangedLocally)
                {
                    MagicLogger.Instance.LogWarn($"Note <{localNote.DeliveryNote?.No} was changed locally, incoming update is ignored.", "HandleIncomingNote");
                    return result;
                }

                if (localNote == null)
                {
                    // InsertOrUpdateInternally inserts only for action types other than Update, so
                    // an Update entry for a note not yet stored goes to UpdateLocalNoteInDatabase.
                    return await InsertOrUpdateInternally(note, dto.ActionType);
                }
                else
                {
                    // When nothing changed, 0 is returned, and the caller skips the entry.
                    if (localNote.EqualsInternally(note))
                    {
                        //do not update if nothing changed
                        return modifiedItemsCount;
                    }

                    //else update to merge changes
                    if (localNote.Pdf != null && note.Pdf == null)
                    {
                        // An incoming note without a PDF keeps the stored PDF and its id, so the
                        // stored file is not dropped by the update.
                        note.Pdf = localNote.Pdf;
                        note.PdfId = localNote.PdfId;
                    }

                    #region not in dtos - do not update
                    // These stored values overwrite whatever the conversion produced for the same
                    // fields.
                    note.ConstructionSiteArrivalDateTimeOffset = localNote.ConstructionSiteArrivalDateTimeOffset;
                    note.ConstructionSiteDepartureDateTimeOffset = localNote.ConstructionSiteDepartureDateTimeOffset;
                    note.ConstructionSiteDischargingDateTimeOffsetBegin = localNote.ConstructionSiteDischargingDateTimeOffsetBegin;
                    note.ConstructionSiteDischargingDateTimeOffsetEnd = localNote.ConstructionSiteDischargingDateTimeOffsetEnd;

                    note.PumpDismantlingDateTimeOffsetBegin = localNote.PumpDismantlingDateTimeOffsetBegin;
                    note.PumpSetupDateTimeOffsetBegin = localNote.PumpSetupDateTimeOffsetBegin;

                    note.ConstructionSiteIdleTime = localNote.ConstructionSiteIdleTime;

                    note.LocalTemplateSortOrderAsJson = localNote.LocalTemplateSortOrderAsJson;

                    note.HavePictures = localNote.HavePictures;
                    #endregion

                    if (note.NoteType == DeliveryNoteType.Pump)
                    {
                        // Pump notes keep the stored total delivery quantity: the incoming summary
                        // JSON is read, its TotalDeliveryQuantity is replaced and the JSON is
                        // written back. Example: stored 12.5 and incoming 10 leave the note saved
                        // with 12.5.
                        double? quantity = localNote.SummaryDeliveryNote.TotalDeliveryQuantity;

                        PumpDeliveryNoteDto result2 = JsonConvert.DeserializeObject<PumpDeliveryNoteDto>(note.SummaryNoteAsJson);
                        if (result2 == null)
                        {
                            // Returns 0 when the summary JSON cannot be read, which leaves the
                            // note unchanged and makes the caller skip the entry.
                            return result;
                        }

                        result2.TotalDeliveryQuantity = quantity;
                        note.SummaryNoteAsJson = JsonConvert.SerializeObject(result2);

                        // The flag for the pressed actual quantity is kept from the stored note
                        // for pump, hourly-paid and outgoing gravel notes; other types take the
                        // incoming value.
                        note.IsActualPumpedQuantityPressed = localNote.IsActualPumpedQuantityPressed;
                    }
                    else if (note.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery || (note?.NoteType == DeliveryNoteType.Gravel && note?.DeliveryDirection == DeliveryDirection.Out))
                    {
                        note.IsActualPumpedQuantityPressed = localNote.IsActualPumpedQuantityPressed;
                    }

                    // The merged note counts as modified only through the row count this call
                    // returns.
                    modifiedItemsCount = await InsertOrUpdateInternally(note, dto.ActionType);

                    // Dependent notes are announced with the id of the note already stored, and
                    // the updated note.
                    if (dto.NoteType == DeliveryNoteType.Pump || (dto.NoteType == DeliveryNoteType.Concrete && note.ConcreteDeliveryNotes.Any()))
                    {
                        ContentManager.Instance.RaiseNewDependentNoteEvent(localNote.Id, note);
                    }
                }
            }
            else if (dto.ActionType == DeliveryNoteWebService.Common.Enums.ActionType.Delete)
            {
                // The stored note is looked up by Id. It counts as one modification, so the caller
                // raises NoteChanged and DataChanged; an id that is not stored returns 0.
                LocalNote localNote = await _noteRepository.GetDeliveryNotesAsync(note.Id);
                if (localNote != null)
                {
                    localNote.ModifiedDate = note.ModifiedDate;

                    modifiedItemsCount++;

                    await _noteRepository.UpdateAsync(localNote); //Note will be deleted only if user delete it manually
                }
            }
            return modifiedItemsCount;
        }

        /// <summary>
        /// Stores an incoming note with what depends on it. The PDF comes first, then the non-skip
        /// surcharges are trimmed or adjusted to the note's article list, then missing attachments
        /// are fetched from the backend, and finally the note row is written. Only the note row's
        /// count is returned; the PDF, supplement and attachment writes are not counted.
        /// </summary>
        private async Task<int> InsertOrUpdateInternally(LocalNote localNote, ActionType actionType)
        {
            if (localNote.Pdf != null)
            {
                // The continuation is synchronous, so the await covers it, and PdfChanged fires on
                // the continuation's thread before the supplement step starts, when the file
                // repository reports a result of 0 or more.
                await _fileRepository.InsertOrUpdateAsync(localNote.Pdf, localNote.Id)
                    .ContinueWith((x) =>
                    {
                        if (x.Result >= 0)
                        {
                            PdfChanged?.Invoke(this, localNote.Id);
                        }
                    });
            }

            // A null article list makes both comparisons false, since a lifted comparison with
            // null is false, so the supplements are left alone. An empty list removes every
            // non-skip supplement of the note. Example: Articles = [] with supplement A (price)
            // and supplement B (skip) deletes A and keeps B.
            if (localNote.DeliveryNoteDetail.Articles?.Count <= 0)
            {
                var supplements = await _deliveryNoteSupplements.QueryAsyncInternal(x => x.DeliveryNoteId == localNote.Id);

                foreach (LocalNotePriceSupplement supplement in supplements)
                {
                    if (supplement.Type != ArticleType.SkipArticle)
                    {
                        await _deliveryNoteSupplements.DeleteAsync(supplement);
                    }
                }
            }


            if (localNote.DeliveryNoteDetail.Articles?.Count > 0)
            {
                var supplements = await _deliveryNoteSupplements.QueryAsyncInternal(x => x.DeliveryNoteId == localNote.Id);

                foreach (LocalNotePriceSupplement supplement in supplements)
                {
                    if (supplement.Type != ArticleType.SkipArticle)
                    {
                        // Each non-skip supplement is matched to an article by name, and with two
                        // articles of the same name the first one decides. No match deletes the
                        // supplement, and a different quantity is copied from the article.
                        // Example: supplement X with quantity 2 against article X with quantity 3
                        // is updated to 3. Articles without a supplement add nothing here.
                        var deliveryNoteArticleDto = localNote.DeliveryNoteDetail.Articles.FirstOrDefault(x => x.Name == supplement.ArticleDescription);

                        if (deliveryNoteArticleDto == null)
                        {
                            await _deliveryNoteSupplements.DeleteAsync(supplement);
                        }
                        else if (deliveryNoteArticleDto.Quantity != supplement.Quantity)
                        {
                            supplement.Quantity = deliveryNoteArticleDto.Quantity;
                            await _deliveryNoteSupplements.UpdateAsync(supplement);
                        }
                    }
                }
            }

            // HavePictures becomes true when this download inserted new attachments; otherwise
            // the value copied from the stored note is kept.
            bool hasAttachments = await SynchronizeMissingAttachmentsFromBackend(localNote.BackendId, _loginManager.LogedInUser.Email);
            localNote.HavePictures = hasAttachments || localNote.HavePictures;

            int result;
            // Only ActionType.Update updates the row; Insert and every other value insert it.
            if (actionType == ActionType.Update)
            {
                result = await _noteRepository.UpdateLocalNoteInDatabase(localNote);
            }
            else
            {
                result = await _noteRepository.InsertLocalNoteInDatabase(localNote);
            }

            return result;
        }

        /// <summary>
        /// Synchronize missing Attachments with Backend
        /// </summary>
        public async Task<bool> SynchronizeMissingAttachmentsFromBackend(SmallNoteDto[] smallNotes)
        {
            // Downloads the missing attachments for each non-null summary by its
            // BackendDatabaseId, and returns true when at least one note got a new attachment. The
            // loop never breaks, so every note is processed even after the first true.
            bool haveChanges = false;

            foreach (var note in smallNotes.Where(n => n != null))
            {
                if (await this.SynchronizeMissingAttachmentsFromBackend(note.BackendDatabaseId, _loginManager.LogedInUser.Email))
                {
                    haveChanges = true;
                }
            }

            return haveChanges;
        }

        /// <summary>
        /// Asks the backend for the attachments of one note that are not held locally yet, and
        /// inserts them. The request lists the backend ids of the local rows already synced; rows
        /// still waiting for upload are neither sent nor used in the file-name check below. Returns
        /// true once any row was inserted. An exception is logged and the value reached so far is
        /// returned, so earlier inserts still count.
        /// </summary>
        private async Task<bool> SynchronizeMissingAttachmentsFromBackend(long localNoteBackendId, string email)
        {
            bool haveChanges = false;

            try
            {

                List<LocalNoteAttachment> attachments = await _attachmentRepository.QueryAsync(x => x.DeliveryNoteId == localNoteBackendId && x.IsSyncedToBackend);

                List<int> alreadySavedAttachments = attachments.Select(x => x.BackendId).ToList();

                List<AttachmentDto> missingAttachments = await _manager.SynchronizeAttachmentsFromBackendAsync(localNoteBackendId, email, alreadySavedAttachments);

                if (missingAttachments == null)
                {
                    return haveChanges;
                }

                foreach (AttachmentDto attachment in missingAttachments)
                {
                    // A downloaded attachment whose file name matches a synced local row is not
                    // inserted again, even if its backend id differs.
                    if (!attachments.Any(x => x.FileName == attachment.FileName))
                    {
                        // The backend note id is cast to int for the new local row.
                        await _attachmentRepository.InsertAsync(attachment.ToLocalAttachment((int)localNoteBackendId));

                        if (!haveChanges)
                            haveChanges = true;
                    }
                }
            }
            catch (Exception ex)
            {
                await MagicLogger.Instance.LogAsync(LogEventLevel.Error, $"Error when fetching attachments from backend: {ex}");
            }


            return haveChanges;
        }

        /// <inheritdoc />
        public async Task<SynchronizationResult> SynchronizationDataAsync(bool onlyMarkedAsDone = false)
        {
            // true selects the finished-note pass and false, the default, the active-note pass;
            // each pass checks its own re-entry flag.
            if (onlyMarkedAsDone)
            {
                return await SynchronizeInActiveNotesFromBackend();
            }
            else
            {
                return await SynchronizeActiveNotesFromBackend();
            }
        }

        private async Task<SynchronizationResult> SynchronizeInActiveNotesFromBackend()
        {
            // Full refresh of the finished notes. It downloads every header and its detail, stores
            // the pump notes with their dependent concrete notes, then the other notes, and then
            // deletes the local finished notes the server no longer lists. Exceptions are not
            // caught here and reach the caller after the finally block. The result is
            // DoneAndDataChanged whenever the server answered with a list, even if nothing
            // changed.
            if (_IsSynchronizationForInActiveNotesActive)
            {
                return SynchronizationResult.CancelAsItsAlreadyActive;
            }

            try
            {
                _IsSynchronizationForInActiveNotesActive = true;

                int modifiedItemsCount = 0;

                var serverDeliveryNotes = await _manager.RefreshDataAsync(true);
                if (serverDeliveryNotes == null)
                {
                    return SynchronizationResult.NoDataAvailable;
                }

                if (!serverDeliveryNotes.Any())
                {
                    // An empty server list removes all local finished notes of the user.
                    // DataChanged is raised only if a row was deleted, but DoneAndDataChanged is
                    // returned either way.
                    var anyDelete = await _noteRepository.DeleteDeliveryNotesAsync(_loginManager.LogedInUser.Email, true).ConfigureAwait(false);
                    if (anyDelete > 0)
                    {
                        RaiseDataChangedOnMainThread(WorkType.Finished);
                    }

                    return SynchronizationResult.DoneAndDataChanged;
                }

                //collect the details
                List<DeliveryNoteDetailDto> allDetailNotesFromBackend = new List<DeliveryNoteDetailDto>();
                // Details are fetched with one request per header. A null detail is dropped here,
                // and the Create methods request it once more.
                foreach (DeliveryNoteListDto noteHeader in serverDeliveryNotes)
                {
                    DeliveryNoteDetailDto detailNote = await _manager.GetDeliveryNoteDetailAsync(noteHeader.Id);
                    if (detailNote != null)
                    {
                        allDetailNotesFromBackend.Add(detailNote);
                    }
                }

                // The order is fixed: pump notes first, then the other notes, then the deletions,
                // which are checked against the full header list.
                int temp = await CheckForSummaryNote(serverDeliveryNotes, allDetailNotesFromBackend);
                modifiedItemsCount += temp;

                temp = await CheckForDeliveryNotes(serverDeliveryNotes, allDetailNotesFromBackend);
                modifiedItemsCount += temp;

                temp = await DeleteDeliveryNotesIfPossible(serverDeliveryNotes, true);
                modifiedItemsCount += temp;

                if (modifiedItemsCount > 0)
                {
                    RaiseDataChangedOnMainThread(WorkType.Finished);
                }

                return SynchronizationResult.DoneAndDataChanged;
            }
            finally
            {
                /*prevent double sending request to server */
                Thread.Sleep(1000);
                // Thread.Sleep blocks the current thread for one second before the flag is
                // cleared, so calls within that second still return CancelAsItsAlreadyActive.
                _IsSynchronizationForInActiveNotesActive = false;
            }
        }

        private async Task<SynchronizationResult> SynchronizeActiveNotesFromBackend()
        {
            // Runs the same steps as the finished-note pass, with RefreshDataAsync(false), the
            // local notes not marked as done, and WorkType.Ongoing in the events.
            if (_IsSynchronizationForActiveNotesActive)
            {
                return SynchronizationResult.CancelAsItsAlreadyActive;
            }

            try
            {
                _IsSynchronizationForActiveNotesActive = true;

                int modifiedItemsCount = 0;

                var serverDeliveryNotes = await _manager.RefreshDataAsync(false);
                if (serverDeliveryNotes == null)
                {
                    return SynchronizationResult.NoDataAvailable;
                }

                if (!serverDeliveryNotes.Any())
                {
                    // An empty server list removes all local active notes of the user; the return
                    // value is DoneAndDataChanged even when none was deleted.
                    var anyDelete = await _noteRepository
                        .DeleteDeliveryNotesAsync(_loginManager.LogedInUser.Email, false)
                        .ConfigureAwait(false);
                    if (anyDelete > 0)
                    {
                        RaiseDataChangedOnMainThread(WorkType.Ongoing);
                    }

                    return SynchronizationResult.DoneAndDataChanged;
                }

                //collect the details
                List<DeliveryNoteDetailDto> allDetailNotesFromBackend = new List<DeliveryNoteDetailDto>();

                foreach (DeliveryNoteListDto noteHeader in serverDeliveryNotes)
                {
                    DeliveryNoteDetailDto detailNote = await _manager.GetDeliveryNoteDetailAsync(noteHeader.Id);
                    if (detailNote != null)
                    {
                        allDetailNotesFromBackend.Add(detailNote);
                    }
                }

                int temp = await CheckForSummaryNote(serverDeliveryNotes, allDetailNotesFromBackend);
                modifiedItemsCount += temp;

                temp = await CheckForDeliveryNotes(serverDeliveryNotes, allDetailNotesFromBackend);
                modifiedItemsCount += temp;

                temp = await DeleteDeliveryNotesIfPossible(serverDeliveryNotes, false);
                modifiedItemsCount += temp;

                if (modifiedItemsCount > 0)
                {
                    RaiseDataChangedOnMainThread(WorkType.Ongoing);
                }

                return SynchronizationResult.DoneAndDataChanged;
            }
            finally
            {
                /*prevent double sending request to server */
                Thread.Sleep(1000);
                // Cleared only after the one-second pause, like the finished-note flag.
                _IsSynchronizationForActiveNotesActive = false;
            }
        }

        private async Task<int> CheckForDeliveryNotes(List<DeliveryNoteListDto> allDeliveryNotes, List<DeliveryNoteDetailDto> allDetailNotesFromBackend)
        {
            // Passes every header that is not a pump note to CreateDeliveryNoteIfPossible.
            List<DeliveryNoteListDto> deliveryNotes = allDeliveryNotes.Where(x => x.DeliveryNoteType != DeliveryNoteType.Pump).ToList();
            return await CreateDeliveryNoteIfPossible(deliveryNotes, allDetailNotesFromBackend);
        }

        private async Task<int> CheckForSummaryNote(List<DeliveryNoteListDto> allDeliveryNotes, List<DeliveryNoteDetailDto> allDetailNotesFromBackend)
        {
            // Passes only the pump headers on, for the summary-note path with its dependent notes.
            List<DeliveryNoteListDto> summaryNotes = allDeliveryNotes.Where(x => x.DeliveryNoteType == DeliveryNoteType.Pump).ToList();
            return await CreateSummaryNoteIfPossible(summaryNotes, allDetailNotesFromBackend);
        }

        private async Task<int> DeleteDeliveryNotesIfPossible(List<DeliveryNoteListDto> allDeliveryNotes, bool onlyMarkedAsDone)
        {
            // Deletes each stored note of the user and done state whose Id is missing from the
            // server headers, and then its PDF. The note counts are summed. A failing file lookup
            // or delete is logged and does not stop the loop or undo the note deletion. Example:
            // stored ids 1, 2 and 3 with server ids 1 and 3 delete note 2 and its file, returning
            // 1 when the repository reports one row.
            int result = 0;

            List<LocalNote> allSavedDeliveryNotesFromDb = await _noteRepository.GetAllDeliveryNotesAsync(_loginManager.LogedInUser.Email, onlyMarkedAsDone);

            foreach (LocalNote dbItem in allSavedDeliveryNotesFromDb)
            {
                if (!allDeliveryNotes.Exists(x => x.Id == dbItem.Id))
                {
                    result += await _noteRepository.DeleteAsync(dbItem);

                    try
                    {
                        LocalNoteFile file = await _fileRepository.GetDeliveryNoteFilesByFileIdAsync(dbItem.Id);
                        await _fileRepository.DeleteAsync(file);
                    }
                    catch (Exception ex)
                    {
                        ex.LogError(nameof(DeleteDeliveryNotesIfPossible));
                        Trace.TraceError("Error on deleting file:", ex);
                    }
                }
            }

            return result;
        }

        private async Task<int> CreateDeliveryNoteIfPossible(List<DeliveryNoteListDto> deliveryNotes, List<DeliveryNoteDetailDto> allDetailNotesFromBackend)
        {
            // Turns each non-pump header and its detail into a LocalNote and inserts or updates
            // it, skipping notes with IsChangedLocally. A detail that is still missing after the
            // second request ends the loop with the count so far, so the later headers wait for
            // the next pass.
            int result = 0;

            foreach (DeliveryNoteListDto note in deliveryNotes)
            {
                // The prefetched detail is used when present; otherwise one more request is made.
                var detailNote = allDetailNotesFromBackend
                    .FirstOrDefault(x => x != null && x.Id == note.Id) ??
                    await _manager.GetDeliveryNoteDetailAsync(note.Id);

                if (detailNote == null)
                {
                    return result;
                }

                LocalNote localNote = LocalNote.Create(_loginManager.LogedInUser.Email, note, detailNote);

                LocalNote existingNoteFromDb = await _noteRepository.GetDeliveryNotesAsync(note.Id);

                // A note that is not stored counts as unchanged, so it is inserted.
                if (!(existingNoteFromDb?.IsChangedLocally ?? false))
                {
                    result += await AddOrUpdate(existingNoteFromDb, localNote);

                    // PDF loading is started without being awaited, so the count is returned
                    // before any file arrives.
                    LoadFilesToDeliveryNotes(localNote).SafeFireAndForget();
                }
            }

            return result;
        }

        private async Task<int> CreateSummaryNoteIfPossible(List<DeliveryNoteListDto> summaryNotes, List<DeliveryNoteDetailDto> allDetailNotesFromBackend)
        {
            // Builds each pump note from its header, detail, summary and dependent concrete notes,
            // and stores it as one LocalNote with IsPumpNote set. A missing detail ends the loop,
            // as in CreateDeliveryNoteIfPossible. A null dependent list, or a stored pump note
            // with local changes, skips only that header.
            int result = 0;

            foreach (DeliveryNoteListDto noteHeader in summaryNotes)
            {
                DeliveryNoteDetailDto detailNote = allDetailNotesFromBackend
                    .FirstOrDefault(x => x != null && x.Id == noteHeader.Id) ??
                    await _manager.GetDeliveryNoteDetailAsync(noteHeader.Id);

                if (detailNote == null)
                {
                    return result;
                }

                // The summary is requested with the detail's id and passed on without a null
                // check.
                PumpDeliveryNoteDto summaryNote = await _manager.GetSummaryNoteAsync(detailNote.Id);

                List<ConcreteDeliveryNoteDto> concreteNotes = await _manager.GetDependentDeliveryNotesAsync(noteHeader.Id);

                if (concreteNotes == null)
                {
                    continue;
                }

                // The stored pump note is looked up by the header id cast to int; its dependent
                // notes supply the selection state below.
                var dependentNotesFromDatabase = await _noteRepository.GetDeliveryNotesAsync((int)noteHeader.Id);
                if (dependentNotesFromDatabase != null && dependentNotesFromDatabase.IsChangedLocally)
                {
                    continue;
                }

                List<LocalNote> localConcreteNotes = new List<LocalNote>();
                foreach (var note in concreteNotes)
                {
                    // New dependent notes start selected; a dependent note already stored under
                    // this pump keeps its IsDependingNoteSelected value.
                    bool isSelected = true;

                    var updateNoteFromDependant = dependentNotesFromDatabase?.ConcreteDeliveryNotes?.FirstOrDefault(x => x.Id == note.Id);
                    if (updateNoteFromDependant != null)
                    {
                        isSelected = updateNoteFromDependant.DeliveryNoteDetail.IsDependingNoteSelected;
                    }

                    // The JSON round trip turns the ConcreteDeliveryNoteDto into both a detail DTO
                    // and a header DTO, and Newtonsoft copies the fields by property name into
                    // each target.
                    var objectAsJson = JsonConvert.SerializeObject(note);
                    var newNote = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(objectAsJson);
                    var newHeader = JsonConvert.DeserializeObject<DeliveryNoteListDto>(objectAsJson);
                    newNote.IsDependingNoteSelected = isSelected;

                    // Dependent notes are built without a summary and are not inserted on their
                    // own here; they reach the database only through the pump note's deliveryNotes
                    // list.
                    LocalNote localNote = LocalNote.Create(_loginManager.LogedInUser.Email, newHeader, detailInformation: newNote);

                    localConcreteNotes.Add(localNote);
                }

                LocalNote localNotePump = LocalNote.Create(_loginManager.LogedInUser.Email, noteHeader, summaryDeliveryNoteDetail: summaryNote, detailInformation: detailNote, deliveryNotes: localConcreteNotes.ToList());
                localNotePump.IsPumpNote = true;

                result += await AddOrUpdate(dependentNotesFromDatabase, localNotePump);

                LoadFilesToDeliveryNotes(localNotePump).SafeFireAndForget();
            }

            return result;
        }

        /// <summary>
        /// Fills note.Pdf on the in-memory note. The stored file is read first. The backend request
        /// then gets the backend note id, plus the stored object's GetHashCode value when a file
        /// exists. Each await replaces note.Pdf with the newer result, null included.
        /// </summary>
        private async Task LoadFilesToDeliveryNotes(LocalNote note)
        {
            note.Pdf = await ContentManager.Instance.GetFileFromRepository(note.Id);

            if (note.Pdf != null)
            {
                note.Pdf = await ContentManager.Instance.GetFileFromBackend(note.DeliveryNote.Id, note.Pdf.GetHashCode());
            }
            else
            {
                note.Pdf = await ContentManager.Instance.GetFileFromBackend(note.DeliveryNote.Id);
            }
        }

        /// <summary>
        /// Inserts the note when nothing is stored. Otherwise it calls
        /// SetAllLocalNoteInfosTo(false) on the incoming note and updates only when
        /// EqualsInternally reports a difference. Returns the repository's row count; an exception
        /// is logged and yields 0, so a failing note does not stop the caller's loop.
        /// </summary>
        private async Task<int> AddOrUpdate(LocalNote existingNoteFromDb, LocalNote localNote)
        {
            int result = 0;

            try
            {
                if (existingNoteFromDb == null)
                {
                    result += await _noteRepository.InsertAsync(localNote);
                    return result;
                }

                localNote.SetAllLocalNoteInfosTo(false);

                if (!existingNoteFromDb.EqualsInternally(localNote))
                {
                    result += await _noteRepository.UpdateAsync(localNote);
                }
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(AddOrUpdate));
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<string> GetPdfFileFromBackendAsync(long pdfId)
        {
            // Returns null without a request when offline or when the backend is marked as
            // unavailable.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return null;
            }

            return await _manager.GetPdfFileFromBackendAsync(pdfId);
        }

        /// <inheritdoc />
        public async Task<bool> SynchronizePdfFromBackendAsync(int fileId, int noteId)
        {
            // Downloads a PDF by backend file id and stores it. Every path returns true, including
            // offline, an empty answer and a storage failure, so the result carries no status.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return true;
            }

            string pdfString = await _manager.GetPdfFileFromBackendAsync(fileId);
            // The answer is parsed with the serialize provider, and the database lookup below runs
            // before the null check.
            DeliveryNotePdfDto fileFromBackend = _SerializeProvider.DeserializeObject<DeliveryNotePdfDto>(pdfString);

            var dbValue = await _fileRepository.GetDeliveryNoteFilesByBackendFileIdAsync(fileId);

            if (fileFromBackend == null)
            {
                return true;
            }

            int deliveryNoteId = noteId;

            try
            {
                // An existing row for this file id keeps its own DeliveryNoteId, and noteId is
                // used only for a new row. Example: file 7 stored under note 3 and called with
                // noteId 5 is updated under note 3, and PdfChanged reports 3.
                if (dbValue != null)
                {
                    deliveryNoteId = dbValue.DeliveryNoteId;
                    await _fileRepository.UpdateAsync(fileFromBackend.ToModel(dbValue.DeliveryNoteId));
                }
                else
                {
                    await _fileRepository.InsertAsync(fileFromBackend.ToModel(noteId));
                }

                PdfChanged?.Invoke(this, deliveryNoteId);
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(SynchronizePdfFromBackendAsync));
            }

            return true;
        }

        /// <inheritdoc />
        public async Task<bool> SynchronizePdfFromBackendAsync(int deliveryNoteId, long hashCode = 0)
        {
            // Follows the same flow as the file-id overload but is keyed by delivery note id. The
            // hash code, 0 by default, goes to the backend with the request, and every path
            // returns true.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return true;
            }

            var fileFromBackend = await _manager.GetFileFromBackendAsync(deliveryNoteId, hashCode);

            var dbValue = await _fileRepository.GetDeliveryNoteFilesAsync(deliveryNoteId);

            if (fileFromBackend == null)
            {
                return true;
            }

            try
            {
                if (dbValue != null)
                {
                    await _fileRepository.UpdateAsync(fileFromBackend.ToModel(deliveryNoteId));
                }
                else
                {
                    await _fileRepository.InsertAsync(fileFromBackend.ToModel(deliveryNoteId));
                }

                PdfChanged?.Invoke(this, deliveryNoteId);
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(SynchronizePdfFromBackendAsync));
            }

            return true;
        }

        #region Activities

        public async Task<bool> SynchronizeActivitiesToBackendAsync(long noteId, List<LocalNoteActivity> data)
        {
            // Sends all activities of one note as one array. A null list returns true without a
            // request, and an empty list still sends an empty array. Any exception is logged and
            // turns into false.
            if (data == null)
            {
                return true;
            }

            try
            {
                MagicLogger.Instance.LogInfo($"SynchronizeActivitiesToBackendAsync to Backend - for NoteId {noteId}",
                    nameof(SynchronizeActivitiesToBackendAsync)).SafeFireAndForget(false);
                await _manager.SynchronizeActivitiesToBackendAsync(noteId, data.Select(x => x.ToActivityModel()).ToArray());
                return true;
            }
            catch (Exception e)
            {
                e.LogError(e.ToString());

                return false;
            }
        }


        /// <inheritdoc />
        public async Task<bool> SynchronizeActivitiesFromBackendAsync()
        {
            // Fetches the activity-template changes relative to the local list and applies them.
            // Each action carries one template to insert, update or delete, and action types other
            // than these three are ignored. The repository counts are summed, and
            // ActivitiesChanged is raised once, on the calling thread, if any row changed. true
            // means the backend answered, whether or not anything changed.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return false;
            }

            List<SmallNoteDto> localArticles = await _activityTemplateRepository.GetSmallArticlesAsync();

            List<ArticleActionDto<ArticleActivityDto>> template = await _manager.GetAllMissingActivities(localArticles);

            if (template == null)
            {
                return false;
            }

            int result = 0;

            foreach (ArticleActionDto<ArticleActivityDto> activity in template)
            {
                int insertResult;

                if (activity.ActionType == ActionType.Insert)
                {
                    insertResult = await _activityTemplateRepository.InsertAsync(activity.Article);
                    result += insertResult;
                }

                if (activity.ActionType == ActionType.Update)
                {
                    insertResult = await _activityTemplateRepository.UpdateAsync(activity.Article);
                    result += insertResult;
                }

                if (activity.ActionType == ActionType.Delete)
                {
                    insertResult = await _activityTemplateRepository.DeleteAsync(activity.Article);
                    result += insertResult;
                }
            }

            {
                // Example: an insert returning 1 and a delete returning 0 give a result of 1, so
                // the event fires.
                if (result > 0)
                {
                    ActivitiesChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            return true;
        }

        #endregion

        #region Comments

        /// <inheritdoc />
        public async Task<bool> SynchronizeCommentsFromBackendAsync()
        {
            // Mirrors the backend's comment templates into the local table. A backend entry is
            // updated when a saved entry has the same OriginalId and NoteType, and inserted
            // otherwise. Saved entries whose OriginalId is missing from the backend list are
            // deleted.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return false;
            }

            List<CommentTemplateDto> backendComments = await _manager.GetAllCommentsAsync();
            // The saved list is read before the backend answer is checked for null and before any
            // write, so matching and removal both work on the state from before this sync.
            List<LocalCommentTemplate> savedComments = await _commentRepository.GetAllAsync();

            if (backendComments == null)
            {
                return false;
            }

            foreach (var backendComment in backendComments)
            {
                if (savedComments.FirstOrDefault(x => x.OriginalId == backendComment.Id && x.NoteType == backendComment.NoteType) != null)
                {
                    await _commentRepository.UpdateAsync(backendComment);
                }
                else
                {
                    await _commentRepository.InsertAsync(backendComment);
                }
            }

            var backendCommentIds = backendComments.Select(x => x.Id);
            // Removal compares ids only, not NoteType. Example: backend ids 1 and 2 with saved
            // OriginalIds 1 and 3, all of one type, update 1, insert 2 and delete 3.
            var commentsToRemove = savedComments.Select(x => x.OriginalId).Where(x => !backendCommentIds.Contains(x));

            await _commentRepository.DeleteAllAsync(x => commentsToRemove.Contains(x.OriginalId));

            return true;
        }

        #endregion

        #region PriceSupplements

        public async Task<bool> SynchronizeSkipToBackendAsync(long noteId, List<LocalNotePriceSupplement> data)
        {
            // Sends the given skip articles of one note as one array. A null list returns true
            // without a request, and an exception is logged and returns false.
            if (data == null)
            {
                return true;
            }

            try
            {
                MagicLogger.Instance.LogInfo($"SynchronizeSkipArticlesToBackendAsync to Backend - for NoteId {noteId}",
                    nameof(SynchronizeSkipToBackendAsync)).SafeFireAndForget(false);
                await _manager.SynchronizeSkipArticlesToBackendAsync(noteId, data.Select(x => x.ToSkipDto()).ToArray());
                return true;
            }
            catch (Exception e)
            {
                e.LogError(e.ToString());

                return false;
            }
        }

        public async Task<bool> SynchronizeSkipsFromBackendAsync()
        {
            // Follows the same flow as the activity templates, applied to the skip templates and
            // reported through SkipTemplatesChanged.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return false;
            }

            List<SmallNoteDto> localArticles = await _skipTemplateRepository.GetSmallArticlesAsync();

            List<ArticleActionDto> template =
                await _manager.GetAllMissingSkipArticles(localArticles);

            if (template == null)
            {
                return false;
            }

            int result = 0;

            foreach (ArticleActionDto skip in template)
            {
                int tempResult;
                if (skip.ActionType == ActionType.Insert)
                {
                    tempResult = await _skipTemplateRepository.InsertAsync(skip.Article);
                    result += tempResult;
                }

                if (skip.ActionType == ActionType.Update)
                {
                    tempResult = await _skipTemplateRepository.UpdateAsync(skip.Article);
                    result += tempResult;
                }

                if (skip.ActionType == ActionType.Delete)
                {
                    tempResult = await _skipTemplateRepository.DeleteAsync(skip.Article);
                    result += tempResult;
                }
            }

            {
                // Raised only when at least one insert, update or delete reported a changed row.
                if (result > 0)
                {
                    SkipTemplatesChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            return true;
        }

        public async Task<bool> SynchronizeSurchargeToBackendAsync(long noteId, List<LocalNotePriceSupplement> data)
        {
            // Splits the note's supplements by type. All non-skip ones go to the price-supplement
            // endpoint, even as an empty array. Skip articles go through
            // SynchronizeSkipToBackendAsync only when there are any. Example: three supplements,
            // one of them a skip article, send two as price supplements and one as a skip article.
            if (data == null)
            {
                return true;
            }

            try
            {
                MagicLogger.Instance.LogInfo($"SynchronizeSurchargesToBackendAsync to Backend - for NoteId {noteId}",
                    nameof(SynchronizeSurchargeToBackendAsync)).SafeFireAndForget(false);
                await _manager.SynchronizePriceSupplementsToBackendAsync(noteId, data.Where(x => x.Type != ArticleType.SkipArticle).Select(x => x.ToModel()).ToArray());

                var dataSkip = data.Where(x => x.Type == ArticleType.SkipArticle).ToList();
                if (dataSkip.Any())
                {
                    // That call catches its own errors and returns false, which is ignored here,
                    // so this method still returns true.
                    await SynchronizeSkipToBackendAsync(noteId, dataSkip);
                }

                return true;
            }
            catch (Exception e)
            {
                e.LogError(e.ToString());

                return false;
            }
        }

        public async Task<bool> SynchronizeSurchargesFromBackendAsync()
        {
            // Follows the same flow as the activity templates, applied to the price-supplement
            // templates and reported through PriceSupplementsChanged.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return false;
            }

            List<SmallNoteDto> localArticles = await _priceSupplementTemplateRepository.GetSmallArticlesAsync();

            List<ArticleActionDto> template =
                await _manager.GetAllMissingPriceSupplements(localArticles);

            if (template == null)
            {
                return false;
            }

            int result = 0;

            foreach (ArticleActionDto priceSupplements in template)
            {
                int tempResult;
                if (priceSupplements.ActionType == ActionType.Insert)
                {
                    tempResult = await _priceSupplementTemplateRepository.InsertAsync(priceSupplements.Article);
                    result += tempResult;
                }

                if (priceSupplements.ActionType == ActionType.Update)
                {
                    tempResult = await _priceSupplementTemplateRepository.UpdateAsync(priceSupplements.Article);
                    result += tempResult;
                }

                if (priceSupplements.ActionType == ActionType.Delete)
                {
                    tempResult = await _priceSupplementTemplateRepository.DeleteAsync(priceSupplements.Article);
                    result += tempResult;
                }
            }

            {
                if (result > 0)
                {
                    PriceSupplementsChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            return true;
        }

        #endregion

        #region TransportOrders

        public async Task<List<TransportOrderModel>> CheckForTransportOrdersAsync(string userMail, string customerSystemId)
        {
            // Returns an empty list when offline or when the request throws; otherwise the
            // manager's answer is returned as it is, null included.
            List<TransportOrderModel> transportOrders = new List<TransportOrderModel>();

            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return transportOrders;
            }

            try
            {
                transportOrders = await _manager.CheckForTransportOrdersAsync(userMail, customerSystemId);


            }
            catch (Exception ex)
            {
                MagicLogger.Instance.LogWarn(userMail, ex.Message);
            }

            return transportOrders;
        }

        public async Task<ApiResponse> TriggerTransportOrderCreationAsync(TransportOrderModel model)
        {
            // Without a connection or backend, no request is made and an error response with
            // status 412 is returned; otherwise the manager's response is passed through.
            if (!_connectionManager.IsConnectedToInternet || !_loginManager.IsBackendAvailable)
            {
                return new ApiResponse { IsError = true, StatusCode = 412, Message = "ErrorTransportOrderCreation" }; //Transport Order couldn't be created
            }

            return await _manager.TriggerTransportOrderCreationAsync(model);
        }

        #endregion
    }
}

/*
 * Keeps one local database file per kind of data (notes, PDF files, surcharges, activities,
 * comments, attachments, skip templates) and serves reads and writes on them, either straight
 * through its repositories or through a SynchronizationManager that talks to the backend. The
 * lazily created singleton builds every repository first and then hands them all to the
 * SynchronizationManager, so the sync code and the local queries here work on the same repository
 * instances. Events raised by the SynchronizationManager are re-raised from this class, so the UI
 * can subscribe in one place. The transport order methods select notes by DayOrderNo and then
 * filter gravel notes by production date, construction site and vehicle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Repository;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.Serializers;
using services.obreto.main.serializeProvider;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class ContentManager : IContentManager
    {
        /// <summary>
        /// Each repository gets its own database file named by one of these constants;
        /// GetDBFilePath turns the name into a full path, or into an in-memory database when
        /// UseInMemoryDB is set.
        /// </summary>
        public static string DATABASE_NAME = "FenronixDl.ddb";

        private static string FILES_DATABASE_NAME = "FenronixFiles.ddb";

        public static string PRICE_SUPPLEMENTS_DATABASE_NAME = "PriceSupplementsTemplates.ddb";

        public static string PRICE_SUPPLEMENTS_FOR_NOTES_DATABASE_NAME = "PriceSupplementsForNotes.ddb";

        private static string ATTACHMENTS_DATABASE_NAME = "FenronixAttachments.ddb";

        public static string COMMENT_DATABASE_NAME = "FenronixComments.ddb";

        public static string ACTIVITY_DATABASE_NAME = "Activities.ddb";

        public static string ACTIVITY_FOR_NOTES_DATABASE_NAME = "ActivitiesForNotes.ddb";

        public static string SKIPS_DATABASE_NAME = "SkipsTemplates.ddb";

        private ActivityTemplateRepository _activityRepository;

        private DeliveryNoteActivityRepository _deliveryNoteActivityRepository;

        private LocalNoteAttachmentRepository _AttachmentsRepository;

        private CommentRepository _CommentRepository;

        /// <summary>
        /// Created on the first read of Instance; the private constructor keeps other code from
        /// building a second set of repositories.
        /// </summary>
        private static ContentManager _Instance;

        private readonly NoteRepository _NoteRepository;

        private readonly SynchronizationManager _SynchronizationManager;

        private readonly ISerializeProvider _SerializeProvider;

        private NoteFileRepository _FileRepository;

        private DeliveryNoteSurchargeRepository _deliveryNoteSurchargeRepository;

        private PriceSurchargeRepository _priceSurchargeRepository;

        private SkipTemplateRepository _skipTemplateRepository;

        public event EventHandler<int> PdfChanged;

        /// <summary>
        /// Carries the WorkType (Finished or Ongoing) of the note list whose contents changed, so
        /// listeners can refresh only that list.
        /// </summary>
        public EventHandler<WorkType> DataChanged;

        public event EventHandler<NoteChangedEventArgs> NoteChanged;

        public event EventHandler<int> AttachmentChanged;

        public event EventHandler SkipTemplatesChanged;

        public event EventHandler<NewDependentNoteEventArgs> NewDependentNote;

        /// <summary>
        /// Activity templates and the activities attached to single notes live in two separate
        /// database files.
        /// </summary>
        private void InitActivityRepos()
        {
            _activityRepository = new ActivityTemplateRepository(GetDBFilePath(ACTIVITY_DATABASE_NAME));
            _deliveryNoteActivityRepository = new DeliveryNoteActivityRepository(GetDBFilePath(ACTIVITY_FOR_NOTES_DATABASE_NAME));
        }

        /// <summary>
        /// A non-empty selectedList works as an exclusion list matched on OriginalId: with [3, 5]
        /// every template comes back except those whose OriginalId is 3 or 5. A null or empty list
        /// returns every template.
        /// </summary>
        public async Task<List<ActivityTemplate>> GetActivityTemplatesFromDatabase(List<int>? selectedList = null)
        {
            if (selectedList == null || selectedList.Count <= 0)
            {
                return await _activityRepository.QueryAsync(x => true);
            }
            else
            {
                return await _activityRepository.QueryAsync(x => !selectedList.Contains(x.OriginalId));
            }
        }

        public async Task<int> UpdateActivity(LocalNoteActivity localNoteActivity)
        {
            return await _deliveryNoteActivityRepository.UpdateAsync(localNoteActivity);
        }

        public async Task<int> DeleteActivity(LocalNoteActivity localNoteActivity)
        {
            return await _deliveryNoteActivityRepository.DeleteAsync(localNoteActivity);
        }

        /// <summary>
        /// Reconciles the stored activities of one note with newList. Each stored activity is
        /// updated from the newList entry with the same Id, or deleted when newList has no such Id;
        /// afterwards only entries with Id &lt;= 0 are inserted. Example: stored Ids {1, 2} and
        /// newList Ids {1, 0} give one update (1), one delete (2) and one insert. An entry in
        /// newList with a positive Id that is not stored is neither updated nor inserted. The
        /// result is the sum of the row counts the repository reports.
        /// </summary>
        public async Task<int> UpdateActivity(long deliveryNoteId, List<LocalNoteActivity> newList)
        {
            int result = 0;
            // Loaded before any change, so activities inserted in the second loop are not visited
            // by the first.
            var oldList = await GetAllActivitiesForNoteWithAsync(deliveryNoteId);
            foreach (var activity in oldList)
            {
                var newActivity = newList.FirstOrDefault(x => x.Id == activity.Id);
                if (newActivity == null)
                {
                    result += await _deliveryNoteActivityRepository.DeleteAsync(activity);
                    continue;
                }

                result += await _deliveryNoteActivityRepository.UpdateAsync(newActivity);
            }

            // Only entries still without a database Id count as new.
            foreach (var activity in newList.Where(x => x.Id <= 0))
            {
                result += await _deliveryNoteActivityRepository.InsertAsync(activity);
            }

            return result;
        }

        public async Task<List<LocalNoteActivity>> GetAllActivitiesForNoteWithAsync(long deliveryNoteId)
        {
            return await _deliveryNoteActivityRepository.QueryAsyncInternal(x => x.DeliveryNoteId == deliveryNoteId);
        }

        /// <summary>
        /// Synchronous form of GetAllActivitiesForNoteWithAsync: it waits on the async query with
        /// .Result, so the calling thread is blocked until the query finishes.
        /// </summary>
        public List<LocalNoteActivity> GetAllActivitiesForNoteWith(long deliveryNoteId)
        {
            return _deliveryNoteActivityRepository
                   .Table.Where(x => x.DeliveryNoteId == deliveryNoteId).ToListAsync().Result;
        }

        public async Task<LocalNoteAttachment> GetLocalNoteAttachmentFromDatabaseAsync(int attachmentId)
        {
            return await _AttachmentsRepository.GetLocalNoteAttachmentByAttachmentIdAsync(attachmentId);
        }

        public async Task<List<LocalNoteAttachment>> GetAllLocalNoteAttachmentsForNoteWithIdFromDatabaseAsync(int deliveryNoteId)
        {
            return await _AttachmentsRepository.GetLocalNoteAttachmentsByDeliveryNoteIdAsync(deliveryNoteId);
        }

        public async Task<int> AddLocalNoteAttachmentToRepositoryAsync(LocalNoteAttachment localNoteAttachment)
        {
            return await _AttachmentsRepository.InsertAsync(localNoteAttachment);
        }

        public async Task<int> DeleteLocalNoteAttachmentFromRepositoryAsync(LocalNoteAttachment localNoteAttachment)
        {
            return await _AttachmentsRepository.DeleteAsync(localNoteAttachment);
        }

        private void InitAttachmentRepos()
        {
            var dbFile = GetDBFilePath(ATTACHMENTS_DATABASE_NAME);
            _AttachmentsRepository = new LocalNoteAttachmentRepository(dbFile);
        }

        /// <summary>
        /// Only forwards to the SynchronizationManager; the local attachment row is removed
        /// separately through DeleteLocalNoteAttachmentFromRepositoryAsync.
        /// </summary>
        public async Task DeleteAttachmentFromBackend(LocalNoteAttachment attachment)
        {
            await _SynchronizationManager.DeleteAttachmentFromBackend(attachment);
        }

        private void InitFCommentRepos()
        {
            _CommentRepository = new CommentRepository(GetDBFilePath(COMMENT_DATABASE_NAME));
        }

        public async Task<List<LocalCommentTemplate>> GetAllCommentsAsync()
        {
            return await _CommentRepository.GetAllAsync();
        }

        /// <summary>
        /// Inserts the comments one at a time and adds up the row counts; an empty list gives 0.
        /// </summary>
        public async Task<int> InsertCommentsAsync(List<CommentTemplateDto> comments)
        {
            var result = 0;
            foreach (CommentTemplateDto comment in comments)
            {
                result += await _CommentRepository.InsertAsync(comment);
            }

            return result;
        }

        /// <summary>
        /// The order matters: every Init call must run before the SynchronizationManager is built,
        /// because its constructor receives the repository fields, which are still null until then.
        /// </summary>
        private ContentManager()
        {
            InitFileRepos();
            InitActivityRepos();
            InitPriceSupplementRepos();
            InitFCommentRepos();
            InitAttachmentRepos();
            InitSkipsRepos();
            _NoteRepository = new NoteRepository(GetDBFilePath(DATABASE_NAME));
            // The same protobuf provider is passed to the SynchronizationManager and used by
            // GetFileFromBackend(long) to read PDF responses.
            _SerializeProvider = new ProtoBufSerializeProvider();
            _SynchronizationManager = new SynchronizationManager(_NoteRepository, _CommentRepository, _FileRepository, App.Manager, ConnectionManager.Instance, App.LoginManager,
                                                                 _priceSurchargeRepository, _deliveryNoteSurchargeRepository, _SerializeProvider, _activityRepository,
                                                                 _deliveryNoteActivityRepository, _AttachmentsRepository, _skipTemplateRepository);
            // Each lambda reads the matching event of this class when it fires, so handlers added
            // after construction still receive it. The original sender s is passed on, so handlers
            // see the SynchronizationManager as sender, not this class.
            _SynchronizationManager.NoteChanged += (s, e) => NoteChanged?.Invoke(s, e);
            _SynchronizationManager.DataChanged += (s, e) => DataChanged?.Invoke(s, e);
            _SynchronizationManager.PdfChanged += (s, e) => PdfChanged?.Invoke(s, e);
            _SynchronizationManager.AttachmentChanged += (s, e) => AttachmentChanged?.Invoke(s, e);
            _SynchronizationManager.SkipTemplatesChanged += (s, e) => SkipTemplatesChanged?.Invoke(s, e);
        }

        /// <summary>
        /// The first read runs the constructor, which opens every repository, so UseInMemoryDB has
        /// to be set before that read to have any effect.
        /// </summary>
        public static ContentManager Instance => _Instance ?? (_Instance = new ContentManager());

        /// <summary>
        /// Passes the note, file, per-note surcharge, activity template, attachment and skip
        /// repositories to the AppManager, which decides whether local data has to be removed after
        /// an update.
        /// </summary>
        public async Task CheckIfNeedToReorganize(AppManager appManager)
        {
            await appManager.DeleteLocalDataOnFirstStartAfterUpdate(_NoteRepository, _FileRepository, _deliveryNoteSurchargeRepository, 
                                                                    _activityRepository, _AttachmentsRepository, _skipTemplateRepository);
        }

        public async Task DeleteLocalDataStore(AppManager appManager)
        {
            await appManager.DeleteLocalDataStore(_NoteRepository, _FileRepository, _deliveryNoteSurchargeRepository, _activityRepository, _AttachmentsRepository, _skipTemplateRepository);
        }

        /// <summary>
        /// ConfigureAwait(false) lets the code after the await continue off the caller's
        /// synchronization context, so callers must not touch UI objects after this call without
        /// switching back.
        /// </summary>
        public async Task<bool> SynchronizeDataToBackendAsync()
        {
            return await _SynchronizationManager.SynchronizeDataToBackendAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Reference data is pulled first (surcharge templates, activity templates, skip
        /// templates), then missing attachments, and only then the notes themselves. When the
        /// attachment step reports a change, AttachmentChanged is raised for every note in
        /// smallNotes, not only for notes that got new attachments. The note sync gets
        /// WorkType.Finished when isMarkedAsDone is set and WorkType.Ongoing otherwise.
        /// </summary>
        public async Task<SynchronizationResult> SynchronizeDataFromBackendAsync(SmallNoteDto[] smallNotes, bool isMarkedAsDone, string mailAddress)
        {
            await _SynchronizationManager.SynchronizeSurchargesFromBackendAsync();
            await _SynchronizationManager.SynchronizeActivitiesFromBackendAsync();
            await _SynchronizationManager.SynchronizeSkipsFromBackendAsync();

            if (await _SynchronizationManager.SynchronizeMissingAttachmentsFromBackend(smallNotes))
            {
                foreach (var note in smallNotes)
                {
                    AttachmentChanged?.Invoke(this, note.AppDatabaseId);
                }
            }

            return await _SynchronizationManager.SynchronizationDataAsync(smallNotes, isMarkedAsDone ? WorkType.Finished : WorkType.Ongoing, mailAddress);
        }

        /// <summary>
        /// Loads the notes of one user, then looks up a stored PDF for each note by its Id, which
        /// is one file query per note. Notes without a stored file get a null Pdf.
        /// </summary>
        public async Task<IEnumerable<LocalNote>> GetDeliveryNoteFromDatabaseAsync(string email, bool onlyMarkedAsDone)
        {
            List<LocalNote> allLocalNotes = await _NoteRepository.GetAllDeliveryNotesAsync(email, onlyMarkedAsDone);
            foreach (LocalNote note in allLocalNotes)
            {
                LocalNoteFile noteFile = await _FileRepository.GetDeliveryNoteFilesByFileIdAsync(note.Id);
                note.Pdf = noteFile?.ToDto();
            }
            return allLocalNotes;
        }
        public async Task<LocalNote?> GetDeliveryNoteFromDatabaseAsync(int noteId)
        {
            return await _NoteRepository.GetDeliveryNotesAsync(noteId);
        }
        /// <summary>
        /// Unlike the overloads below, this one raises no DataChanged event.
        /// </summary>
        public async Task<int> UpdateLocalNote(LocalNote localNote)
        {
            return await _NoteRepository.UpdateLocalNoteInDatabase(localNote);
        }
        /// <summary>
        /// After the write, DataChanged reports Finished or Ongoing depending on the note's
        /// IsMarkedAsDone, so listeners refresh the list the note now belongs to.
        /// </summary>
        public async Task<int> UpdateLocalNote(LocalNote localNote, DeliveryNoteDetailDto detail, List<LocalNotePriceSupplement> priceSupplements, bool signCollective = false)
        {
            int result = await _NoteRepository.UpdateLocalNoteInDatabase(localNote, detail, priceSupplements, signCollective);
            DataChanged?.Invoke(this, localNote.IsMarkedAsDone ? WorkType.Finished : WorkType.Ongoing);
            return result;
        }

        /// <summary>
        /// Writes the main note together with the collection of self-collector notes in one
        /// repository call, then raises DataChanged for the main note's state only.
        /// </summary>
        public async Task<int> UpdateLocalNotes(LocalNote localNote, DeliveryNoteDetailDto detail, List<LocalNotePriceSupplement> priceSupplements, List<LocalNote> selfCollectorNoteCollection)
        {
            int result = await _NoteRepository.UpdateLocalNoteInDatabase(localNote, detail, priceSupplements, selfCollectorNoteCollection);
            DataChanged?.Invoke(this, localNote.IsMarkedAsDone ? WorkType.Finished : WorkType.Ongoing);
            return result;
        }

        public async Task<int> UpdateLocalNote(LocalNote localNote, DeliveryNoteDetailDto detail, bool signedAll)
        {
            int result = await _NoteRepository.UpdateLocalNoteInDatabase(localNote, detail, signedAll);
            DataChanged?.Invoke(this, localNote.IsMarkedAsDone ? WorkType.Finished : WorkType.Ongoing);
            return result;
        }

        public async Task<bool> SynchronizeCommentsFromBackendAsync()
        {
            return await _SynchronizationManager.SynchronizeCommentsFromBackendAsync();
        }

        /// <summary>
        /// Wraps the master note Id and the new note in event args; nothing is stored here.
        /// </summary>
        public void RaiseNewDependentNoteEvent(int masterNoteId, LocalNote concreteNote)
        {
            NewDependentNote?.Invoke(this, new NewDependentNoteEventArgs()
            {
                MasterNoteId = masterNoteId,
                ConcreteNote = concreteNote
            });
        }

        /// <summary>
        /// When true, every repository built afterwards gets the SQLite in-memory path instead of a
        /// file.
        /// </summary>
        public static bool UseInMemoryDB { get; set; } = false;

        /// <summary>
        /// Virtual so a subclass can supply other paths. Example: DATABASE_NAME on a device becomes
        /// FileSystem.AppDataDirectory combined with "FenronixDl.ddb".
        /// </summary>
        protected virtual string GetDBFilePath(string filename)
        {
            if (UseInMemoryDB)
            {
                return ":memory:";
            }

            string path = "";

            // Xamarin.Essentials reports Unknown when it runs outside a supported device platform,
            // and FileSystem.AppDataDirectory is then not used; the local application data folder
            // of the .NET runtime is used instead.
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            else
            {
                path = FileSystem.AppDataDirectory;
            }

            return Path.Combine(path, filename);
        }

        private void InitFileRepos()
        {
            var dbFile = GetDBFilePath(FILES_DATABASE_NAME);
            _FileRepository = new NoteFileRepository(dbFile);
        }

        /// <summary>
        /// Downloads the PDF for the note into the local file repository; the bool comes from the
        /// SynchronizationManager.
        /// </summary>
        public async Task<bool> SynchronizeFileWithBackend(int pdfId, int noteId)
        {
            return await _SynchronizationManager.SynchronizePdfFromBackendAsync(pdfId, noteId);
        }

        public async Task<DeliveryNotePdfDto> GetFileFromRepository(int deliveryNoteId)
        {
            LocalNoteFile noteFile = await _FileRepository.GetDeliveryNoteFilesAsync(deliveryNoteId);
            return noteFile.ToDto();
        }

        /// <summary>
        /// Fetches the raw response body and decodes it here with the protobuf provider; nothing is
        /// written to the local file repository.
        /// </summary>
        public async Task<DeliveryNotePdfDto> GetFileFromBackend(long pdfId)
        {
            var responseBody = await _SynchronizationManager.GetPdfFileFromBackendAsync(pdfId);
            return _SerializeProvider.DeserializeObject<DeliveryNotePdfDto>(responseBody);
        }

        /// <summary>
        /// Asks the SynchronizationManager to sync the PDF into the local file repository first and
        /// then reads it back from there, so the returned DTO always comes from local storage.
        /// </summary>
        public async Task<DeliveryNotePdfDto> GetFileFromBackend(int deliveryNoteId, long hashCode = 0)
        {
            await _SynchronizationManager.SynchronizePdfFromBackendAsync(deliveryNoteId, hashCode);

            return await GetFileFromRepository(deliveryNoteId);
        }

        private void InitPriceSupplementRepos()
        {
            _priceSurchargeRepository = new PriceSurchargeRepository(GetDBFilePath(PRICE_SUPPLEMENTS_DATABASE_NAME));
            _deliveryNoteSurchargeRepository = new DeliveryNoteSurchargeRepository(GetDBFilePath(PRICE_SUPPLEMENTS_FOR_NOTES_DATABASE_NAME));
        }

        public async Task<bool> SynchronizeSurchargesFromBackend()
        {
            return await _SynchronizationManager.SynchronizeSurchargesFromBackendAsync();
        }

        public async Task<bool> SynchronizeActivitiesFromBackend()
        {
            return await _SynchronizationManager.SynchronizeActivitiesFromBackendAsync();
        }

        /// <summary>
        /// Same exclusion rule as GetActivityTemplatesFromDatabase: list entries are OriginalIds to
        /// leave out, and null or empty returns all templates.
        /// </summary>
        public async Task<List<PriceSupplementTemplate>> GetPriceSupplementsFromDatabase(List<int>? selectedList = null)
        {
            if (selectedList == null || selectedList.Count <= 0)
            {
                return await _priceSurchargeRepository.QueryAsync(x => true);
            }
            else
            {
                return await _priceSurchargeRepository.QueryAsync(x => !selectedList.Contains(x.OriginalId));
            }
        }

        /// <summary>
        /// Wraps the single supplement in a one-element list because the sync call takes a list per
        /// delivery note.
        /// </summary>
        public async Task SynchronizeSingleSurcharge(int deliveryNoteId, LocalNotePriceSupplement priceSupplement)
        {
            await _SynchronizationManager.SynchronizeSurchargeToBackendAsync(deliveryNoteId, new List<LocalNotePriceSupplement>()
            {
                priceSupplement
            });
        }

        public async Task<int> UpdateSurcharge(LocalNotePriceSupplement priceSupplement)
        {
            return await _deliveryNoteSurchargeRepository.UpdateAsync(priceSupplement);
        }

        public async Task<int> DeleteSurcharge(LocalNotePriceSupplement priceSupplement)
        {
            return await _deliveryNoteSurchargeRepository.DeleteAsync(priceSupplement);
        }

        /// <summary>
        /// Replaces instead of merging: every entry in oldList is deleted before any entry of
        /// newList is inserted. The result is the total of deleted plus inserted rows; for example,
        /// two old and three new entries give 5 when each call reports one row.
        /// </summary>
        public async Task<int> UpdateSurcharge(List<LocalNotePriceSupplement> newList, List<LocalNotePriceSupplement> oldList)
        {
            int result = 0;
            foreach (var priceSupplement in oldList)
            {
                result += await _deliveryNoteSurchargeRepository.DeleteAsync(priceSupplement);
            }

            foreach (var priceSupplement in newList)
            {
                result += await _deliveryNoteSurchargeRepository.InsertAsync(priceSupplement);
            }

            return result;
        }

        public async Task<List<LocalNotePriceSupplement>> GetAllSurchargesForNoteWith(long deliveryNoteId)
        {
            return await _deliveryNoteSurchargeRepository.QueryAsyncInternal(x => x.DeliveryNoteId == deliveryNoteId);
        }

        private void InitSkipsRepos()
        {
            _skipTemplateRepository = new SkipTemplateRepository(GetDBFilePath(SKIPS_DATABASE_NAME));
        }

        public async Task<bool> SynchronizeSkipsFromBackend()
        {
            return await _SynchronizationManager.SynchronizeSkipsFromBackendAsync();
        }

        /// <summary>
        /// Same exclusion rule on OriginalId as the other template queries.
        /// </summary>
        public async Task<List<SkipTemplate>> GetSkipTemplatesFromDatabase(List<int>? selectedList = null)
        {
            if (selectedList == null || selectedList.Count <= 0)
            {
                return await _skipTemplateRepository.QueryAsync(x => true);
            }
            else
            {
                return await _skipTemplateRepository.QueryAsync(x => !selectedList.Contains(x.OriginalId));
            }
        }

        public async Task<List<TransportOrderModel>> CheckForTransportOrdersAsync(string userMail, string customerSystemId)
        {
            return await _SynchronizationManager.CheckForTransportOrdersAsync(userMail, customerSystemId);
        }

        public async Task<ApiResponse> TriggerTransportOrderCreationAsync(TransportOrderModel model)
        {
            return await _SynchronizationManager.TriggerTransportOrderCreationAsync(model);
        }

        /// <summary>
        /// Counts the local notes whose DayOrderNo equals the order number. On a refresh with a
        /// non-empty IncludedTransportOrderNumbers list, the count comes from a second query over
        /// all included order numbers instead, and the first result is dropped.
        /// </summary>
        public async Task<int> GetTransportOrderCountAsync(TransportOrderModel order, bool isRefresh = false)
        {
            List<LocalNote> transportOrders = await _NoteRepository.QueryAsync(x => x.DayOrderNo.Equals(order.OrderNumber));

            if (isRefresh && order.IncludedTransportOrderNumbers is not null && order.IncludedTransportOrderNumbers.Any())
            {
                transportOrders = await _NoteRepository.QueryAsync(x => order.IncludedTransportOrderNumbers.Contains(x.DayOrderNo));
            }

            return transportOrders.Count;
        }

        /// <summary>
        /// Builds one summary for a transport order from local gravel notes. The header fields are
        /// taken from the first gravel note whose DayOrderNo equals the order number, before the
        /// date, site and vehicle filters run, while the counts only include notes that pass all of
        /// them. The method returns null when no gravel note carries the order number, even if
        /// includedTransportOrders selected other notes.
        /// </summary>
        public async Task<ViewModels.TransportOrderMaterialSummaryModel> GetTransportOrderMaterialCount(TransportOrderModel order, List<string> includedTransportOrders)
        {
            List<LocalNote> transportOrders = new List<LocalNote>();

            // With no included orders, only the notes of this order number are loaded; otherwise
            // notes of every included order number are loaded, but the loop below still keeps only
            // those of order.OrderNumber.
            if (includedTransportOrders is null || includedTransportOrders.Count == 0)
            {
                transportOrders = await _NoteRepository.QueryAsync(x => x.DayOrderNo.Equals(order.OrderNumber));
            }
            else
            {
                transportOrders = await _NoteRepository.QueryAsync(x => includedTransportOrders.Contains(x.DayOrderNo));
            }

            ViewModels.TransportOrderMaterialSummaryModel result = null;
            int counter = 0;
            double deliveredQuantity = 0;
            foreach (LocalNote transportOrder in transportOrders)
            {
                if (transportOrder.NoteType == DeliveryNoteType.Gravel && transportOrder.DayOrderNo == order.OrderNumber)
                {
                    if (result == null)
                    {
                        // First entry!
                        DateTime date = DateTime.Today;
                        // The times are the stored time spans added to midnight today: an arrival
                        // span of 8.5 hours gives today 08:30, and a missing span gives today
                        // 00:00.
                        result = new ViewModels.TransportOrderMaterialSummaryModel()
                        {
                            OrderFrom = date.AddMilliseconds(transportOrder.DeliveryNoteDetail?.ConstructionSiteArrivalDateTime?.TotalMilliseconds ?? 0),
                            OrderTil = date.AddMilliseconds(transportOrder.DeliveryNoteDetail?.ConstructionSiteDischargingDateTimeEnd?.TotalMilliseconds ?? 0),
                            DeliveryNoteNumber = transportOrder.DeliveryNote.No,
                            DeliveryNoteId = transportOrder.Id,
                            HaveInfo = transportOrder.HaveInfoText,
                            HavePriceSupplements = transportOrder.HavePriceSupplements,
                            HaveRecipientSignature = transportOrder.DeliveryNoteDetail?.RecipientSignature?.Length > 0,
                            NoteQuantityUnit = transportOrder.DeliveryNoteDetail?.QuantityUnit
                        };
                    }

                    if (transportOrder.DeliveryNoteDetail is not null)
                    {
                        // The production date has to equal the order's start date or its end date;
                        // for an order running from the 10th to the 12th, a note produced on the
                        // 11th matches neither and is skipped.
                        if (transportOrder.DeliveryNoteDetail.ProductionDateTime.Date != order.OrderFrom.Date && transportOrder.DeliveryNoteDetail.ProductionDateTime.Date != order.OrderTil.Date)
                        {
                            continue;
                        }

                        // Construction site and vehicle numbers are compared ignoring case.
                        if (transportOrder.DeliveryNoteDetail.ConstructionSiteNo.Equals(order.ConstructionSiteNo, StringComparison.OrdinalIgnoreCase) && transportOrder.DeliveryNoteDetail.VehicleNo.Equals(order.VehicleNo, StringComparison.OrdinalIgnoreCase))
                        {
                            // The material check is a case-insensitive substring test: the note's
                            // specification name has to appear inside the order's
                            // SortMaterialName. The plant name has to equal the unloading point
                            // text exactly, including case.
                            if (order.SortMaterialName.ToLower().Contains(transportOrder.DeliveryNoteDetail.ConcreteSpecificationName.ToLower()) && transportOrder.DeliveryNoteDetail.PlantName == order.UnloadingPointText)
                            {
                                // Counter counts matching deliveries; the quantity only adds up
                                // deliveries that have a value, so a matching note without a
                                // quantity raises the count but not the total.
                                counter++;
                                if (transportOrder.DeliveryNote.DeliveryQuantity.HasValue)
                                {
                                    deliveredQuantity += transportOrder.DeliveryNote.DeliveryQuantity.Value;
                                }
                            }
                        }
                    }
                }
            }

            if (result is null)
            {
                return result;
            }

            result.TransportOrderQuantity = counter;
            result.TransportDeliveryOrderQuantity = deliveredQuantity;

            return result;
        }

        /// <summary>
        /// Lists the gravel notes with details that match the order's start or end date,
        /// construction site and vehicle. Unlike GetTransportOrderMaterialCount, it does not check
        /// material, plant or DayOrderNo inside the loop, so with included orders, notes of every
        /// included order number can appear.
        /// </summary>
        public async Task<List<LocalNote>> GetTransportOrderDeliveryOverview(TransportOrderModel order, List<string> includedTransportOrders)
        {
            List<LocalNote> transportOrders = new List<LocalNote>();

            if (includedTransportOrders is null || includedTransportOrders.Count == 0)
            {
                transportOrders = await _NoteRepository.QueryAsync(x => x.DayOrderNo.Equals(order.OrderNumber));
            }
            else
            {
                transportOrders = await _NoteRepository.QueryAsync(x => includedTransportOrders.Contains(x.DayOrderNo));
            }

            var result = new List<LocalNote>();
            foreach (LocalNote transportOrder in transportOrders)
            {
                if (transportOrder.NoteType == DeliveryNoteType.Gravel && transportOrder.DeliveryNoteDetail is not null)
                {
                    // Same date rule as in the material summary: only the order's first and last
                    // day are compared.
                    if (transportOrder.DeliveryNoteDetail.ProductionDateTime.Date != order.OrderFrom.Date && transportOrder.DeliveryNoteDetail.ProductionDateTime.Date != order.OrderTil.Date)
                    {
                        continue;
                    }

                    if (transportOrder.DeliveryNoteDetail.ConstructionSiteNo.Equals(order.ConstructionSiteNo, StringComparison.OrdinalIgnoreCase) && transportOrder.DeliveryNoteDetail.VehicleNo.Equals(order.VehicleNo, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Add(transportOrder);
                    }
                }
            }

            return result;
        }
    }
}

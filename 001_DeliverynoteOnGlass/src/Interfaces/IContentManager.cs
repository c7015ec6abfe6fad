/*
 * Contract for the data layer behind delivery notes. It synchronises notes with the backend in
 * both directions and reads and writes local data for notes, comment templates, PDFs, activities,
 * price supplements, attachments, transport orders and skip templates. Most update, insert and
 * delete calls return an int. Events tell subscribers about new dependent notes, PDF changes, note
 * changes and changed skip templates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Args;
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IContentManager
    {
        event EventHandler<NewDependentNoteEventArgs> NewDependentNote;

        event EventHandler<int> PdfChanged;

        event EventHandler<NoteChangedEventArgs> NoteChanged;
        event EventHandler SkipTemplatesChanged;

        Task<bool> SynchronizeDataToBackendAsync();

        /// <summary>
        /// The SynchronizationResult tells the caller whether data changed, nothing changed, no
        /// data was available, an exception occurred, or the call was cancelled because a
        /// synchronisation was already running.
        /// </summary>
        Task<SynchronizationResult> SynchronizeDataFromBackendAsync(SmallNoteDto[] smallNotes, bool isMarkedAsDone,string mailAddress);

        /// <summary>
        /// Returns all notes for a mail address, optionally only those marked as done; the int
        /// overload fetches one note by id.
        /// </summary>
        Task<IEnumerable<LocalNote>> GetDeliveryNoteFromDatabaseAsync(string email, bool onlyMarkedAsDone);

        Task<LocalNote> GetDeliveryNoteFromDatabaseAsync(int noteId);

        /// <summary>
        /// The overloads take the note alone; the note with its detail and price supplements,
        /// optionally signing collectively; the same plus a list of self-collector notes; or the
        /// note with its detail and a signed-all flag.
        /// </summary>
        Task<int> UpdateLocalNote(LocalNote localNote);

        Task<int> UpdateLocalNote(LocalNote localNote, DeliveryNoteDetailDto detail, List<LocalNotePriceSupplement> priceSupplements, bool signCollective = false);

        Task<int> UpdateLocalNotes(LocalNote localNote, DeliveryNoteDetailDto detail, List<LocalNotePriceSupplement> priceSupplements, List<LocalNote> selfCollectorNoteCollection);

        Task<int> UpdateLocalNote(LocalNote localNote, DeliveryNoteDetailDto detail, bool signedAll);

        Task<List<LocalCommentTemplate>> GetAllCommentsAsync();

        Task<int> InsertCommentsAsync(List<CommentTemplateDto> comments);

        /// <summary>
        /// There are two PDF sources: the repository, keyed by delivery note id (int), and the
        /// backend, keyed by PDF id (long).
        /// </summary>
        Task<DeliveryNotePdfDto> GetFileFromRepository(int deliveryNoteId);

        Task<DeliveryNotePdfDto> GetFileFromBackend(long pdfId);

        Task DeleteLocalDataStore(AppManager appManager);

        Task<List<ActivityTemplate>> GetActivityTemplatesFromDatabase(List<int> selectedList = null);
        
        /// <summary>
        /// Asynchronous and synchronous forms of the same lookup by note id.
        /// </summary>
        Task<List<LocalNoteActivity>> GetAllActivitiesForNoteWithAsync(long deliveryNoteId);

        List<LocalNoteActivity> GetAllActivitiesForNoteWith(long deliveryNoteId);

        Task<int> UpdateActivity(long deliveryNoteId, List<LocalNoteActivity> newList);

        Task<int> DeleteActivity(LocalNoteActivity localNoteActivity);

        Task<List<PriceSupplementTemplate>> GetPriceSupplementsFromDatabase(List<int> selectedList = null);

        Task SynchronizeSingleSurcharge(int deliveryNoteId, LocalNotePriceSupplement priceSupplement);

        Task<int> UpdateSurcharge(LocalNotePriceSupplement priceSupplement);

        /// <summary>
        /// Takes both the new and the old list of supplements for one update.
        /// </summary>
        Task<int> UpdateSurcharge(List<LocalNotePriceSupplement> newList, List<LocalNotePriceSupplement> oldList);

        Task<List<LocalNotePriceSupplement>> GetAllSurchargesForNoteWith(long deliveryNoteId);
        
        Task<int> DeleteSurcharge(LocalNotePriceSupplement priceSupplement);

        Task<LocalNoteAttachment> GetLocalNoteAttachmentFromDatabaseAsync(int attachmentId);

        Task<List<LocalNoteAttachment>> GetAllLocalNoteAttachmentsForNoteWithIdFromDatabaseAsync(int deliveryNoteId);

        Task<int> AddLocalNoteAttachmentToRepositoryAsync(LocalNoteAttachment localNoteAttachment);

        Task<int> DeleteLocalNoteAttachmentFromRepositoryAsync(LocalNoteAttachment localNoteAttachment);

        Task<List<TransportOrderModel>> CheckForTransportOrdersAsync(string userMail,string customerSystemId);

        Task<ApiResponse> TriggerTransportOrderCreationAsync(TransportOrderModel model); 

        Task<int> GetTransportOrderCountAsync(TransportOrderModel order,bool isRefresh = false);

        /// <summary>
        /// This method and GetTransportOrderDeliveryOverview both narrow an order by a list of
        /// included transport order strings.
        /// </summary>
        Task<TransportOrderMaterialSummaryModel> GetTransportOrderMaterialCount(TransportOrderModel order,List<string> includedTransportOrders);
        
        Task<List<SkipTemplate>> GetSkipTemplatesFromDatabase(List<int> selectedList = null);

        Task DeleteAttachmentFromBackend(LocalNoteAttachment attachment);
        
        Task<bool> SynchronizeSkipsFromBackend();
        
        Task<List<LocalNote>> GetTransportOrderDeliveryOverview(TransportOrderModel order,List<string> includedTransportOrders);
    }
}

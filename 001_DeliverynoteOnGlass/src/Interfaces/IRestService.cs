/*
 * Declares the asynchronous operations the app needs from a remote service: listing and loading
 * delivery notes, updating them, logging in and refreshing tokens, and syncing surcharges,
 * activities, skip articles, attachments and transport orders in both directions. Every operation
 * returns a Task, so callers await each one. The RefreshTokenExceeds event is the one member that
 * is not a call, so consumers subscribe to it to react outside the request they made.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using DeliverynoteOnGlass.Dtos;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;


namespace DeliverynoteOnGlass.Interfaces
{
    public interface IRestService
    {
        /// <summary>
        /// Uses the plain EventHandler signature, so subscribers receive only the sender and an
        /// EventArgs, with no custom payload.
        /// </summary>
        event EventHandler RefreshTokenExceeds;

        Task<List<CommentTemplateDto>> GetAllCommentsAsync();

        Task<List<ArticleActionDto>> GetAllMissingSurcharges(List<SmallNoteDto> articles);
        Task<List<ArticleActionDto<ArticleActivityDto>>> GetAllMissingActivities(List<SmallNoteDto> activities);
        Task<List<ArticleActionDto>> GetAllMissingSkipArticles(List<SmallNoteDto> articles);
        Task<List<DeliveryNoteListDto>> RefreshDataAsync(bool argWithDoneFlag);
        Task<DeliveryNoteDetailDto> GetDeliveryNoteDataAsync(int argItem);
        Task<List<ConcreteDeliveryNoteDto>> GetDependentDeliveryNotesAsync(int masterNoteId);
        Task<PumpDeliveryNoteDto> GetSummaryNoteAsync(int masterNoteId);

        /// <summary>
        /// Takes the timestamps as an UpdateTimestampsInDeliveryDto; the overload below takes the
        /// same arguments but with an UpdateDateTimesInDeliveryNoteDto. The nullable done flag
        /// allows a third state besides true and false.
        /// </summary>
        Task UpdateDeliveryNoteAsync(
            int argId,
            List<SignatureDto> argSignatures,
            UpdateTimestampsInDeliveryDto argTimestamps,
            NoticeDto argNotice,
            bool? argIsMarkedAsDone,
            bool isDependingNote = false);
        Task UpdateDeliveryNoteDateTimeOffsetAsync(
            int argId,
            List<SignatureDto> argSignatures,
            UpdateDateTimesInDeliveryNoteDto argDateTimeOffsets,
            NoticeDto argNotice,
            bool? argIsMarkedAsDone,
            bool isDependingNote = false);

        /// <summary>
        /// Both flags are optional and default to false, so a call with only the user uses neither.
        /// </summary>
        Task<ApiResponse> LoginAsync(UserDto argUserDto, bool useV2Login = false, bool forceToLogin = false);
        Task RegisterAsync(UserDto argUserDto);
        Task<ApiResponse> RefreshAccessToken();
        Task<bool> IsBackendApiAvailable();
        Task ResetPasswordAsync(string eMail);

        /// <summary>
        /// The two overloads differ in parameter count and return type; hashCode is optional and
        /// defaults to 0.
        /// </summary>
        Task<DeliveryNotePdfDto> GetFileFromBackend(long deliveryNoteId, long hashCode = 0);
        Task<string> GetFileFromBackend(long pdfId);

        Task<string> LoadDifferentNotes(SmallNoteDto[] localNotesForActualWorkType, WorkType workType);

        /// <summary>
        /// The three synchronize methods share one shape: a note id plus an array of items, and a
        /// bool result.
        /// </summary>
        Task<bool> SynchronizeSurchargesToBackendAsync(long noteId, SurchargeDto[] data);
        Task<bool> SynchronizeActivitiesToBackendAsync(long noteId, ActivityDto[] data);
        Task<bool> SynchronizeSkipArticlesToBackendAsync(long noteId, SkipDto[] data);
        
        Task<bool> SynchronizeAttachmentsToBackendAsync(AttachmentDto data);
        Task<List<AttachmentDto>> SynchronizeAttachmentsFromBackendAsync(long deliveryNoteId, string userMail, List<int> backendIds);
        Task<bool> SynchronizeDeletedAttachment(long deliveryNoteId, string userMail, string fileName);

        Task<List<Model.TransportOrderModel>> CheckForTransportOrdersAsync(string userMail, string customerSystemId);
        Task<ApiResponse> TriggerTransportOrderCreationAsync(Model.TransportOrderModel model);
    }
}

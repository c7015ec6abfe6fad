/*
 * Wraps an injected REST service so callers reach every backend operation through one object, and
 * assembles the payload for pushing locally edited delivery notes to the server. Most methods
 * forward their arguments unchanged. Only the note-list loading and refresh calls catch
 * exceptions, log them and return an empty result; failures in all other methods reach the caller.
 * UpdateDeliveryNoteFromServerAsync sends the main note first, then, for pump and summary notes,
 * each attached concrete note marked as dependent, each payload built by
 * SendDateTimeUpdateToServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;

namespace DeliverynoteOnGlass.Service
{
    /// <summary>
    /// The facade to collect all rest calls.
    /// </summary>
    public class Manager
    {

        #region Fields

        /// <summary>
        /// Sole dependency, assigned once in the constructor; no method checks it for null, so a
        /// null service fails on the first call.
        /// </summary>
        private readonly IRestService _RestService;

        #endregion

        #region Methods

        /// <summary>
        /// Always passes false as the third argument of the service login; only the V2 choice is
        /// left to the caller.
        /// </summary>
        public async Task<ApiResponse> LoginAsync(UserDto argUserDto, bool useV2Login = false)
        {
            return await _RestService.LoginAsync(argUserDto, useV2Login, false);
        }

        public async Task RegisterAsync(UserDto argUserDto)
        {
            await _RestService.RegisterAsync(argUserDto);
        }
        
        public async Task ResetPasswordAsync(string eMail)
        {
            await _RestService.ResetPasswordAsync(eMail);
        }

        public async Task<List<CommentTemplateDto>> GetAllCommentsAsync()
        {
            return await _RestService.GetAllCommentsAsync();
        }

        public async Task<PumpDeliveryNoteDto> GetSummaryNoteAsync(int masterNoteId)
        {
            return await _RestService.GetSummaryNoteAsync(masterNoteId);
        }

        #endregion


        /// <summary>
        /// Takes the REST service that every method below delegates to.
        /// </summary>
        public Manager(IRestService argService)
        {
            _RestService = argService;
        }

        public async Task<List<ConcreteDeliveryNoteDto>> GetDependentDeliveryNotesAsync(int masterNoteId)
        {
            return await _RestService.GetDependentDeliveryNotesAsync(masterNoteId);
        }

        /// <summary>
        /// Any exception is logged and turned into an empty string, so a failure yields the same
        /// value as an empty response.
        /// </summary>
        public async Task<string> LoadDifferentNotes(SmallNoteDto[] localNotesForActualWorkType, WorkType workType)
        {
            try
            {
            return await _RestService.LoadDifferentNotes(localNotesForActualWorkType, workType);
            }
            catch (Exception e)
            {
                e.LogError();
                return string.Empty;
            }
        }

        /// <summary>
        /// On any exception the error is logged and an empty list is returned, so the caller sees
        /// no notes rather than an error.
        /// </summary>
        public async Task<List<DeliveryNoteListDto>> RefreshDataAsync(bool argWithDoneFlag)
        {
            try
            {
                return await _RestService.RefreshDataAsync(argWithDoneFlag);
            }
            catch (Exception e)
            {
                e.LogError();
                return new List<DeliveryNoteListDto>();
            }
            
        }

        /// <summary>
        /// Returns the service task directly without awaiting it, so exceptions surface where the
        /// caller awaits; the service method is named GetDeliveryNoteDataAsync.
        /// </summary>
        public Task<DeliveryNoteDetailDto> GetDeliveryNoteDetailAsync(int argSelectedItem)
        {
            return _RestService.GetDeliveryNoteDataAsync(argSelectedItem);
        }

        public Task UpdateDeliveryNoteAsync(int argId, List<SignatureDto> argSignatures, UpdateTimestampsInDeliveryDto argTimestamps, NoticeDto argNotice,
            bool? argIsMarkedAsDone, bool isDependingNote = false)
        {
            return _RestService.UpdateDeliveryNoteAsync(argId, argSignatures, argTimestamps, argNotice, argIsMarkedAsDone, isDependingNote);
        }

        public Task UpdateDeliveryNoteWithOffsetAsync(int argId, List<SignatureDto> argSignatures,
            UpdateDateTimesInDeliveryNoteDto argDateTimeOffsets, NoticeDto argNotice, bool? argIsMarkedAsDone, bool isDependingNote = false)
        {
            return _RestService.UpdateDeliveryNoteDateTimeOffsetAsync(argId, argSignatures, argDateTimeOffsets, argNotice, argIsMarkedAsDone, isDependingNote);
        }

        /// <summary>
        /// Price supplements are called surcharges on the service side; the bool result comes
        /// straight from the service.
        /// </summary>
        public async Task<bool> SynchronizePriceSupplementsToBackendAsync(long noteId, SurchargeDto[] data)
        {
            return await _RestService.SynchronizeSurchargesToBackendAsync(noteId, data);
        }

        public async Task<bool> SynchronizeActivitiesToBackendAsync(long noteId, ActivityDto[] data)
        {
            return await _RestService.SynchronizeActivitiesToBackendAsync(noteId, data);
        }

        public async Task<bool> SynchronizeSkipArticlesToBackendAsync(long noteId, SkipDto[] data)
        {
            return await _RestService.SynchronizeSkipArticlesToBackendAsync(noteId, data);
        }

        public async Task<bool> SynchronizeAttachmentsToBackendAsync(AttachmentDto data)
        {
            return await _RestService.SynchronizeAttachmentsToBackendAsync(data);
        }

        public async Task<bool> SynchronizeDeletedAttachmentsToBackendAsync(long deliveryNoteId, string userMail, string fileName)
        {
            return await _RestService.SynchronizeDeletedAttachment(deliveryNoteId, userMail, fileName);
        }

        public async Task<List<AttachmentDto>> SynchronizeAttachmentsFromBackendAsync(long deliveryNoteId, string userMail, List<int> backendIds)
        {
            return await _RestService.SynchronizeAttachmentsFromBackendAsync(deliveryNoteId, userMail, backendIds);
        }

        /// <summary>
        /// Dependent notes are sent one after another with isDependingNote set to true, after the
        /// main note. Nothing is caught, so an exception on any note stops the remaining notes from
        /// being sent.
        /// </summary>
        public async Task UpdateDeliveryNoteFromServerAsync(LocalNote localNote)
        {
            await SendDateTimeUpdateToServer(localNote);

            if (localNote.IsPumpNote || localNote.NoteType == DeliveryNoteType.Summary)
            {
                foreach (var item in localNote.ConcreteDeliveryNotes)
                {
                    await SendDateTimeUpdateToServer(item, true);
                }
            }
        }

        /// <summary>
        /// Builds one offset update from the local note and sends it. The DTO starts from the
        /// note's own date-time conversion, may be replaced by the summary or silo conversion, and
        /// then receives quantity fields, so later steps see whichever DTO the last replacement
        /// produced.
        /// </summary>
        private async Task SendDateTimeUpdateToServer(LocalNote localNote, bool isDependingNote = false)
        {
            var detail = localNote.DeliveryNoteDetail;
            var signatures = localNote.ToSignatureDto();
            var ut = localNote.ToDateTimeOffsetDto();

            // Adds the returned concrete quantity, creating an otherwise empty DTO when the note
            // had no date-time changes.
            if (localNote.DeliveryNoteDetail.ReturnConcreteQuantity != null)
            {
                if (ut is null)
                {
                    ut = new UpdateDateTimesInDeliveryNoteDto(null,
                                                              null,
                                                              null,
                                                              null,
                                                              null,
                                                              null,
                                                              localNote.DeliveryNoteDetail.ReturnConcreteQuantity);
                }
                else
                {
                    ut.ReturnConcreteQuantity = localNote.DeliveryNoteDetail.ReturnConcreteQuantity;
                }
            }

            // For pump notes the DTO from the summary note replaces the one built above, so values
            // set on the earlier DTO are not carried over; the following non-pump blocks skip pump
            // notes.
            if (localNote.IsPumpNote)
            {
                ut = localNote.SummaryDeliveryNote.ToDateTimeOffsetDto(localNote);
            }

            // Silo notes likewise replace the DTO with the silo note's conversion; the non-pump
            // blocks below then reapply water and returned quantity to it.
            if (localNote.NoteType == DeliveryNoteType.Silo)
            {
                ut = localNote.SiloNote.ToDateTimeOffsetDto(localNote);
            }

            // Additional water on site is only sent for non-pump notes; a note with no time
            // changes and a water value of 0.5 gets a new DTO carrying only that value.
            if (!localNote.IsPumpNote)
            {
                if (localNote.DeliveryNoteDetail.AdditionalWaterOnSite.HasValue)
                {
                    if (ut is null)
                    {
                        ut = new UpdateDateTimesInDeliveryNoteDto(null,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  localNote.DeliveryNoteDetail.AdditionalWaterOnSite,
                                                                  null);
                    }
                    else
                    {
                        ut.AdditionalWaterOnSite = localNote.DeliveryNoteDetail.AdditionalWaterOnSite.Value;
                    }
                }
            }

            // Repeats the returned-quantity step after the silo replacement, so non-pump notes,
            // silo ones included, still send it.
            if (!localNote.IsPumpNote)
            {
                if (localNote.DeliveryNoteDetail.ReturnConcreteQuantity != null)
                {
                    if (ut is null)
                    {
                        ut = new UpdateDateTimesInDeliveryNoteDto(null,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  localNote.DeliveryNoteDetail.ReturnConcreteQuantity);
                    }
                    else
                    {
                        ut.ReturnConcreteQuantity = localNote.DeliveryNoteDetail.ReturnConcreteQuantity.Value;
                    }
                }
            }

            // Silo notes always have ut from the silo branch above; incoming bulk notes create it
            // here when no earlier step did, so their quantity is still sent.
            if (localNote?.NoteType == DeliveryNoteType.Silo)
            {
                ut.ConstructionSiteIdleTime = localNote.ConstructionSiteIdleTime;
            }

            if (localNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Silo)
            {
                // This checks the DeliveryNote's own type, not NoteType. A zero or negative
                // quantity is sent as null: 0 becomes null, while 12 is sent as 12.
                ut.DeliveryQuantity = localNote.DeliveryNote.DeliveryQuantity > 0 ? localNote.DeliveryNote.DeliveryQuantity : null;
            }

            if (localNote?.NoteType == DeliveryNoteType.Gravel)
            {
                if (localNote?.DeliveryDirection == DeliveryDirection.Incoming)
                {
                    // Creates an empty DTO only if no earlier step produced one, so incoming
                    // gravel notes always carry their quantity field even when nothing else
                    // changed.
                    ut ??= new UpdateDateTimesInDeliveryNoteDto();
                    ut.DeliveryQuantity = localNote.DeliveryNote.DeliveryQuantity;
                }

            }

            // The notice stays null unless it was edited locally, so an unchanged notice is not
            // sent.
            NoticeDto noticeToUpdate = null;

            if (localNote.IsNoticeChanged)
            {
                noticeToUpdate = detail.ToNoticeDto();
            }


            var markedAsDone = localNote.IsMarkedAsDone;

            // An empty signature list is sent as null rather than as an empty list.
            await UpdateDeliveryNoteWithOffsetAsync(localNote.Id,
                        !signatures.Any() ? null : signatures,
                        ut,
                        noticeToUpdate,
                        markedAsDone,
                        isDependingNote);
        }

        /// <summary>
        /// Forwards the note id and the optional hash code, 0 when omitted, to the service's file
        /// download.
        /// </summary>
        public async Task<DeliveryNotePdfDto> GetFileFromBackendAsync(long deliveryNoteId, long hashCode = 0)
        {
            return await _RestService.GetFileFromBackend(deliveryNoteId, hashCode);
        }

        /// <summary>
        /// Single-argument overload of the same service call, returning the file as a string.
        /// </summary>
        public async Task<string> GetPdfFileFromBackendAsync(long pdfId)
        {
            return await _RestService.GetFileFromBackend(pdfId);
        }

        /// <summary>
        /// Passes the note list through to find missing surcharges and returns the service result
        /// unchanged.
        /// </summary>
        public async Task<List<ArticleActionDto>> GetAllMissingPriceSupplements(List<SmallNoteDto> articles)
        {
            return await _RestService.GetAllMissingSurcharges(articles);
        }

        public async Task<List<ArticleActionDto<ArticleActivityDto>>> GetAllMissingActivities(List<SmallNoteDto> activities)
        {
            return await _RestService.GetAllMissingActivities(activities);
        }

        public async Task<List<ArticleActionDto>> GetAllMissingSkipArticles(List<SmallNoteDto> articles)
        {
            return await _RestService.GetAllMissingSkipArticles(articles);
        }

        public async Task<List<TransportOrderModel>> CheckForTransportOrdersAsync(string userMail, string customerSystemId)
        {
            return await _RestService.CheckForTransportOrdersAsync(userMail, customerSystemId);
        }

        public async Task<ApiResponse> TriggerTransportOrderCreationAsync(TransportOrderModel model)
        {
            return await _RestService.TriggerTransportOrderCreationAsync(model);
        }
    }
}

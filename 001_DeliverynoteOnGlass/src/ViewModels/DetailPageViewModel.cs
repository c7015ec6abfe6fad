/*
 * Manages the photo attachments, work activities and comment templates of the selected delivery
 * note for the detail page. Attachments load from the content manager into the two bound
 * collections, Attachments and Thumbnails, and into a private snapshot. Adding a photo or removing
 * an attachment edits the collections and flags snapshot entries, and SaveAttachmentsAsync later
 * stores new items and deletes the flagged ones. Activities and activity templates arrive through
 * task continuations, and every change to the activity collection refreshes the derived sums and
 * texts. RemoveAttachment and SaveAttachmentsAsync rely on InitLocalNoteAttachments having filled
 * the snapshot first.
 */
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        /// <summary>
        /// Every load, save and delete in this part, for attachments, activities, activity
        /// templates and comments, goes through this manager.
        /// </summary>
        private IContentManager _contentManager;

        #region Attachment handling

        public ObservableCollection<LocalNoteAttachment> Attachments { get; set; }
        /// <summary>
        /// On load this is built from attachments.Copy(), while AddPictureAsync adds the same
        /// instance to both collections. Removal matches entries by FileName, so it finds them in
        /// both cases.
        /// </summary>
        public ObservableCollection<LocalNoteAttachment> Thumbnails { get; set; }

        /// <summary>
        /// Reads and writes go to the selected note, and the setter mirrors the value into its
        /// DeliveryNoteDetail so both stay in step. With no selected note the getter gives false
        /// and the setter only raises the notification.
        /// </summary>
        public bool HavePictures
        {
            get => SelectedLocalNote?.HavePictures ?? false;
            set
            {
                if (SelectedLocalNote != null)
                {
                    SelectedLocalNote.HavePictures = value;
                    SelectedLocalNote.DeliveryNoteDetail.HavePictures = value;
                }

                OnPropertyChanged(nameof(HavePictures));
            }
        }

        private bool _ShowCarousel;

        public bool ShowCarousel
        {
            get => _ShowCarousel;
            set
            {
                _ShowCarousel = value;
                OnPropertyChanged(nameof(ShowCarousel));
            }
        }

        private LocalNoteAttachment _CurrentAttachment;

        public LocalNoteAttachment CurrentAttachment
        {
            get => _CurrentAttachment;
            set
            {
                _CurrentAttachment = value;
                OnPropertyChanged(nameof(CurrentAttachment));
            }
        }

        private bool _IsSelectionActive;

        public bool IsSelectionActive
        {
            get => _IsSelectionActive;
            set
            {
                _IsSelectionActive = value;
                OnPropertyChanged(nameof(IsSelectionActive));
            }
        }

        private bool _IsSelectionActiveAndIsSelected;

        public bool IsSelectionActiveAndIsSelected
        {
            get => _IsSelectionActiveAndIsSelected;
            set
            {
                _IsSelectionActiveAndIsSelected = value;
                OnPropertyChanged(nameof(IsSelectionActiveAndIsSelected));
            }
        }

        /// <summary>
        /// Loads the stored attachments for the selected note and sets up both collections and the
        /// snapshot. HavePictures is only ever set to true here and is never cleared, so a flag
        /// that was already true stays true even when no attachments load.
        /// </summary>
        public async Task InitLocalNoteAttachments()
        {
            var attachments = await GetLocalNoteAttachmentsFromRepositoryAsync();
            Attachments = new ObservableCollection<LocalNoteAttachment>(attachments);
            Thumbnails = new ObservableCollection<LocalNoteAttachment>(attachments.Copy());
            // The snapshot holds only what came from the repository. SetDeletionFlag marks entries
            // in it, and SaveAttachmentsAsync deletes the marked ones, so attachments added after
            // this point are never in it.
            _attachmentsFromRepository = attachments.Copy();

            // Only CreateThumbnail for Thumbnails not in localstore.
            foreach (var item in Thumbnails.ToList())
            {
                // A stored item without a thumbnail gets one built from its full AttachmentData at
                // thumbnail quality. Items that already have one keep it.
                if (item.Thumbnail == null)
                {
                    item.Thumbnail = CreateThumbnail(item.AttachmentData);
                }
            }

            if ((Attachments).Count > 0)
            {
                HavePictures = true;
            }

            OnPropertyChanged(nameof(HavePictures));
            OnPropertyChanged(nameof(Attachments));
            OnPropertyChanged(nameof(SelectedLocalNote));
        }

        private List<LocalNoteAttachment> _attachmentsFromRepository;

        /// <summary>
        /// Turns a picked or captured image file into a new attachment. A null file, or image bytes
        /// that come back null or empty, ends the call without any change.
        /// </summary>
        public async Task AddPictureAsync(FileResult fileResult, bool isPickedImage = false)
        {
            if (fileResult == null)
            {
                return;
            }

            var stream = await fileResult.OpenReadAsync();

            byte[] sourceByteArray;

            // Gallery images are copied byte for byte. Camera images go through
            // IImageCompressor.RotateImage, which also receives the file path.
            if (isPickedImage)
            {
                #region The Image from the gallery didn't need to be rotated

                // The Image was already rotated.
                using (var memstream = new MemoryStream())
                {
                    stream.CopyTo(memstream);
                    sourceByteArray = memstream.ToArray();
                }

                #endregion
            }
            else
            {
                #region Rotating the image of the camera

                // Rotate the Image
                sourceByteArray = DependencyService.Get<IImageCompressor>().RotateImage(stream, fileResult.FullPath);

                #endregion
            }


            if (sourceByteArray == null || sourceByteArray.Length == 0)
            {
                return;
            }

            // The identifying fields are copied from the selected note. Id is not assigned here,
            // and SaveAttachmentsAsync stores any attachment whose Id is <= 0.
            var attachment = new LocalNoteAttachment
            {
                DeliveryNoteNo = SelectedLocalNote.DeliveryNoteDetail.No,
                BackendId = SelectedLocalNote.BackendId,
                DeliveryNoteId = SelectedLocalNote.Id,
                CustomerSystemId = SelectedLocalNote.DeliveryNote.CustomerSystemId,
                CompanyNo = SelectedLocalNote.DeliveryNote.CompanyNo,
                PlantNo = SelectedLocalNote.DeliveryNoteDetail.PlantNo,
                ProductionDateTime = SelectedLocalNote.DeliveryNoteDetail.ProductionDateTime,

                CaptureTimeStamp = DateTime.Now,
                AttachmentType = Enums.AttachmentType.Image,

                AttachmentData = GetCompressedImage(sourceByteArray, AppManager.Instance.ReducePictureToQualityOf),
                Thumbnail = CreateThumbnail(sourceByteArray),
                FileName = GetUniqueFileName(SelectedLocalNote.DeliveryNoteDetail.No, SelectedLocalNote.DeliveryNote.CustomerSystemId, Path.GetExtension(fileResult.FullPath))
            };

            // Either collection can still be null if InitLocalNoteAttachments has not run, so each
            // is created on demand before the add.
            if (Attachments == null)
            {
                Attachments = new ObservableCollection<LocalNoteAttachment>();
            }

            if (Thumbnails == null)
            {
                Thumbnails = new ObservableCollection<LocalNoteAttachment>();
            }

            Attachments.Add(attachment);
            Thumbnails.Add(attachment);

            // Recomputing from the collection keeps the flag right even if it was cleared earlier.
            // The immediate-save check then runs on the changed state.
            HavePictures = Attachments.Any();
            CheckImmediateSaveNecessary();
        }

        /// <summary>
        /// Removes an attachment from both collections by FileName, which the GUID in
        /// GetUniqueFileName makes unique. It flags the repository copy by Id and returns true only
        /// if the item was in Attachments.
        /// </summary>
        public bool RemoveAttachment(LocalNoteAttachment attachment)
        {
            if (attachment == null)
            {
                return false;
            }

            var attachmentToRemove = Attachments.FirstOrDefault(x => x.FileName == attachment.FileName);

            //Attention, will not remove from Repository yet!
            var removedInAttachments = false;

            if (attachmentToRemove != null)
            {
                removedInAttachments = Attachments.Remove(attachmentToRemove);
            }

            var thumbNailToRemove = Thumbnails.FirstOrDefault(x => x.FileName == attachment.FileName);

            if (thumbNailToRemove != null)
            {
                Thumbnails.Remove(thumbNailToRemove);
            }

            //Because Attachment Save Methode doesn't know the previous sitation
            SetDeletionFlag(attachment);

            //Counts Pictures
            if (removedInAttachments)
            {
                HavePictures = Thumbnails.Any();
            }

            if (ShowCarousel && removedInAttachments)
            {
                ShowCarousel = HavePictures;
            }

            if (IsSelectionActive && removedInAttachments)
            {
                IsSelectionActive = false;
            }

            CheckImmediateSaveNecessary();

            return removedInAttachments;
        }

        /// <summary>
        /// Example: no "4711", tenant "ABC" and extension ".jpg" give "4711-ABC-&lt;new
        /// guid&gt;.jpg". Two photos taken for the same note therefore never share a FileName.
        /// </summary>
        private string GetUniqueFileName(string no, string deliveryNoteCustomerSystemId, string extension)
        {
            return $"{no}-{deliveryNoteCustomerSystemId}-{Guid.NewGuid()}{extension}";
        }

        /// <summary>
        /// Compresses through IImageCompressor at the given quality. When the compressor returns
        /// null, a warning is logged without being awaited and the original bytes are returned, so
        /// a non-null input always gives non-null output.
        /// </summary>
        private byte[] GetCompressedImage(byte[] byteArray, int quality)
        {
            var compImage = DependencyService.Get<IImageCompressor>().Compress(byteArray, quality);

            if (compImage == null)
            {
                //this happens when the plugin didn't compress properly
                _ = MagicLogger.Instance.LogWarn("CompressImage returned null.", nameof(GetCompressedImage)).SafeFireAndForget(false);

                //fallback to original image
                compImage = byteArray;
            }

            return compImage;
        }

        private byte[] CreateThumbnail(byte[] byteArray)
        {
            return GetCompressedImage(byteArray, AppManager.Instance.ReduceThumbnailToQualityOf);
        }

        /// <summary>
        /// Attaches the current collection to the note, stores each attachment with Id &lt;= 0,
        /// then deletes every snapshot entry marked for deletion. Both loops go over ToList copies,
        /// so the collections can change during the awaits without breaking the enumeration.
        /// </summary>
        private async Task SaveAttachmentsAsync()
        {
            if (Attachments == null)
            {
                return;
            }

            SelectedLocalNote.LocalNoteAttachments = Attachments;

            foreach (var attachment in Attachments.ToList())
            {
                if (attachment.Id <= 0) //Update Repository if new
                {
                    await SaveLocalNoteAttachmentToRepositoryAsync(attachment);
                }
            }

            //Delete all marked for Deletion
            foreach (var attachment in _attachmentsFromRepository.ToList())
            {
                if (attachment.IsMarkedForDeletion)
                {
                    await DeleteLocalNoteAttachmentFromRepositoryAsync(attachment);
                }
            }
        }

        /// <summary>
        /// The match is by Id against the repository snapshot. An attachment added in this session
        /// and not yet stored is only dropped from the collections.
        /// </summary>
        private void SetDeletionFlag(LocalNoteAttachment attachment)
        {
            var attachmentInDatabase = _attachmentsFromRepository.FirstOrDefault(x => x.Id == attachment.Id);
            if (attachmentInDatabase != null)
            {
                attachmentInDatabase.IsMarkedForDeletion = true;
            }
        }

        private async Task<List<LocalNoteAttachment>> GetLocalNoteAttachmentsFromRepositoryAsync()
        {
            return await _contentManager.GetAllLocalNoteAttachmentsForNoteWithIdFromDatabaseAsync(SelectedLocalNote.Id);
        }

        private async Task<int> SaveLocalNoteAttachmentToRepositoryAsync(LocalNoteAttachment attachment)
        {
            return await _contentManager.AddLocalNoteAttachmentToRepositoryAsync(attachment);
        }

        /// <summary>
        /// The backend deletion is awaited before the local deletion, and the returned number is
        /// the one from the local repository.
        /// </summary>
        private async Task<int> DeleteLocalNoteAttachmentFromRepositoryAsync(LocalNoteAttachment attachment)
        {
            await _contentManager.DeleteAttachmentFromBackend(attachment);

            return await _contentManager.DeleteLocalNoteAttachmentFromRepositoryAsync(attachment);
        }

        #endregion Attachment handling

        #region Activity stuff

        /// <summary>
        /// Set only at the end of the activities continuation. Until then, collection changes
        /// refresh the bound properties but do not trigger the immediate-save check.
        /// </summary>
        public bool ActivitiesInitialized { get; private set; }

        /// <summary>
        /// An empty collection is set first, so the summary shows the no-activities text until
        /// GetActivities replaces it with the loaded list.
        /// </summary>
        public void InitActivities()
        {
            Activities = new ObservableCollection<LocalNoteActivity>();

            OnPropertyChanged(nameof(ActivitySummaryText));
            GetActivities();
        }


        public ObservableCollection<LocalNoteActivity> Activities { get; set; } //This is child of LocalNote and get's persisted.

        public bool WaitingTaskExists { get; private set; }
        public bool BreakTaskExists { get; private set; }
        public ActivityTemplate FirstWaitingTemplate { get; private set; }
        public ActivityTemplate FirstBreakTemplate { get; private set; }


        /// <summary>
        /// Each sum adds the Quantity of one activity type and gives 0 when Activities is null.
        /// Example: wait activities of 15 and 30 give 45.
        /// </summary>
        public double WaitingActivitiesSum => Activities?
            .Where(x => x.ActivityType == ActivityTypes.Wait)
            .Sum(x => x.Quantity) ?? 0;

        public double PauseActivitiesSum => Activities?
            .Where(x => x.ActivityType == ActivityTypes.Break)
            .Sum(x => x.Quantity) ?? 0;

        public double TaskActivitiesSum => Activities?
            .Where(x => x.ActivityType == ActivityTypes.Task)
            .Sum(x => x.Quantity) ?? 0;

        public string WaitingActivitiesSumText
        {
            get
            {
                // A sum of 0 or less gives an empty string. Otherwise the number is followed by
                // the lowercased Minutes resource, for example 45 and that word.
                return WaitingActivitiesSum > 0 ? $"{WaitingActivitiesSum} {Resources["Minutes"].ToLower()}" : string.Empty;
            }
        }

        public string PauseActivitiesSumText
        {
            get
            {
                return PauseActivitiesSum > 0 ? $"{PauseActivitiesSum} {Resources["Minutes"].ToLower()}" : string.Empty;
            }
        }

        public string ActivitySummaryText
        {
            get
            {
                if (Activities?.Any() != true)
                {
                    return Resources["HaveNoActivities"];
                }

                return Resources["HaveActivities"];
            }
        }

        /// <summary>
        /// Starts two independent loads that are not awaited, so they may finish in either order.
        /// Templates are kept only when both TenantName and CompanyNo match the note's delivery
        /// note.
        /// </summary>
        private void GetActivities()
        {
            _contentManager.GetActivityTemplatesFromDatabase(new List<int>()).ContinueWith(x =>
            {
                var templates = x.Result.Where(y =>
                    y.TenantName.Equals(SelectedLocalNote.DeliveryNote.CustomerSystemId) &&
                    y.CompanyNo.Equals(SelectedLocalNote.DeliveryNote.CompanyNo)).ToList();


                //Tasks
                WaitingTaskExists = templates.Any(y => y.ActivityType == ActivityTypes.Wait);
                BreakTaskExists = templates.Any(y => y.ActivityType == ActivityTypes.Break);
                OnPropertyChanged(nameof(WaitingTaskExists));
                OnPropertyChanged(nameof(BreakTaskExists));

                //Templates
                if (WaitingTaskExists)
                {
                    FirstWaitingTemplate = templates.FirstOrDefault(y => y.ActivityType == ActivityTypes.Wait);
                }

                if (BreakTaskExists)
                {
                    FirstBreakTemplate = templates.FirstOrDefault(y => y.ActivityType == ActivityTypes.Break);
                }
            });

            _contentManager.GetAllActivitiesForNoteWithAsync(SelectedLocalNote.Id).ContinueWith(x =>
            {
                var activities = new List<LocalNoteActivity>();
                var resultList = x.Result;

                // A null result leaves an empty list, so Activities is never null after this
                // continuation.
                if (resultList != null)
                {
                    activities.AddRange(resultList);
                }

                // Replaces the collection set by InitActivities and subscribes to the new one.
                // Every later add or remove refreshes the derived properties, and once
                // initialization is done it also runs the immediate-save check.
                Activities = new ObservableCollection<LocalNoteActivity>(activities);
                Activities.CollectionChanged += (s, e) =>
                {
                    RaiseActivityPropertyChanged();

                    if (ActivitiesInitialized)
                    {
                        CheckImmediateSaveNecessary();
                    }
                };

                RaiseActivityPropertyChanged();

                ActivitiesInitialized = true;
            });
        }

        /// <summary>
        /// Raises change notifications for all activity-derived values, then recalculates the
        /// quantities through SetDirectionsDeliveryQuantity.
        /// </summary>
        private void RaiseActivityPropertyChanged()
        {
            OnPropertyChanged(nameof(WaitingActivitiesSum));
            OnPropertyChanged(nameof(PauseActivitiesSum));
            OnPropertyChanged(nameof(TaskActivitiesSum));
            OnPropertyChanged(nameof(WaitingActivitiesSumText));
            OnPropertyChanged(nameof(PauseActivitiesSumText));

            if (Activities != null)
            {
                //For DeliveredQuantity calculation
                OnPropertyChanged(nameof(Activities));
            }

            OnPropertyChanged(nameof(ActivitySummaryText));

            SetDirectionsDeliveryQuantity();
        }

        /// <summary>
        /// Saves only for hourly-paid task notes. It renumbers SortOrder in the current collection
        /// order, so three activities get 1, 2 and 3, then marks the delivery note as saved before
        /// sending the list.
        /// </summary>
        private async Task SaveActivitiesAsync()
        {
            //Save Activities always in Sort Order
            if (Activities == null || SelectedLocalNote.NoteType != DeliveryNoteType.HourlyPaidTaskDelivery)
            {
                return;
            }

            var sort = 1;
            foreach (var activity in Activities.ToList())
            {
                activity.SortOrder = sort;
                sort++;
            }

            SelectedDeliveryNote.ActivitiesSaved = true;
            await _contentManager.UpdateActivity(SelectedLocalNote.Id, Activities.ToList());
        }

        public void UpdateActivities()
        {
            RaiseActivityPropertyChanged();
            SetDeliveryQuantity();
        }

        /// <summary>
        /// Deletes from storage first, then removes the item on the main thread. That removal fires
        /// the CollectionChanged handler, and UpdateActivities then also recalculates the delivery
        /// quantity. The method returns before any of this finishes.
        /// </summary>
        public void RemoveActivity(LocalNoteActivity selectedActivity)
        {
            _contentManager.DeleteActivity(selectedActivity).ContinueWith(x =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Activities.Remove(selectedActivity);
                    UpdateActivities();
                });
            });
        }

        #endregion Activity stuff

        #region Handwritten stuff

        private int? _additionalWaterOnSite;
        private int _currentTabIndex;
        private bool _shouldSignAll;
        private bool _isOverlayVisible;
        private bool _isActualPumpedQuantityPressed;
        private double? _returnConcreteQuantity;
        private int _TimePickerIntervalInMinutes;
        private bool _AreSignaturesInitialized;
        private bool _showReturnConcreteQuantity;
        private bool _showAdditionalWaterOnSite;
        private bool _showFinalDeliveredQuantity;
        private bool _showPumpDuration;
        private byte[] _PlantSignature;
        private byte[] _DriverSignature;
        private byte[] _RecipientSignature;

        #endregion Handwritten stuff

        #region ImmediateSaveAntiSpam

        private bool _ImmediateSaveInitialized;
        private bool _ArchiveDeliveryNote;

        #endregion

        #region Notice handling

        private string _noticeText;
        string _enteredNoticeText;
        private string _LastHandwrittenText;

        private ObservableCollection<LocalNotePriceSupplement> _PriceSupplements;
        private bool _HavePriceSupplements;

        private bool _HavePriceSupplementTemplates;

        /// <summary>
        /// Loads every comment template, converts them and keeps the distinct ones that match the
        /// note's type, as an int, and its tenant. The continuation is awaited, so the list is set
        /// when the call returns.
        /// </summary>
        public async Task InitMessageTemplates()
        {
            #region LocalCommentTemplate

            await _contentManager.GetAllCommentsAsync().ContinueWith(x =>
            {
                var commentList = LocalCommentTemplate.Create(x.Result).ConvertToDeliveryComments();

                if (_commentTemplates == null)
                {
                    _commentTemplates = new List<DeliveryNoteCommentTemplateItem>();
                }

                _commentTemplates = commentList
                    .Where(y => y.NoteType == (int) SelectedLocalNote.NoteType &&
                        y.TenantName == SelectedLocalNote.DeliveryNote.CustomerSystemId)
                    .Distinct()
                    .ToList();

                OnPropertyChanged(nameof(CommentTemplates));
                OnPropertyChanged(nameof(EnteredNoticeText));
            });

            #endregion LocalCommentTemplate
        }

        List<DeliveryNoteCommentTemplateItem> _commentTemplates;

        /// <summary>
        /// Each read first calls TryExtractCommentsFromNotice with the current NoticeText, so
        /// reading the property has that side effect. It returns an empty list while no templates
        /// are loaded.
        /// </summary>
        public List<DeliveryNoteCommentTemplateItem> CommentTemplates
        {
            get
            {
                TryExtractCommentsFromNotice(NoticeText);

                return _commentTemplates ?? new List<DeliveryNoteCommentTemplateItem>();
            }
            set
            {
                _commentTemplates = value;
            }
        }

        #endregion Notice handling
    }
}

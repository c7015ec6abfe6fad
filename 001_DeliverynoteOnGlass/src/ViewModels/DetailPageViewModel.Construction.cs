/*
 * Builds the detail view model for a delivery note and keeps it in sync with the selected local
 * note. The constructor reads every setting from the raw behavior list and then subscribes to
 * three content-manager events: a new dependent note, a changed PDF and a changed note. Each
 * handler re-reads or patches data for the currently selected note only. The comment-template
 * helpers convert in both directions between the stored NoticeText and the selectable templates
 * plus the free text typed by the user. The Init helpers prepare signatures, pump, silo and
 * self-collector data for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using System.Text;
using System.Threading;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Localization.Interfaces;
using Newtonsoft.Json;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Args;
using Xamarin.Essentials;
using DeliveryNoteWebService.Common.Dtos;
using Serilog;
using DeliverynoteOnGlass.AppBehaviors;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        public event EventHandler<int> SignatureTabbed;
        public event EventHandler<int> MainTabChanged;
        public event EventHandler<OpenTargetQuantityInputArgs> OpenTargetQuantityInput;
        /// <summary>
        /// Starts high and is lowered by TryExtractCommentsFromNotice to one below the smallest
        /// positive saved sort order. For example, saved orders 0, 5 and 3 give a counter of 2. If
        /// no order is positive, the counter keeps its previous value.
        /// </summary>
        public int SortOrderCounter { get; set; } = 9999999;
        /// <summary>
        /// Splits the notice on '\n'. Each line that exactly matches a template message marks that
        /// template selected. All other lines are joined again into EnteredNoticeText. For example,
        /// "A\nfree\nB" with templates A and B selects both and leaves "free". Templates that match
        /// no line keep their current IsSelected value. SelectedLocalNote must be set.
        /// </summary>
        private void TryExtractCommentsFromNotice(string notice)
        {
            // The guard tests NoticeText rather than the parameter. The only shown caller passes
            // NoticeText, so an empty notice leaves the template selection and EnteredNoticeText
            // unchanged.
            if (string.IsNullOrEmpty(NoticeText))
            {
                return;
            }

            StringBuilder tempNoticeBuilder = new StringBuilder();

            var lines = notice.Split('\n');

            if (SelectedLocalNote.LocalTemplateSortOrder != null && SelectedLocalNote.LocalTemplateSortOrder.Any())
            {
                var smallestSortOrderSelected = SelectedLocalNote.LocalTemplateSortOrder.Where(x => x.SortOrder > 0).Select(y => y.SortOrder);
                if (smallestSortOrderSelected.Any())
                {
                    SortOrderCounter = smallestSortOrderSelected.Min() - 1;
                }
            }

            foreach (var line in lines)
            {
                // If _commentTemplates is null, no line matches, so the whole notice becomes free
                // text. Matching is exact string equality, so a line with extra whitespace does
                // not count as a template.
                var hasFond = _commentTemplates?.FirstOrDefault(x => x.Message == line);

                var hasFondWithSortOrder = SelectedLocalNote.LocalTemplateSortOrder?.FirstOrDefault(x => x.Message == line);

                if (hasFond == null)
                {
                    // Free-text lines are joined with '\n' and get no leading separator, so
                    // AddSelectedCommentsToNotice can append them back unchanged.
                    if (tempNoticeBuilder.Length <= 0)
                    {
                        tempNoticeBuilder.Append(line);
                    }
                    else
                    {
                        tempNoticeBuilder.Append("\n" + line);
                    }
                }
                else
                {
                    // A matched template takes the sort order saved on the note for the same
                    // message. Without a saved entry, it keeps its own order.
                    if (hasFondWithSortOrder != null)
                    {
                        hasFond.SortOrder = hasFondWithSortOrder.SortOrder;
                    }

                    hasFond.IsSelected = true;
                }
            }

            EnteredNoticeText = tempNoticeBuilder.ToString();
        }

        public void FillCommentTexts()
        {
            TryExtractCommentsFromNotice(NoticeText);
        }

        /// <summary>
        /// Sets IsSelected on every template, clearing the ones whose message is no longer an exact
        /// line of NoticeText. Unlike the extraction, it leaves EnteredNoticeText and sort orders
        /// untouched.
        /// </summary>
        public void ResetCommentItems()
        {
            var foundCommentTexts = NoticeText.Split('\n');

            foreach (var commentTemplateItem in CommentTemplates)
            {
                commentTemplateItem.IsSelected = foundCommentTexts.Any(x => commentTemplateItem.Message == x);
            }
        }

        /// <summary>
        /// Does the inverse of the extraction. Selected template messages come first in descending
        /// SortOrder, then the free text follows. For example, A (order 5) and B (order 3) selected
        /// with free text "x" give "A\nB\nx". With nothing selected, NoticeText becomes
        /// EnteredNoticeText alone.
        /// </summary>
        public void AddSelectedCommentsToNotice()
        {
            var builder = new StringBuilder();

            // The list is materialised so that the same ordered list, with selected and unselected
            // templates, is both iterated and persisted below.
            var currentCommentTemplatesOrdered = _commentTemplates.OrderByDescending(x => x.SortOrder).ToList();

            currentCommentTemplatesOrdered?.ForEach(x =>
            {
                if (x.IsSelected)
                {
                    if (builder.Length <= 0)
                    {
                        builder.Append(x.Message);
                    }
                    else
                    {
                        builder.Append("\n" + x.Message);
                    }
                }
            });

            builder.Append(builder.Length <= 0 ? EnteredNoticeText : "\n" + EnteredNoticeText);

            // The ordering is stored on the local note, so a later extraction can restore each
            // template's SortOrder from LocalTemplateSortOrder.
            SelectedLocalNote.SetLocalTemplateSortOrderAsJson(currentCommentTemplatesOrdered);

            NoticeText = builder.ToString();
        }

        public DetailPageViewModel(IConnectionManager connectionManager, DeliverynoteOnGlass.Localization.Interfaces.ILocalizationManager localizationManager, IContentManager contentManager, List<RawBehaviorDto> rawBehaviors) : base(connectionManager, localizationManager)
        {
            _currentTabIndex = 0;
            _contentManager = contentManager;

            // Empty DTOs keep these properties non-null before a note is selected.
            SelectedDeliveryNote = new DeliveryNoteDetailDto();
            SelectedPumpNote = new PumpDeliveryNoteDto();
            SelectedSiloNote = new SiloNoteDto();

            // A language switch rebuilds the groups through InitGroup so that the labels follow
            // the new language.
            localizationManager.LanguageChanged += (s, e) =>
            {
                InitGroup();
            };

            // ImmediateSave must be set up before the NoteChanged handler below can run, because
            // that handler reads it.
            InitImmediateSave(rawBehaviors);

            AllowAttachmentBehavior = rawBehaviors.GetBehaviorByType<AllowAttachmentBehavior>();
            AllowToChangeDispoItems = rawBehaviors.GetBehaviorByType<AllowToChangeDispoItemsBehaviour>();
            AllowZeroQuantitySurcharges = rawBehaviors.GetBehaviorByType<AllowZeroQuantitySurchargesBehavior>();
            MultiLineDescriptionBehavior = rawBehaviors.GetBehaviorByType<MultiLineDescription>();

            // These values go onto the AppManager singleton, so they are shared app-wide. Each
            // view model constructed overwrites them.
            AppManager.Instance.MaxNumberOfAttachments = AllowAttachmentBehavior.AllowedAttachmentCount;
            AppManager.Instance.ReduceThumbnailToQualityOf = AllowAttachmentBehavior.MaxQualitySizeOfThumbnail;
            AppManager.Instance.ReducePictureToQualityOf = AllowAttachmentBehavior.MaxQualitySizeOfAttachment;

            EditBehavior = rawBehaviors.GetBehaviorByType<AllowEditAfterRecipientSignedBehaviour>();
            CollectiveSignature = rawBehaviors.GetBehaviorByType<CollectiveSignatureBehavior>();
            CollectiveSignatureSelfCollector = rawBehaviors.GetBehaviorByType<CollectiveSignatureBehaviorSelfCollector>();
            InvisibleBehaviorCollection = rawBehaviors.GetInvisiblePropertyBehavior();
            ReturnConcrete = rawBehaviors.GetBehaviorByType<ReturnConcreteBehavior>();

            // AllowEditing depends on the behaviors assigned just above, so bindings are told to
            // re-read it now.
            OnPropertyChanged(nameof(AllowEditing));

            RoundBehavior = rawBehaviors.GetBehaviorByType<RoundTimesBehavior>();
            // The time picker step equals the rounding step, so any time picked is already
            // rounded.
            TimePickerIntervalInMinutes = RoundBehavior.RoundToMinutes;

            InitCommands();

            PropertyBehavior = rawBehaviors.GetPropertyBehavior();

            InitRootTabView();

            // Reacts only when the open note is a pump note and the event names it as master. The
            // note is reloaded from the database, its dependent concrete notes are rebuilt, and
            // the delivery quantity is recomputed. If the reload returns null, the current
            // SelectedLocalNote is kept.
            _contentManager.NewDependentNote += async (s, e) =>
            {
                if (e == null || SelectedLocalNote == null)
                {
                    return;
                }

                if (SelectedLocalNote.IsPumpNote == true && SelectedLocalNote.Id == e.MasterNoteId)
                {
                    var localNote = await _contentManager.GetDeliveryNoteFromDatabaseAsync(e.MasterNoteId);

                    if (localNote != null)
                    {
                        SelectedLocalNote = localNote;
                    }

                    if (SelectedLocalNote == null)
                    {
                        return;
                    }

                    SelectedLocalNote.ReInitializeDependentConcreteNotes();
                    UpdateDependentNotes();
                    OnPropertyChanged(nameof(DependentNotes));
                    OnPropertyChanged(nameof(SelectedLocalNote));

                    SetDeliveryQuantity();
                    DeliveryQuantityBehavior?.Update(DeliveryQuantity);
                }
            };

            // The event argument is a note id. The note is captured before the await, so the PDF
            // is attached to the note that matched even if the selection changes while the file
            // loads.
            _contentManager.PdfChanged += async (s, e) =>
            {
                if (SelectedLocalNote == null || e != SelectedLocalNote.Id)
                {
                    return;
                }

                var localNote = SelectedLocalNote;
                var pdf = await _contentManager.GetFileFromRepository(e);

                localNote.Pdf = pdf;

                OnPropertyChanged("HaveFile");
            };

            // On a matching note number, the last saved time is always recorded. The time fields
            // are overwritten from the incoming note only when immediate save is on. Pump notes
            // take pump begin, pump end and departure. Silo notes take departure. Every type takes
            // arrival and unloading begin and end.
            _contentManager.NoteChanged += (s, e) =>
            {
                if (e?.DeliveryNoteNo == SelectedDeliveryNote?.No) // which means don't rely on ID because there is no LocalID for already downloaded notes available
                {
                    DeliveryNoteSaveInformationProvider.Instance.LastSavedTimeFromActualDeliveryNote = e == null ? DateTime.MinValue : e.LastModificationDate;

                    if (!ImmediateSave.ImmediateSave)
                    {
                        return;
                    }

                    if (SelectedLocalNote.NoteType == DeliveryNoteType.Pump)
                    {
                        PumpBeginBehavior.Value = e.PumpBegin;
                        PumpEndBehavior.Value = e.PumpEnd;
                        ConstructionSiteDepartureDateTime = e.ConstructionSiteDepartureDateTime;
                    }

                    if (SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                    {
                        ConstructionSiteDepartureDateTime = e?.ConstructionSiteDepartureDateTime;
                    }

                    ArrivalBehavior.Value = e.ConstructionSiteArrivalDateTime;
                    UnloadingBeginBehavior.Value = e.ConstructionSiteDischargingDateTimeBegin;
                    UnloadingEndBehavior.Value = e.ConstructionSiteDischargingDateTimeEnd;
                }

            };
        }

        /// <summary>
        /// Copies the three statuses onto SelectedDeliveryNote. For operator, recipient and driver,
        /// a stored signature with at least one byte hides the signing pad and shows the image and
        /// the add-new button. A null or empty signature only turns the pad on; the image and
        /// button flags keep whatever value they had.
        /// </summary>
        void InitSignatures(SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus)
        {
            SelectedDeliveryNote.OperatorSignatureStatus = argSelectedItemOperatorSignatureStatus;
            SelectedDeliveryNote.DriverSignatureStatus = argSelectedItemDriverSignatureStatus;
            SelectedDeliveryNote.CustomerSignatureStatus = argSelectedItemCustomerSignatureStatus;

            if (SelectedDeliveryNote.OperatorSignature != null && SelectedDeliveryNote.OperatorSignature.Length > 0)
            {
                ShowOperatorSignature = false;
                ShowOperatorAddNewButton = true;
                ShowOperatorSignatureImage = true;
            }
            else
            {
                ShowOperatorSignature = true;
            }

            if (SelectedDeliveryNote.RecipientSignature != null && SelectedDeliveryNote.RecipientSignature.Length > 0)
            {
                ShowRecipientSignature = false;
                ShowRecipientAddNewButton = true;
                ShowRecipientSignatureImage = true;
            }
            else
            {
                ShowRecipientSignature = true;
            }

            if (SelectedDeliveryNote.DriverSignature != null && SelectedDeliveryNote.DriverSignature.Length > 0)
            {
                ShowDriverSignature = false;
                ShowDriverAddNewButton = true;
                ShowDriverSignatureImage = true;
            }
            else
            {
                ShowDriverSignature = true;
            }
        }

        /// <summary>
        /// Rebuilds DependentNotes from the details of the concrete notes. It subscribes to each
        /// note's IsDependingNoteSelected so that ShouldSignAll, the selected quantity and the
        /// count refresh whenever a checkbox changes. Each call attaches handlers to the detail
        /// objects of that moment.
        /// </summary>
        private void UpdateDependentNotes()
        {
            DependentNotes = SelectedLocalNote.ConcreteDeliveryNotes.Select(x => x.DeliveryNoteDetail).ToList();
            DependentNotes.ForEach(x =>
            {
                x.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(x.IsDependingNoteSelected))
                    {
                        OnPropertyChanged(nameof(ShouldSignAll));
                        OnPropertyChanged(nameof(SelectedQuantity));
                        OnPropertyChanged(nameof(SelectedNotesCount));
                    }
                };
            });
        }

        /// <summary>
        /// Loads the user's notes with the same done flag as the open note. It keeps those with the
        /// same production day, vehicle, customer, construction site and concrete specification,
        /// flagged as self-collector and of a note type the behavior enables. For example, three
        /// matching notes and one with another specification leave two, which sets
        /// MultipleSelfCollectorNotesExist.
        /// </summary>
        public async Task InitSelfCollectorNotesMultiSignature(bool firstInitialization = false)
        {
            try
            {
                await ContentManager.Instance.GetDeliveryNoteFromDatabaseAsync(App.UserMail, SelectedLocalNote.IsMarkedAsDone).ContinueWith(async task =>
                {
                    if (task.IsCompleted)
                    {
                        var tempLocalNotes = task.Result.ToList().Distinct().Where(x => x.ProductionDateTime.Date == SelectedLocalNote.ProductionDateTime.Date && x.VehicleLicenseNumber == SelectedLocalNote.VehicleLicenseNumber && x.CustomerNumber == SelectedLocalNote.DeliveryNoteDetail.CustomerNo && x.ConstructionSiteNumber == SelectedLocalNote.DeliveryNoteDetail.ConstructionSiteNo && x.DeliveryNoteDetail.ConcreteSpecificationNo == SelectedLocalNote.DeliveryNoteDetail.ConcreteSpecificationNo && x.IsSelfCollectorNote && CollectiveSignatureSelfCollector.TypeIsActive(x.NoteType)).ToList();
                        
                        if(tempLocalNotes.Count > 1)
                        {
                            MultipleSelfCollectorNotesExist = true;
                        }
                        else
                        {
                            MultipleSelfCollectorNotesExist = false;
                        }

                        OnPropertyChanged(nameof(MultipleSelfCollectorNotesExist));

                        // Copies of the local notes are kept separately. Only the detail objects
                        // are bound for selection.
                        CollectiveSignatureBehaviorSelfCollectorLocalNotes = tempLocalNotes.Select(x => x.Copy()).ToList();

                        SelfCollectorNotesMultiSignature = tempLocalNotes.Select(x => x.DeliveryNoteDetail).ToList();

                        // Handlers are attached before the preselection below, so the loop that
                        // follows already raises the aggregate notifications once per note.
                        SelfCollectorNotesMultiSignature.ForEach(x =>
                        {
                            x.PropertyChanged += (s, e) =>
                            {
                                if (e.PropertyName == nameof(x.IsDependingNoteSelfCollectorSelected))
                                {
                                    OnPropertyChanged(nameof(ShouldSignAll));
                                    OnPropertyChanged(nameof(SelectedSelfCollectorQuantity));
                                    OnPropertyChanged(nameof(SelectedNotesSelfCollectorCount));
                                    OnPropertyChanged(nameof(SelfCollectorNotesCount));
                                }
                            };
                        });

                        // Every matching note, including the open one, starts as selected for the
                        // collective signature.
                        foreach (var item1 in SelfCollectorNotesMultiSignature)
                        {
                            item1.IsDependingNoteSelfCollectorSelected = true;
                            OnPropertyChanged(nameof(item1.IsDependingNoteSelfCollectorSelected));
                        }

                        OnPropertyChanged(nameof(SelfCollectorNotesMultiSignature));
                    }
                });
            }
            catch (Exception ex)
            {
                ex.LogError("InitSelfCollectorNotesMultiSignature");
            }
        }

        /// <summary>
        /// Replaces SelectedPumpNote with the deserialized summary when JSON is present. Otherwise
        /// the current object is kept. Each null time field becomes a zero TimeSpan and a null
        /// quantity becomes 0, so the bound pickers and entries always hold a value. The duration
        /// is shown only when it is above zero.
        /// </summary>
        void InitPumpNote()
        {
            if (!string.IsNullOrEmpty(SelectedLocalNote.SummaryNoteAsJson))
            {
                SelectedPumpNote = JsonConvert.DeserializeObject<PumpDeliveryNoteDto>(SelectedLocalNote.SummaryNoteAsJson);
            }

            UpdateDependentNotes();

            if (SelectedPumpNote != null && SelectedPumpNote.PumpSetupDateTimeBegin == null)
            {
                SelectedPumpNote.PumpSetupDateTimeBegin = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote != null && SelectedPumpNote.PumpDismantlinglDateTimeEnd == null)
            {
                SelectedPumpNote.PumpDismantlinglDateTimeEnd = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote != null && SelectedPumpNote.PumpDurationTime == null)
            {
                SelectedPumpNote.PumpDurationTime = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote != null && SelectedPumpNote.ConstructionSiteDepartureDateTime == null)
            {
                SelectedPumpNote.ConstructionSiteDepartureDateTime = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote != null && SelectedPumpNote.PumpDismantlinglDateTimeBegin == null)
            {
                SelectedPumpNote.PumpDismantlinglDateTimeBegin = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote != null && SelectedPumpNote.PumpBegin == null)
            {
                SelectedPumpNote.PumpBegin = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote != null && SelectedPumpNote.PumpEnd == null)
            {
                SelectedPumpNote.PumpEnd = new TimeSpan(0, 0, 0);
            }

            if (SelectedPumpNote?.PumpDurationTime != null)
            {
                if (SelectedPumpNote.PumpDurationTime > TimeSpan.Zero)
                {
                    ShowPumpDuration = true;
                }
            }

            if (SelectedPumpNote != null && SelectedPumpNote.DeliveryQuantity == null)
            {
                SelectedPumpNote.DeliveryQuantity = 0.00;
            }
        }

        /// <summary>
        /// Replaces SelectedSiloNote with the deserialized silo JSON when present. Otherwise the
        /// current object is kept.
        /// </summary>
        void InitSiloNote()
        {
            if (!string.IsNullOrEmpty(SelectedLocalNote.SiloNoteAsJson))
            {
                SelectedSiloNote = JsonConvert.DeserializeObject<SiloNoteDto>(SelectedLocalNote.SiloNoteAsJson);
            }

            if (SelectedSiloNote?.ConstructionSiteDepartureDateTime == default(TimeSpan))
            {
                SelectedSiloNote.ConstructionSiteDepartureDateTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The final quantity is shown when the behavior value is above zero. For non-pump notes, a
        /// directions quantity above zero also shows it. For example, a pump note with directions 8
        /// and behavior value 0 keeps it hidden.
        /// </summary>
        void InitFinalDeliveryQuantity()
        {
            if ((DeliveryQuantityBehavior != null && DeliveryQuantityBehavior.Value > 0))
            {
                ShowFinalDeliveredQuantity = true;
            }
            else if (DirectionsDeliveryQuantity != null && DirectionsDeliveryQuantity > 0 && !SelectedLocalNote.IsPumpNote)
            {
                ShowFinalDeliveredQuantity = true;
            }
            else
            {
                ShowFinalDeliveredQuantity = false;
            }
        }

        /// <summary>
        /// Eighty percent of the main display width, in the pixels reported by DeviceDisplay.
        /// </summary>
        public double OverlayWidthRequest => DeviceDisplay.MainDisplayInfo.Width * 0.8;

        List<DetailGroup> _detailGroupsList = new List<DetailGroup>();
        /// <summary>
        /// Each signer's strokes are a sequence of lines, each line a sequence of points.
        /// </summary>
        internal IEnumerable<IEnumerable<Point>> _RecipientStrokes = new List<IEnumerable<Point>>();
        internal IEnumerable<IEnumerable<Point>> _DriverStrokes = new List<IEnumerable<Point>>();
        internal IEnumerable<IEnumerable<Point>> _PlantStrokes = new List<IEnumerable<Point>>();

        /// <summary>
        /// Starts with a count of zero and a maximum of one. The first wait blocks until something
        /// calls Release, and the count can never go above one.
        /// </summary>
        SemaphoreSlim _savePriceSupplementSemaphore = new SemaphoreSlim(0, 1);

        List<LocalNotePriceSupplement> _originalPriceSupplements = new List<LocalNotePriceSupplement>();
    }
}

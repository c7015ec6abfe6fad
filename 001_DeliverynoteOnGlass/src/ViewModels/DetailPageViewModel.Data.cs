/*
 * Prepares the detail page's editable state for one delivery note and checks that state before
 * saving. SetData keeps a copy of the incoming local note and subscribes to changes on its
 * delivery note DTO. It then runs the initializers for the note's type, fills null times and empty
 * lists with defaults, and builds one writable property behavior per editable field.
 * AreAllMandatoryFieldsFilled reads the behaviors that SetData assigns. DestructConcreteNoteLists
 * removes the placeholder rows that InitConcreteNoteLists adds. The height properties turn group
 * and list row counts into a layout height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;

using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.Extensions;
using DeliveryNoteWebService.Common.Models;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel
    {
        #region Concrete notes

        /// <summary>
        /// If there are multi material or article notes we are going to initialize the DTO for proper 
        /// functionality of two-way binding
        /// </summary>
        private void InitConcreteNoteLists()
        {
            // Null lists are replaced with empty ones first, so the Count checks below cannot
            // dereference null and the bindings always get a list.
            if (SelectedDeliveryNote.CementAndAdditives == null)
            {
                SelectedDeliveryNote.CementAndAdditives = new List<DeliveryNoteMaterialDto>();
            }

            if (SelectedDeliveryNote.Admixtures == null)
            {
                SelectedDeliveryNote.Admixtures = new List<DeliveryNoteMaterialDto>();
            }

            if (SelectedDeliveryNote.Articles == null)
            {
                SelectedDeliveryNote.Articles = new List<DeliveryNoteArticleDto>();
            }

            // An empty list gets a single placeholder row whose name is the localized "no records"
            // text. DestructConcreteNoteLists recognizes the placeholder by exactly this text.
            if (SelectedDeliveryNote.CementAndAdditives.Count <= 0)
            {
                SelectedDeliveryNote.CementAndAdditives.Add(new DeliveryNoteMaterialDto { MaterialName = AppResources.NoRecordsFoundForToday });
            }

            if (SelectedDeliveryNote.Admixtures.Count <= 0)
            {
                SelectedDeliveryNote.Admixtures.Add(new DeliveryNoteMaterialDto { MaterialName = AppResources.NoRecordsFoundForToday });
            }

            if (SelectedDeliveryNote.Articles.Count <= 0)
            {
                // The article placeholder also carries ArticleUnit.NoUnit, so the row has a
                // defined unit alongside its name.
                SelectedDeliveryNote.Articles.Add(new DeliveryNoteArticleDto { ArticleUnit = ArticleUnit.NoUnit, Name = AppResources.NoRecordsFoundForToday });
            }
        }

        /// <summary>
        /// Usually when using the placeholder for lists, multiple materials, if there is just one element we want to have this info
        /// parsed to be stored in our DTO.
        /// </summary>
        private void DestructConcreteNoteLists()
        {
            // Only a one-element list can be the placeholder. Any lone entry whose name equals the
            // current localized "no records" text is treated as the placeholder and cleared. The
            // Count access assumes the lists are non-null, which InitConcreteNoteLists ensures.
            if (SelectedDeliveryNote.CementAndAdditives.Count == 1)
            {
                var material = SelectedDeliveryNote.CementAndAdditives.FirstOrDefault();

                if (material != null && material.MaterialName == AppResources.NoRecordsFoundForToday)
                {
                    SelectedDeliveryNote.CementAndAdditives.Clear();
                }
            }

            if (SelectedDeliveryNote.Admixtures.Count == 1)
            {
                var material = SelectedDeliveryNote.Admixtures.FirstOrDefault();

                if (material != null && material.MaterialName == AppResources.NoRecordsFoundForToday)
                {
                    SelectedDeliveryNote.Admixtures.Clear();
                }
            }

            if (SelectedDeliveryNote.Articles.Count == 1)
            {
                var material = SelectedDeliveryNote.Articles.FirstOrDefault();

                if (material != null && material.Name == AppResources.NoRecordsFoundForToday)
                {
                    SelectedDeliveryNote.Articles.Clear();
                }
            }
        }

        /// <summary>
        /// There can be lists that need defaults for proper behavior on time steppers
        /// </summary>
        private void InitDateTimesForConcreteNotes()
        {
            // Each missing time is set to TimeSpan.Zero (00:00) so the time steppers start from a
            // value instead of null. Existing values are left untouched.
            if (!SelectedDeliveryNote.ConstructionSiteArrivalDateTime.HasValue)
            {
                SelectedDeliveryNote.ConstructionSiteArrivalDateTime = TimeSpan.Zero;
            }

            if (!SelectedDeliveryNote.ConstructionSiteDischargingDateTimeBegin.HasValue)
            {
                SelectedDeliveryNote.ConstructionSiteDischargingDateTimeBegin = TimeSpan.Zero;
            }

            if (!SelectedDeliveryNote.ConstructionSiteDischargingDateTimeEnd.HasValue)
            {
                SelectedDeliveryNote.ConstructionSiteDischargingDateTimeEnd = TimeSpan.Zero;
            }

            if (!SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime.HasValue)
            {
                SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime = TimeSpan.Zero;
            }
        }

        #endregion

        public void SetData(LocalNote localNote,
            SignatureStatus argSelectedItemOperatorSignatureStatus,
            SignatureStatus argSelectedItemDriverSignatureStatus,
            SignatureStatus argSelectedItemCustomerSignatureStatus)
        {
            // The view model keeps the result of localNote.Copy() rather than localNote itself.
            // SelectedDeliveryNote is that result's DeliveryNoteDetail, so every later edit goes
            // through it.
            SelectedLocalNote = localNote.Copy();
            SelectedLocalNote.SetGetLocalTemplateSortOrderAsJson();
            SelectedDeliveryNote = SelectedLocalNote.DeliveryNoteDetail;

            // Forwards changes on the delivery note DTO to the view-model properties bound to
            // them. An arrival change reruns the pump or silo date correction, pushes the new
            // arrival into ArrivalBehavior and raises the dependent properties. ArrivalBehavior is
            // assigned further down, so events raised before that point skip the update through
            // the null-conditional call.
            SelectedDeliveryNote.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SelectedDeliveryNote.ConstructionSiteArrivalDateTime))
                {
                    if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
                    {
                        TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                        ArrivalBehavior?.Update(ConstructionSiteArrivalDateTime);

                        OnPropertyChanged(nameof(ConstructionSiteArrivalDateTime));
                        OnPropertyChanged(nameof(PumpBegin));
                        OnPropertyChanged(nameof(PumpEnd));
                    }

                    if (SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                    {
                        TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                        ArrivalBehavior?.Update(ConstructionSiteArrivalDateTime);

                        RaiseSiloPropertyChanges();
                    }
                }

                if (e.PropertyName == nameof(SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime))
                {
                    OnPropertyChanged(nameof(WaitingTimeForDischargingInMinutes));
                }

                // nameof yields only the member name string. These branches therefore fire when
                // the delivery note raises a change under the same name as the pump note property.
                if (e.PropertyName == nameof(SelectedPumpNote.PumpDurationTime))
                {
                    OnPropertyChanged(nameof(PumpDuration));
                }

                if (e.PropertyName == nameof(SelectedPumpNote.ConstructionSiteDepartureDateTime))
                {
                    OnPropertyChanged(nameof(ConstructionSiteDepartureDateTime));
                }

                if (e.PropertyName == nameof(SelectedPumpNote.ConstructionSiteDepartureDateTime))
                {
                    OnPropertyChanged(nameof(ConstructionSiteDepartureDateTime));
                }
            };

            // Signatures and attachments come first, then the type-specific initializers (pump,
            // concrete, self-collector, silo). The time and list defaults follow, then the detail
            // groups and finally the behaviors.
            InitSignatures(argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus,
                argSelectedItemCustomerSignatureStatus);
            InitLocalNoteAttachments();

            if (SelectedLocalNote.IsPumpNote)
            {
                InitPumpNote();
            }

            if (SelectedLocalNote.NoteType == DeliveryNoteType.Concrete)
            {
                UpdateDependentNotes();
            }

            // The multi-signature setup for self-collector notes needs both the Collection
            // delivery type and the collective-signature setting.
            if (SelectedDeliveryNote.DeliveryType == DeliveryType.Collection && CollectiveSignatureSelfCollector.AllowCollectiveSignaturesSelfCollector)
            {
                InitSelfCollectorNotesMultiSignature(false);
            }

            if (SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
            {
                InitSiloNote();
            }

            // Runs before the behaviors below are built, because each behavior is created from the
            // property's value at that moment.
            InitDateTimesForConcreteNotes();
            InitConcreteNoteLists();
            InitHandwrittenNotice();
            InitMessageTemplates();

            if (SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
            {
                InitActivities();
            }

            InitGroup();

            // Each behavior is looked up by property name and receives the current value plus a
            // setter lambda. The time setters also call the matching Set...Offset method before
            // assigning. PumpBegin and PumpEnd reuse the discharge begin and end offset setters.
            WaterOnSideBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(AdditionalWaterOnSite)).GetWritablePropertyBehavior<int?>(AdditionalWaterOnSite, i => AdditionalWaterOnSite = i);
            ArrivalBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(ConstructionSiteArrivalDateTime)).GetWritablePropertyBehavior<TimeSpan?>(ConstructionSiteArrivalDateTime, i =>
            {
                SetConstructionSiteArrivalDateTimeOffset(i);
                return ConstructionSiteArrivalDateTime = i;
            });

            UnloadingBeginBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(ConstructionSiteDischargingDateTimeBegin)).GetWritablePropertyBehavior<TimeSpan?>(ConstructionSiteDischargingDateTimeBegin, i =>
            {
                SetConstructionSiteDischargingDateTimeOffsetBegin(i);
                return ConstructionSiteDischargingDateTimeBegin = i;
            });
            UnloadingEndBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(ConstructionSiteDischargingDateTimeEnd)).GetWritablePropertyBehavior<TimeSpan?>(ConstructionSiteDischargingDateTimeEnd, i =>
            {
                SetConstructionSiteDischargingDateTimeOffsetEnd(i);
                return ConstructionSiteDischargingDateTimeEnd = i;
            });
            WaitingTimeBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(WaitingTimeForDischargingInMinutes)).GetWritablePropertyBehavior<int>(WaitingTimeForDischargingInMinutes, i => WaitingTimeForDischargingInMinutes = i);
            PumpBeginBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(PumpBegin)).GetWritablePropertyBehavior<TimeSpan?>(PumpBegin, i =>
            {
                SetConstructionSiteDischargingDateTimeOffsetBegin(i);
                return PumpBegin = i;
            });
            PumpEndBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(PumpEnd)).GetWritablePropertyBehavior<TimeSpan?>(PumpEnd, i =>
            {
                SetConstructionSiteDischargingDateTimeOffsetEnd(i);
                return PumpEnd = i;
            });
            // SetDeliveryQuantity runs before DeliveryQuantityBehavior captures DeliveryQuantity,
            // so the behavior starts from the value it sets.
            SetDeliveryQuantity();
            DeliveryQuantityBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(DeliveryQuantity)).GetWritablePropertyBehavior<double?>(DeliveryQuantity, i => DeliveryQuantity = i);
            PumpDurationBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(PumpDuration)).GetWritablePropertyBehavior<int?>(PumpDuration, i => PumpDuration = i);
            DepartureBehavior = PropertyBehavior.GetPropertyBehaviorItem(nameof(ConstructionSiteDepartureDateTime)).GetWritablePropertyBehavior<TimeSpan?>(ConstructionSiteDepartureDateTime, i =>
            {
                SetConstructionSiteDepartureDateTimeOffset(i);
                return ConstructionSiteDepartureDateTime = i;
            });

            InitPriceSupplements();

            // Only these note types get a final delivery quantity; bulk notes need the incoming
            // direction too.
            if (SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery || SelectedLocalNote.NoteType == DeliveryNoteType.Pump ||
                (SelectedLocalNote?.NoteType == DeliveryNoteType.Gravel && SelectedLocalNote?.DeliveryDirection == DeliveryDirection.Incoming))
            {
                InitFinalDeliveryQuantity();
            }

            // The additional-water field is shown only when a behavior was found for it.
            if (WaterOnSideBehavior != null)
            {
                ShowAdditionalWaterOnSite = true;
            }

            // Stores the note's app-side and server-side modified times in the shared provider
            // instance.
            DeliveryNoteSaveInformationProvider.Instance.LastSavedTimeFromActualDeliveryNoteApp = SelectedLocalNote.ModifiedDateFromApp;
            DeliveryNoteSaveInformationProvider.Instance.LastSavedTimeFromActualDeliveryNote = SelectedLocalNote.ModifiedDate;

            // SetDataFinished is set last, so it turns true only after the whole initialization
            // above has run.
            ArchiveDeliveryNote = true;
            SetDataFinished = true;
        }

        public bool SetDataFinished { get; private set; }

        /// <summary>
        /// Adds the caption of each missing mandatory field to one result, then appends the
        /// expression-based checks. Water is required except on pump notes, and waiting time is
        /// always required. Unloading begin and end are required only for notes that are neither
        /// pump nor silo. Pump notes also need pump begin, end, quantity, duration and departure.
        /// For example, a silo note missing arrival and departure yields Silo_ArrivalTimeCaption
        /// and Silo_DepartureTimeCaption, plus WaterAddition if water is empty.
        /// </summary>
        public PropertyBehaviorResult AreAllMandatoryFieldsFilled()
        {
            var mandatoryNotCompleted = new PropertyBehaviorResult();

            if (!SelectedLocalNote.IsPumpNote && !WaterOnSideBehavior.HasValue)
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.WaterAddition)]);

            // This is the generic arrival check. Silo notes get their own caption in the next
            // block. Hourly-paid and concrete-plant-exit notes get no arrival requirement.
            if (!ArrivalBehavior.HasValue &&
                SelectedDeliveryNote.NoteType != DeliveryNoteType.HourlyPaidTaskDelivery &&
                SelectedLocalNote.NoteType != DeliveryNoteType.Silo &&
                SelectedLocalNote.NoteType != DeliveryNoteType.ConcretePlantExit)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.ConstructionSiteArrival)]);
            }

            if (!ArrivalBehavior.HasValue &&
                SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.Silo_ArrivalTimeCaption)]);
            }

            if (!UnloadingBeginBehavior.HasValue &&
                !SelectedLocalNote.IsPumpNote &&
                SelectedLocalNote.NoteType != DeliveryNoteType.Silo)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.ConstructionSiteDischargingStart)]);
            }

            if (!UnloadingEndBehavior.HasValue &&
                !SelectedLocalNote.IsPumpNote &&
                SelectedLocalNote.NoteType != DeliveryNoteType.Silo)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.ConstructionSiteDischargingEnd)]);
            }

            if (!WaitingTimeBehavior.HasValue)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.ConstructionSiteWaitingForDischarging)]);
            }

            if (!PumpBeginBehavior.HasValue && SelectedLocalNote.IsPumpNote)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.PumpBegin)]);
            }

            if (!PumpEndBehavior.HasValue && SelectedLocalNote.IsPumpNote)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.PumpEnd)]);
            }

            if (!DeliveryQuantityBehavior.HasValue && SelectedLocalNote.IsPumpNote)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.FinalPumpedTargetQuantity)]);
            }

            if (!PumpDurationBehavior.HasValue && SelectedLocalNote.IsPumpNote)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.PumpDuration)]);
            }

            if (!DepartureBehavior.HasValue && SelectedLocalNote.IsPumpNote)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.DepartureFromSite)]);
            }

            if (!DepartureBehavior.HasValue && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
            {
                mandatoryNotCompleted.AddResult(Resources[nameof(AppResources.Silo_DepartureTimeCaption)]);
            }

            // Called before the expression check over SelectedDeliveryNote runs.
            SetHandwrittenNotice();

            var expressionCheck = PropertyBehavior.GetExpressionPropertyBehaviorResult(SelectedDeliveryNote);

            mandatoryNotCompleted.AddRange(expressionCheck);

            return mandatoryNotCompleted;
        }

        private void InitGroup()
        {
            // The groups are built with the localized resources and the culture current at call
            // time.
            DetailGroupsList = DetailGroupExtension.CreateDetailGroupsList(
                SelectedDeliveryNote,
                SelectedLocalNote,
                LocalizationManager.GetLocalizedResource(),
                LocalizationManager.CurrentCulture);
        }

        public List<DetailGroup> DetailGroupsList
        {
            get => _detailGroupsList;
            set
            {
                // DetailGroupsListHeight is derived from the group list, so it is raised together
                // with the list.
                SetProperty(ref _detailGroupsList, value);
                OnPropertyChanged(nameof(DetailGroupsListHeight));
            }
        }

        public bool DetailGroupsListIsVisible => DetailGroupsList?.Any() == true;

        public bool IsDetailGroupAndTextVisible
        {
            get
            {
                var _hasProductionOrderDeliveryNoteText = false;
                if (SelectedLocalNote != null && SelectedLocalNote.DeliveryNote != null)
                {
                    _hasProductionOrderDeliveryNoteText = !string.IsNullOrEmpty(SelectedLocalNote.DeliveryNote.ProductionOrderDeliveryNoteText);
                }

                // True when the production order text is non-empty or at least one detail group
                // exists. A null local note or delivery note counts as no text.
                return _hasProductionOrderDeliveryNoteText || (DetailGroupsList?.Any() == true);
            }
        }

        public double DetailGroupsListHeight
        {
            get
            {
                // for accessing a signature for customers we have to set this tiny additional distance
                var spaceAddition = EditBehavior.AllowEditing == false && ShowRecipientSignatureImage ? 500 : 0;

                // Si bien estamos en constructionsite debemos agregar este espacio adicional por el signpad "scroll" en iOS
                var iOSSpaceAdditionByScrollingSignpad = Device.RuntimePlatform == Device.iOS ? 500 : 0;

                var materialArticleSpace = CementAndAdditivesHeightRequest + AdmixturesHeightRequest + ArticlesHeightRequest;
                // The count covers the printable items across all groups, at 21 units each. To
                // that are added the three list heights, 500 on iOS, and 500 when editing is off
                // and the recipient signature image is shown. Example on Android with editing on:
                // 10 printable items, 1 cement, 2 admixtures and 1 article give 210 + 37 + 54 + 37
                // = 338.
                var groupCount = DetailGroupsList?.SelectMany(x => x.Where(y => y.PrintContent)).Count();

                // groupCount is null only when DetailGroupsList is null. The height is then 0 and
                // all the other terms are ignored.
                if (groupCount == null)
                    return 0;

                return Convert.ToDouble(groupCount * 21) + materialArticleSpace + iOSSpaceAdditionByScrollingSignpad + spaceAddition;
            }
        }

        /// <summary>
        /// A list takes a 20-unit header plus 17 units per row. After InitConcreteNoteLists an
        /// otherwise empty list holds the placeholder row, so it yields 37 rather than 0.
        /// </summary>
        public double CementAndAdditivesHeightRequest =>
            SelectedDeliveryNote.CementAndAdditives.Count > 0
                ? 20 + 17 * SelectedDeliveryNote.CementAndAdditives.Count
                : 0;

        public double AdmixturesHeightRequest =>
            SelectedDeliveryNote.Admixtures.Count > 0
                ? 20 + 17 * SelectedDeliveryNote.Admixtures.Count
                : 0;

        public double ArticlesHeightRequest =>
            SelectedDeliveryNote.Articles.Count > 0
                ? 20 + 17 * SelectedDeliveryNote.Articles.Count
                : 0;
    }
}

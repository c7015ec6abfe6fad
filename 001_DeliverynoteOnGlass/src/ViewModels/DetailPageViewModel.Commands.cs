/*
 * Binds the detail page's commands and exposes the properties the page edits on the selected
 * delivery, pump and silo notes. Most time and quantity setters follow one path: they write into
 * SelectedPumpNote, SelectedDeliveryNote or SelectedLocalNote, run the matching
 * TimeCorrectionHelper so that dependent times line up, call CheckImmediateSaveNecessary, and then
 * push fresh values into the WritablePropertyBehavior instances and raise change notifications.
 * The multi-selection members compute sums and counts over DependentNotes and
 * SelfCollectorNotesMultiSignature, which the select-all commands change. InitCommands must run
 * before ShouldSignAll is written, because its setter executes SelectAllDependingNoteCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliveryNoteWebService.Common;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        /// <summary>
        /// Init all commands. Initialize their corresponding methods and execution conditions.
        /// </summary>
        private void InitCommands()
        {
            // InitPumpCommands creates the pump-specific commands before the general ones below.
            InitPumpCommands();

            // Saving is asynchronous, so it uses AsyncCommand; the timestamp and signature actions
            // below are synchronous Xamarin.Forms commands.
            SaveCommand = new AsyncCommand(ExecuteSaveCommandAsync);

            // Each construction-site timestamp button is bound to its own Execute method.
            ConstructionSiteWaitingCommand =
                new Command(ExecuteConstructionSiteWaitingCommand);
            ConstructionSiteArrivalCommand =
                new Command(ExecuteConstructionSiteArrivalCommand);
            ConstructionSiteDischargingBeginCommand =
                new Command(ExecuteConstructionSiteDischargingBeginCommand);
            ConstructionSiteDischargingEndCommand =
                new Command(
                    ExecuteConstructionSiteDischargingEndCommand);

            //method for selecting all checkbox in the detail page
            SelectAllDependingNoteCommand = new Command(x =>
            {
                // The command parameter is unboxed straight to bool. A null or non-bool parameter
                // throws. When DependentNotes is null, no note changes, but the totals below are
                // still raised.
                DependentNotes?.ForEach(y =>
                {
                    y.IsDependingNoteSelected = (bool) x;
                    // nameof yields the plain member name, so this notification is raised on the
                    // view model, not on the note item.
                    OnPropertyChanged(nameof(y.IsDependingNoteSelected));
                });
                // The totals derived from the selection are raised after every note has been
                // flipped, so the summary is recomputed once against the final state.
                OnPropertyChanged(nameof(SelectedQuantity));
                OnPropertyChanged(nameof(ShouldSignAll));
                OnPropertyChanged(nameof(SelectedNotesCount));
            });

            //method for selecting all checkbox for **ConcreteSelfCollector** in the detail page
            SelectAllDependingNoteSelfCollectorCommand = new Command(x =>
            {
                // This does the same as the select-all above, but for the self-collector list and
                // its own selection flag.
                SelfCollectorNotesMultiSignature?.ForEach(y =>
                {
                    y.IsDependingNoteSelfCollectorSelected = (bool) x;
                    OnPropertyChanged(nameof(y.IsDependingNoteSelfCollectorSelected));
                });
                // ShouldSignAll is computed from DependentNotes only, so raising it here refreshes
                // the shared sign-all binding and does not reflect the self-collector selection.
                OnPropertyChanged(nameof(SelectedNotesSelfCollectorCount));
                OnPropertyChanged(nameof(ShouldSignAll));
                OnPropertyChanged(nameof(SelectedNotesSelfCollectorCount));
            });
            
            // Switches the driver area from the stored image to an editable pad and hides the
            // add-new button.
            DriverSignatureCommand = new Command(x =>
            {
                // These flags are plain auto-properties without notification, so each change is
                // raised explicitly below.
                ShowDriverSignature = true;
                ShowDriverSignatureImage = false;
                ShowDriverAddNewButton = false;
                OnPropertyChanged(nameof(ShowDriverSignature));
                OnPropertyChanged(nameof(ShowDriverSignatureImage));
                OnPropertyChanged(nameof(ShowDriverAddNewButton));
                OnPropertyChanged(nameof(ImmediateSaveInitialized));
                // ShowPlantTakeOverButton is raised after TakeDriverSignatureFromDocument, so it
                // reflects whatever that call changed.
                TakeDriverSignatureFromDocument();
                OnPropertyChanged(nameof(ShowPlantTakeOverButton));
            });

            // This mirrors the driver command for the plant operator, but it does not raise
            // ImmediateSaveInitialized.
            OperatorSignatureCommand = new Command(x =>
            {
                ShowOperatorSignature = true;
                ShowOperatorSignatureImage = false;
                ShowOperatorAddNewButton = false;
                OnPropertyChanged(nameof(ShowOperatorSignature));
                OnPropertyChanged(nameof(ShowOperatorSignatureImage));
                OnPropertyChanged(nameof(ShowOperatorAddNewButton));
                TakePlantSignatureFromDocument();
                OnPropertyChanged(nameof(ShowPlantTakeOverButton));
            });

            // The recipient variant only switches the visibility flags. It takes no signature over
            // from the document.
            RecipientSignatureCommand = new Command(x =>
            {
                ShowRecipientSignature = true;
                ShowRecipientSignatureImage = false;
                ShowRecipientAddNewButton = false;
                OnPropertyChanged(nameof(ShowRecipientSignature));
                OnPropertyChanged(nameof(ShowRecipientSignatureImage));
                OnPropertyChanged(nameof(ShowRecipientAddNewButton));
                OnPropertyChanged(nameof(ImmediateSaveInitialized));
            });
        }

        /// <summary>
        /// Pump object of the currently selected delivery note. 
        /// </summary>
        public PumpDeliveryNoteDto SelectedPumpNote { get; private set; }

        /// <summary>
        /// Simplified access to the setup time.
        /// </summary>
        public TimeSpan? PumpSetupDateTimeBegin
        {
            // Without a selected pump note, the getter returns null and the setter ignores writes.
            get => SelectedPumpNote?.PumpSetupDateTimeBegin;
            set
            {
                if (SelectedPumpNote == null)
                    return;

                SelectedPumpNote.PumpSetupDateTimeBegin = value;
                OnPropertyChanged(nameof(PumpSetupDateTimeBegin));
            }
        }

        /// <summary>
        /// Simplified access to the dismantling time.
        /// </summary>
        public TimeSpan? PumpDismantlingDateTimeBegin
        {
            get => SelectedPumpNote?.PumpDismantlinglDateTimeBegin;
            set
            {
                if (SelectedPumpNote == null)
                    return;

                SelectedPumpNote.PumpDismantlinglDateTimeBegin = value;
                OnPropertyChanged(nameof(PumpDismantlingDateTimeBegin));
            }
        }

        /// <summary>
        /// Simplified access to the pumping start time.
        /// </summary>
        public TimeSpan? PumpBegin
        {
            get => SelectedPumpNote?.PumpBegin;
            set
            {
                if (SelectedPumpNote == null)
                    return;

                // if I edit one of these properties, I need to adjust the other ones, too.
                SelectedPumpNote.PumpBegin = value;
                // The value is mirrored into the delivery note, which is dereferenced without a
                // null check. It must therefore exist whenever a pump note is selected.
                SelectedDeliveryNote.PumpBegin = value;
                // SwitchState.Begin tells the helper that the start was edited, so it adjusts the
                // related times against it. The save check and the notifications come afterwards,
                // so they see the corrected values.
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Begin,
                    SelectedLocalNote);
                CheckImmediateSaveNecessary();
                RaisePumpPropertyChanges();
            }
        }

        /// <summary>
        /// Simplified access to the pumping end time.
        /// </summary>
        public TimeSpan? PumpEnd
        {
            // The end time follows the same path as PumpBegin, but with SwitchState.End.
            get => SelectedPumpNote?.PumpEnd;
            set
            {
                if (SelectedPumpNote == null)
                    return;

                // if I edit one of these properties, I need to adjust the other ones, too.
                SelectedPumpNote.PumpEnd = value;
                SelectedDeliveryNote.PumpEnd = value;
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.End,
                    SelectedLocalNote);
                CheckImmediateSaveNecessary();
                RaisePumpPropertyChanges();
            }
        }

        /// <summary>
        /// The getter truncates the stored duration to whole minutes. For example, 1:29:45 gives
        /// 89. It returns 0, never null, when there is no note or no duration.
        /// </summary>
        public int? PumpDuration
        {
            get
            {
                if (SelectedPumpNote != null)
                {
                    if (SelectedPumpNote.PumpDurationTime.HasValue)
                    {
                        return (int) SelectedPumpNote?.PumpDurationTime?.TotalMinutes;
                    }
                }

                return 0;
            }

            set
            {
                // A null from the UI is ignored. Otherwise the minutes become a TimeSpan, so 90 is
                // stored as 1:30:00.
                if (!value.HasValue)
                    return;

                if (SelectedPumpNote == null)
                    return;

                // if I edit one of these properties, I need to adjust the other ones, too.
                // must be in TimeSpan
                SelectedPumpNote.PumpDurationTime = TimeSpan.FromMinutes(value.Value);
                // SwitchState.Duration lets the helper recompute the begin or end from the new
                // length.
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote,
                    SwitchState.Duration, SelectedLocalNote);
                CheckImmediateSaveNecessary();
                RaisePumpPropertyChanges();
                // nameof gives "PumpDurationTime", which is raised on the view model itself.
                OnPropertyChanged(nameof(SelectedPumpNote.PumpDurationTime));
                // A positive duration switches the duration display on. Zero or a negative value
                // never switches it off.
                if (value.Value > 0)
                {
                    ShowPumpDuration = true;
                    OnPropertyChanged(nameof(ShowPumpDuration));
                }
            }
        }

        public double? DeliveryQuantity
        {
            // This property reads and writes the pump note's quantity, not the delivery note's.
            get => SelectedPumpNote?.DeliveryQuantity;
            set
            {
                if (SelectedPumpNote == null)
                    return;

                // Nullable equality treats null and null as equal. An unchanged value therefore
                // raises nothing and triggers no save check.
                if (SelectedPumpNote.DeliveryQuantity.Equals(value))
                    return;

                SelectedPumpNote.DeliveryQuantity = value;
                OnPropertyChanged(nameof(DeliveryQuantity));
                CheckImmediateSaveNecessary();
            }
        }

        public double? DirectionsDeliveryQuantity
        {
            get => SelectedLocalNote?.DeliveryNote?.DeliveryQuantity;
            set
            {
                // A value is accepted only for hourly-paid notes and for incoming bulk notes. For
                // any other note the setter does nothing.
                if ((SelectedLocalNote?.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery) ||
                    (SelectedLocalNote?.NoteType == DeliveryNoteType.Gravel &&
                     SelectedLocalNote?.DeliveryDirection == (int) DeliveryDirection.Incoming))
                {
                    // Clearing the field falls back to TaskActivitiesSum instead of storing null.
                    var val = value ?? TaskActivitiesSum;

                    // The comparison is made before the assignment, so the save check runs only on
                    // a real change. InitFinalDeliveryQuantity and the notification run every
                    // time.
                    var check = !Equals(SelectedLocalNote.DeliveryNote.DeliveryQuantity, val);
                    SelectedLocalNote.DeliveryNote.DeliveryQuantity = val;
                    InitFinalDeliveryQuantity();
                    OnPropertyChanged(nameof(DirectionsDeliveryQuantity));
                    if (check)
                        CheckImmediateSaveNecessary();
                }
            }
        }
        
        #region Multiselection

        /// <summary>
        /// Enumerable.All is true on an empty list, so an empty non-null DependentNotes reads as
        /// "all selected". A null list reads false.
        /// </summary>
        public bool ShouldSignAll
        {
            get =>
                DependentNotes != null && DependentNotes.All(x => x.IsDependingNoteSelected);
            set
            {
                // The command runs only when the previously stored flag was false. Trace: writing
                // true selects all and stores true; writing false then only stores false; writing
                // false again runs the command and deselects all.
                if (!_shouldSignAll)
                {
                    SelectAllDependingNoteCommand.Execute(value);
                }

                _shouldSignAll = value;
            }
        }

        /// <summary>
        /// Gives 0 for a null or empty list. Otherwise it sums the quantities of the selected
        /// notes, and a selection with no notes also sums to 0.
        /// </summary>
        public double? SelectedQuantity =>
            DependentNotes == null || !(DependentNotes.Any())
                ? 0
                : DependentNotes.Where(x => x.IsDependingNoteSelected)
                    .Sum(x => x.DeliveryQuantity);

        /// <summary>
        /// Counts the selected notes whose customer has not yet signed. For example, 3 selected
        /// notes with 1 already signed give 2.
        /// </summary>
        public double? SelectedNotesCount =>
            DependentNotes != null && (DependentNotes.Any())
                ? DependentNotes.Count(x => x.IsDependingNoteSelected && !x.HasCustomerSigned)
                : 0;
        /// <summary>
        /// This is the self-collector counterpart of SelectedQuantity. It uses the self-collector
        /// selection flag.
        /// </summary>
        public double? SelectedSelfCollectorQuantity =>
            SelfCollectorNotesMultiSignature == null || !(SelfCollectorNotesMultiSignature.Any())
                ? 0
                : SelfCollectorNotesMultiSignature.Where(x => x.IsDependingNoteSelfCollectorSelected)
                    .Sum(x => x.DeliveryQuantity);

        /// <summary>
        /// Like SelectedNotesCount, this count skips notes that the customer has already signed.
        /// </summary>
        public double? SelectedNotesSelfCollectorCount =>
            SelfCollectorNotesMultiSignature != null && (SelfCollectorNotesMultiSignature.Any())
                ? SelfCollectorNotesMultiSignature.Count(x => x.IsDependingNoteSelfCollectorSelected && !x.HasCustomerSigned)
                : 0;

        /// <summary>
        /// The total number of self-collector notes, selected or not. It is 0 for a null or empty
        /// list.
        /// </summary>
        public double SelfCollectorNotesCount =>
            SelfCollectorNotesMultiSignature != null && (SelfCollectorNotesMultiSignature.Any())
                ? SelfCollectorNotesMultiSignature.Count
                : 0;

        #endregion

        public bool ShowPumpDuration
        {
            get => _showPumpDuration;
            set
            {
                // The notification is raised only when the value actually changes.
                if (value == _showPumpDuration)
                    return;
                _showPumpDuration = value;
                OnPropertyChanged(nameof(ShowPumpDuration));
            }
        }
        public bool ShowFinalDeliveredQuantity
        {
            get => _showFinalDeliveredQuantity;
            // SetProperty stores the value and notifies through the base class.
            set => SetProperty(ref _showFinalDeliveredQuantity, value);
        }

        /// <summary>
        /// The protected setters let derived view models assign or replace these commands.
        /// </summary>
        public Command DepartureCommand { get; protected set; }
        public Command SetupBeginCommand { get; protected set; }
        public Command SetupEndCommand { get; protected set; }
        public Command PumpBeginCommand { get; protected set; }
        public Command PumpEndCommand { get; protected set; }
        public Command PumpDurationCommand { get; protected set; }
        public Command RealTargetQuantityCommand { get; protected set; }

        /// <summary>
        /// Object of the currently selected delivery note. 
        /// </summary>
        public SiloNoteDto SelectedSiloNote { get; private set; }

        /// <summary>
        /// Defines if receiving note attachments is allowed or not.
        /// </summary>
        public AllowAttachmentBehavior AllowAttachmentBehavior { get; }

        /// <summary>
        /// Defines if it's allowed to change dispo item.
        /// </summary>
        public AllowToChangeDispoItemsBehaviour AllowToChangeDispoItems { get; }

        /// <summary>
        /// Defines if zero quantity approvals are allowed or not.
        /// Depends on configuration and property IsFirstApproval
        /// </summary>
        public AllowZeroQuantitySurchargesBehavior AllowZeroQuantitySurcharges { get; }

        /// <summary>
        /// Used to decide whether to allow editing after customer signature. This may or may not go away in the end.
        /// </summary>
        public AllowEditAfterRecipientSignedBehaviour EditBehavior { get; }

        /// <summary>
        /// Provides all signature properties. Action itself is executed above.
        /// </summary>
        public CollectiveSignatureBehavior CollectiveSignature { get; }
        /// <summary> ConcreteSelfCollector
        /// 
        /// </summary>
        public CollectiveSignatureBehaviorSelfCollector CollectiveSignatureSelfCollector { get; }

        /// <summary>
        /// Returns the list of all invisible behaviors as a container.
        /// </summary>
        public InvisiblePropertyBehaviorCollection InvisibleBehaviorCollection { get; }

        /// <summary>
        /// Provides the information about multi line descriptions.
        /// </summary>
        public MultiLineDescription MultiLineDescriptionBehavior { get; }

        /// <summary>
        /// A model covering functions regarding transport orders. 
        /// </summary>
        public TransportOrderModel TransportOrderModel { get; }

        /// <summary>
        /// If I press an action button (delivered quantity etc.) then rounds the time up (down) respectively.
        /// Enabled by default.
        /// </summary>
        public RoundTimesBehavior RoundBehavior { get; }
        
        public ReturnConcreteBehavior ReturnConcrete { get; }

        public PropertyBehavior PropertyBehavior { get; }

        /// <summary>
        /// In case a note was signed by the construction site, it should not be editable anymore.
        /// However, a permission exists to override this behaviour.
        /// </summary>
        public bool AllowEditing =>
            EditBehavior.AllowEditing ||
            (!EditBehavior.Check(_ => SelectedDeliveryNote.RecipientSignature.Length != 0));

        /// <summary>
        /// Object of the currently selected delivery note. 
        /// </summary>
        public LocalNote SelectedLocalNote { get; private set; }

        /// <summary>
        /// List of dependent notes for multisignature functionality.
        /// </summary>
        public List<DeliveryNoteDetailDto> DependentNotes { get; private set; }
        /// <summary>
        /// The self-collector notes offered for collective signing. The select-all command for
        /// self-collectors works on this list.
        /// </summary>
        public List<DeliveryNoteDetailDto> SelfCollectorNotesMultiSignature { get; private set; } // ConcreteSelfCollector
        public bool MultipleSelfCollectorNotesExist { get; set; }
        private List<LocalNote> CollectiveSignatureBehaviorSelfCollectorLocalNotes { get; set; }
        
        // DRIVER SIGNATURE
        public bool ShowDriverSignature { get; set; } // signature visible/editable
        public bool ShowDriverSignatureImage { get; set; } // signature image
        public bool ShowDriverAddNewButton { get; set; } // adding new(empty) signature enabled
        /// <summary>
        /// The page assigns this delegate so that the view model can pull the signature bytes
        /// asynchronously when it needs them.
        /// </summary>
        public Func<Task<byte[]>> DriverSignatureFromStream { get; set; }

        // RECIPIENT SIGNATURE
        public bool ShowRecipientSignature { get; set; }
        public bool ShowRecipientSignatureImage { get; set; }
        public bool ShowRecipientAddNewButton { get; set; }
        public Func<Task<byte[]>> RecipientSignatureFromStream { get; set; }

        // PLANT SIGNATURE
        public bool ShowOperatorSignature { get; set; }
        public bool ShowOperatorSignatureImage { get; set; }
        public bool ShowOperatorAddNewButton { get; set; }
        /// <summary>
        /// True only when the delivery note has a water adjustment greater than zero. A null note
        /// or a null adjustment gives false.
        /// </summary>
        public bool ShowMaxWaterAdjustment
        {
            get
            {
                if (SelectedDeliveryNote != null && SelectedDeliveryNote.WaterAdjustment.HasValue)
                    return SelectedDeliveryNote.WaterAdjustment.Value > 0;
                return false;
            }
        }

        /// <summary>
        /// Recomputed by GetMaxWaterAdjustment on every read. It is not cached.
        /// </summary>
        public double MaxWaterAdjustment => GetMaxWaterAdjustment();
        /// <summary>
        /// In order to hide plant takeover button when signing
        /// </summary>
        public bool ShowNewButtonForOperator =>
            !EditBehavior.Check(x =>
                this.SelectedDeliveryNote.RecipientSignature != null &&
                this.SelectedDeliveryNote.RecipientSignature.Length != 0) &&
            this.ShowOperatorAddNewButton;
        /// <summary>
        /// The driver's add-new button needs both its own flag and a false result from the edit
        /// check. The check's predicate first tests the recipient signature for null, then for
        /// bytes.
        /// </summary>
        public bool ShowNewButtonForDriver => 
            !EditBehavior.Check(x =>
                this.SelectedDeliveryNote.RecipientSignature != null &&
                this.SelectedDeliveryNote.RecipientSignature.Length != 0) &&
            this.ShowDriverAddNewButton;

        /// <summary>
        /// This applies the same rule to the construction-site signature's add-new button.
        /// </summary>
        public bool ShowNewButtonForConstructionSite =>
            !EditBehavior.Check(x =>
                this.SelectedDeliveryNote.RecipientSignature != null &&
                this.SelectedDeliveryNote.RecipientSignature.Length != 0) &&
            this.ShowRecipientAddNewButton;

        /// <summary>
        /// The page assigns this delegate to supply the plant operator's signature bytes.
        /// </summary>
        public Func<Task<byte[]>> OperatorSignatureFromStream { get; set; }
        public bool ShowNotice { get; set; }
        public bool ShowNoticeImage { get; set; }
        public bool ShowNoticeAddNewButton { get; set; }

        public bool ShowAdditionalWaterOnSite
        {
            get => _showAdditionalWaterOnSite;
            set => SetProperty(ref _showAdditionalWaterOnSite, value);
        }

        public int? AdditionalWaterOnSite
        {
            get => _additionalWaterOnSite;
            set
            {
                // The backing field is always updated. The delivery note and the save check are
                // touched only when a delivery note is selected.
                _additionalWaterOnSite = value;
                if (SelectedDeliveryNote != null)
                {
                    SelectedDeliveryNote.AdditionalWaterOnSite = value;
                    CheckImmediateSaveNecessary();
                }

                // The notification is raised even when the value is unchanged.
                OnPropertyChanged(nameof(AdditionalWaterOnSite));
            }
        }

        public bool ShowReturnConcreteQuantity
        {
            get => _showReturnConcreteQuantity;
            set
            {
                _showReturnConcreteQuantity = value;
                OnPropertyChanged(nameof(ShowReturnConcreteQuantity));
            }
        }

        public double? ReturnConcreteQuantity
        {
            get => _returnConcreteQuantity;
            set
            {
                _returnConcreteQuantity = value;
                // Like AdditionalWaterOnSite, the quantity is forwarded to the delivery note and
                // checked for saving only when a note is selected.
                if (SelectedDeliveryNote != null)
                {
                    SelectedDeliveryNote.ReturnConcreteQuantity = value;
                    CheckImmediateSaveNecessary();
                }

                OnPropertyChanged(nameof(ReturnConcreteQuantity));
            }
        }

        public bool IsActualPumpedQuantityPressed
        {
            get
            {
                // Each read resynchronises the backing field from the local note. The note's flag
                // is therefore the value that counts, and it falls back to false without a note.
                _isActualPumpedQuantityPressed = SelectedLocalNote?.IsActualPumpedQuantityPressed ?? false;
                return _isActualPumpedQuantityPressed;
            }
            set
            {
                _isActualPumpedQuantityPressed = value;
                if (SelectedLocalNote != null)
                {
                    // Writes go to the local note as well, so later reads return the same value.
                    SelectedLocalNote.IsActualPumpedQuantityPressed = value;
                }

                OnPropertyChanged(nameof(IsActualPumpedQuantityPressed));
            }
        }

        public int TimePickerIntervalInMinutes
        {
            get =>  _TimePickerIntervalInMinutes;
                
            set
            {
                // Values of zero or less are clamped to 1. For example, 0 or -5 become 1, while 15
                // is kept.
                _TimePickerIntervalInMinutes = value <= 0 ? 1 : value;
                OnPropertyChanged(nameof(TimePickerIntervalInMinutes));
            }
        }

        #region CorrectionBehaviors
        /// <summary>
        /// These behaviors hold copies of the editable values. The Raise methods below push fresh
        /// values into them after each correction.
        /// </summary>
        public WritablePropertyBehavior<int?> WaterOnSideBehavior { get; set; }
        public WritablePropertyBehavior<TimeSpan?> ArrivalBehavior { get; set; }
        public WritablePropertyBehavior<TimeSpan?> DepartureBehavior { get; set; }
        public WritablePropertyBehavior<TimeSpan?> UnloadingBeginBehavior { get; set; }
        public WritablePropertyBehavior<TimeSpan?> UnloadingEndBehavior { get; set; }
        public WritablePropertyBehavior<int> WaitingTimeBehavior { get; set; }
        
        public WritablePropertyBehavior<TimeSpan?> PumpBeginBehavior { get; set; }
        public WritablePropertyBehavior<TimeSpan?> PumpEndBehavior { get; set; }
        public WritablePropertyBehavior<double?> DeliveryQuantityBehavior { get; set; }
        public WritablePropertyBehavior<int?> PumpDurationBehavior { get; set; }

        /// <summary>
        /// After a pump time changes, arrival, departure and waiting time may have shifted as well.
        /// All of them are pushed into their behaviors first and then raised to the UI.
        /// </summary>
        private void RaisePumpPropertyChanges()
        {
            // Null-conditional calls allow behaviors that were never assigned.
            PumpEndBehavior?.Update(PumpEnd);
            PumpBeginBehavior?.Update(PumpBegin);
            PumpDurationBehavior?.Update(PumpDuration);
            WaitingTimeBehavior?.Update(WaitingTimeForDischargingInMinutes);
            ArrivalBehavior?.Update(ConstructionSiteArrivalDateTime);
            DepartureBehavior?.Update(ConstructionSiteDepartureDateTime);

            OnPropertyChanged(nameof(PumpBegin));
            OnPropertyChanged(nameof(PumpEnd));
            OnPropertyChanged(nameof(PumpDuration));
            OnPropertyChanged(nameof(ConstructionSiteArrivalDateTime));
            OnPropertyChanged(nameof(WaitingTimeForDischargingInMinutes));
            OnPropertyChanged(nameof(ConstructionSiteWaitingForDischargingDateTime));
            OnPropertyChanged(nameof(ConstructionSiteDepartureDateTime));
        }
        /// <summary>
        /// The concrete path refreshes the discharging window, waiting time and arrival. Departure
        /// is not touched here.
        /// </summary>
        private void RaiseConcretePropertyChanges()
        {
            UnloadingEndBehavior?.Update(ConstructionSiteDischargingDateTimeEnd);
            UnloadingBeginBehavior?.Update(ConstructionSiteDischargingDateTimeBegin);
            WaitingTimeBehavior?.Update(WaitingTimeForDischargingInMinutes);
            ArrivalBehavior?.Update(ConstructionSiteArrivalDateTime);

            OnPropertyChanged(nameof(WaitingTimeForDischargingInMinutes));
            OnPropertyChanged(nameof(ConstructionSiteDischargingDateTimeEnd));
            OnPropertyChanged(nameof(ConstructionSiteDischargingDateTimeBegin));
            OnPropertyChanged(nameof(ConstructionSiteArrivalDateTime));
            OnPropertyChanged(nameof(ConstructionSiteWaitingForDischargingDateTime));
        }
        /// <summary>
        /// The silo path refreshes waiting time, arrival and departure.
        /// </summary>
        private void RaiseSiloPropertyChanges()
        {
            WaitingTimeBehavior?.Update(WaitingTimeForDischargingInMinutes);
            ArrivalBehavior?.Update(ConstructionSiteArrivalDateTime);
            DepartureBehavior?.Update(ConstructionSiteDepartureDateTime);

            OnPropertyChanged(nameof(WaitingTimeForDischargingInMinutes));
            OnPropertyChanged(nameof(ConstructionSiteArrivalDateTime));
            OnPropertyChanged(nameof(ConstructionSiteDepartureDateTime));
            OnPropertyChanged(nameof(ConstructionSiteWaitingForDischargingDateTime));
        }

        public int WaitingTimeForDischargingInMinutes
        {
            get
            {
                // SelectedDeliveryNote is read without a null check, so it must be set before this
                // property is bound.
                if (SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime.HasValue)
                {
                    // The waiting time is truncated to whole minutes. For example, 12:40 gives 12.
                    return (int)SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime.Value
                        .TotalMinutes;
                }

                return 0;
            }
            set
            {
                // An unchanged value returns before any correction or save check runs.
                if (SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime
                    .Equals(TimeSpan.FromMinutes(value)))
                    return;

                SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime =
                    TimeSpan.FromMinutes(value);

                // The pump flag is tested first, so a pump note uses the pump correction whatever
                // its NoteType. Silo notes use the silo helper, and every other note uses the
                // concrete helper.
                if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
                {
                    TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote,
                        SwitchState.Wait, SelectedLocalNote);
                    RaisePumpPropertyChanges();
                }
                else if (SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                {
                    TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote,
                        SwitchState.Wait, SelectedLocalNote);
                    RaiseSiloPropertyChanges();
                }
                else
                {
                    TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote,
                        SwitchState.Wait, SelectedLocalNote);
                    RaiseConcretePropertyChanges();
                }

                // The save check runs after the type-specific correction, so it sees the adjusted
                // times.
                CheckImmediateSaveNecessary();
            }
        }


        #endregion
    }
}

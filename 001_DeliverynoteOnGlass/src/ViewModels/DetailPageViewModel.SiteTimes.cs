/*
 * Keeps the construction-site times of the selected delivery note in step across pump, silo and
 * concrete notes. Each time setter writes the value into the note and passes it to the correction
 * helper for the local note's kind, with a SwitchState naming the changed field. It then raises
 * that kind's property-change group and calls CheckImmediateSaveNecessary. The button commands
 * write the current rounded time of day through those setters and then repeat the correction
 * themselves. The remaining members copy signature pad contents into the note with change flags,
 * write edited dependent concrete notes back as JSON, and derive delivery quantities and the water
 * adjustment.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using Newtonsoft.Json;
using OnScreenSizeMarkup.Forms;
using Serilog.Events;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZXing.Common;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        public IAsyncCommand SaveCommand { get; protected set; }

        /// <summary>
        /// Arrival returns early on an equal value, so on an unchanged value neither the correction
        /// nor the save check runs. Unlike begin and end, it also has a silo branch using the silo
        /// helper.
        /// </summary>
        public TimeSpan? ConstructionSiteArrivalDateTime
        {
            get => SelectedDeliveryNote.ConstructionSiteArrivalDateTime;
            set
            {
                // Nullable Equals treats two nulls as equal, so clearing an already empty time
                // also returns here.
                if (SelectedDeliveryNote.ConstructionSiteArrivalDateTime.Equals(value))
                    return;

                SelectedDeliveryNote.ConstructionSiteArrivalDateTime = value;

                // Pump is tested before silo, so a note reported as a pump note never reaches the
                // silo helper. Every other kind, including a missing local note, falls to the
                // concrete helper.
                if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
                {
                    TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                    RaisePumpPropertyChanges();
                }
                else if (SelectedLocalNote != null && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                {
                    TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                    RaiseSiloPropertyChanges();
                }
                else
                {
                    TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                    RaiseConcretePropertyChanges();
                }

                CheckImmediateSaveNecessary();
            }
        }

        /// <summary>
        /// The value is stored and corrected even when it has not changed; only the save check
        /// depends on hasChanged.
        /// </summary>
        public TimeSpan? ConstructionSiteDischargingDateTimeBegin
        {
            get => SelectedDeliveryNote.ConstructionSiteDischargingDateTimeBegin;
            set
            {
                var hasChanged = !SelectedDeliveryNote.ConstructionSiteDischargingDateTimeBegin.Equals(value);
                SelectedDeliveryNote.ConstructionSiteDischargingDateTimeBegin = value;

                if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
                {
                    TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Begin, SelectedLocalNote);
                    RaisePumpPropertyChanges();
                }
                else
                {
                    // For silo notes the begin time is stored but not corrected, no property
                    // change is raised and no save check runs.
                    if (SelectedLocalNote != null && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                        return;

                    TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.Begin, SelectedLocalNote);
                    RaiseConcretePropertyChanges();
                }

                if (hasChanged)
                {
                    CheckImmediateSaveNecessary();
                }
            }
        }

        /// <summary>
        /// End follows the same pattern as begin: it always stores the value and runs the
        /// correction, saves only on change, and for silo notes it stores the value and returns.
        /// </summary>
        public TimeSpan? ConstructionSiteDischargingDateTimeEnd
        {
            get => SelectedDeliveryNote.ConstructionSiteDischargingDateTimeEnd;
            set
            {
                var hasChanged = !SelectedDeliveryNote.ConstructionSiteDischargingDateTimeEnd.Equals(value);
                SelectedDeliveryNote.ConstructionSiteDischargingDateTimeEnd = value;

                if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
                {
                    TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.End, SelectedLocalNote);
                    RaisePumpPropertyChanges();
                }
                else
                {
                    if (SelectedLocalNote != null && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                        return;

                    TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.End, SelectedLocalNote);
                    RaiseConcretePropertyChanges();
                }

                if (hasChanged)
                {
                    CheckImmediateSaveNecessary();
                }
            }
        }

        /// <summary>
        /// Waiting follows the same pattern as begin and end, but silo notes get their own
        /// correction instead of returning early.
        /// </summary>
        public TimeSpan? ConstructionSiteWaitingForDischargingDateTime
        {
            get => SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime;
            set
            {
                var hasChanged = !SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime.Equals(value);
                SelectedDeliveryNote.ConstructionSiteWaitingForDischargingDateTime = value;
                if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
                {
                    TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Wait, SelectedLocalNote);
                    RaisePumpPropertyChanges();
                }
                else if (SelectedLocalNote != null && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                {
                    TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote, SwitchState.Wait, SelectedLocalNote);
                    RaiseSiloPropertyChanges();
                }
                else
                {
                    TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.Wait, SelectedLocalNote);
                    RaiseConcretePropertyChanges();
                }

                if (hasChanged)
                {
                    CheckImmediateSaveNecessary();
                }
            }
        }

        /// <summary>
        /// Departure is held on the pump or silo note, not on SelectedDeliveryNote. For any other
        /// kind the getter returns null.
        /// </summary>
        public TimeSpan? ConstructionSiteDepartureDateTime
        {
            get
            {
                if (SelectedLocalNote.NoteType == DeliveryNoteType.Pump)
                {
                    return SelectedPumpNote?.ConstructionSiteDepartureDateTime;
                }

                return SelectedLocalNote.NoteType == DeliveryNoteType.Silo
                    ? SelectedSiloNote?.ConstructionSiteDepartureDateTime
                    : null;
            }
            set
            {
                // With neither a pump note nor a silo note loaded, the setter ignores the value
                // entirely.
                if (SelectedPumpNote == null && SelectedSiloNote == null)
                    return;

                // For kinds other than pump and silo, no case matches and the value is dropped,
                // but CheckImmediateSaveNecessary below still runs.
                switch (SelectedLocalNote.NoteType)
                {
                    case DeliveryNoteType.Pump:
                    {
                        if (SelectedPumpNote.ConstructionSiteDepartureDateTime.Equals(value))
                            return;

                        SelectedPumpNote.ConstructionSiteDepartureDateTime = value;

                        TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Departure, SelectedLocalNote);
                        RaisePumpPropertyChanges();
                        break;
                    }
                    case DeliveryNoteType.Silo:
                    {
                        if (SelectedSiloNote.ConstructionSiteDepartureDateTime.Equals(value))
                            return;

                        SelectedSiloNote.ConstructionSiteDepartureDateTime = value.Value;
                        TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote, SwitchState.Departure, SelectedLocalNote);
                        RaiseSiloPropertyChanges();
                        break;
                    }
                }

                CheckImmediateSaveNecessary();
            }
        }

        /// <summary>
        /// Any English culture gets the 12-hour pattern, e.g. 14:05 shows as "02:05 PM"; every
        /// other language gets "HH:mm" as "14:05".
        /// </summary>
        public string TimeFormat
        {
            get
            {
                var localeLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                return localeLanguage.ToLower() == "en" ? "hh:mm tt" : "HH:mm";
            }
        }

        /// <summary>
        /// Uses the same language test as TimeFormat, so the picker's clock mode matches the
        /// displayed pattern.
        /// </summary>
        public bool TimePickerIs24Hour
        {
            get
            {
                var localeLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                return localeLanguage.ToLower() != "en";
            }
        }

        public Command ConstructionSiteArrivalCommand { get; protected set; }
        public Command ConstructionSiteDischargingBeginCommand { get; protected set; }
        public Command ConstructionSiteDischargingEndCommand { get; protected set; }
        public Command ConstructionSiteWaitingCommand { get; protected set; }
        public Command DriverSignatureCommand { get; protected set; }
        public Command OperatorSignatureCommand { get; protected set; }
        public Command RecipientSignatureCommand { get; protected set; }
        public Command SelectAllDependingNoteCommand { get; protected set; }
        public Command SelectAllDependingNoteSelfCollectorCommand { get; protected set; }

        /// <summary>
        /// Setting the index, even to the same value, raises the change and runs TabTappedCommand
        /// with the index as text, e.g. 2 becomes "2".
        /// </summary>
        public int CurrentTabIndex
        {
            get => _currentTabIndex;
            set
            {
                _currentTabIndex = value;
                OnPropertyChanged(nameof(CurrentTabIndex));
                
                TabTappedCommand?.Execute(value.ToString());
            }
        }

        public int SignatureTabIndex { get; set; }

        /// <summary>
        /// Lets other code raise SignatureTabbed with the signature tab index; nothing happens
        /// without subscribers.
        /// </summary>
        public void RaiseSignatureTabbed(int signatureIndex)
        {
            SignatureTabbed?.Invoke(this, signatureIndex);
        }

        /// <summary>
        /// Raises MainTabChanged with the selected main tab index for any subscribers.
        /// </summary>
        public void RaiseMainTabChange(int selectedTabIndex)
        {
            MainTabChanged?.Invoke(this, selectedTabIndex);
        }

        /// <summary>
        /// Derives the pump duration in whole minutes from PumpBegin and PumpEnd. For example,
        /// 08:15 (495) to 10:40 (640) gives 145. Floor drops seconds left in TotalMinutes.
        /// </summary>
        private void ExecutePumpDurationCommand(object data)
        {
            var beginInMinutes = PumpBegin?.TotalMinutes ?? TimeSpan.Zero.TotalMinutes;
            var endInMinutes = PumpEnd?.TotalMinutes ?? TimeSpan.Zero.TotalMinutes;

            // A missing time and a time of exactly 00:00 both count as unset, so no duration is
            // computed.
            if (beginInMinutes == TimeSpan.Zero.TotalMinutes || endInMinutes == TimeSpan.Zero.TotalMinutes)
                return;

            PumpDuration = Convert.ToInt32(Math.Floor(endInMinutes - beginInMinutes));

            // The duration is already stored at this point. Without a local note, the behavior
            // update, the correction, the save check and the notifications are skipped.
            if (SelectedLocalNote == null)
                return;

            PumpDurationBehavior.Update(PumpDuration);

            TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Duration, SelectedLocalNote);
            CheckImmediateSaveNecessary();
            OnPropertyChanged(nameof(PumpDuration));
            OnPropertyChanged(nameof(PumpBegin));
            OnPropertyChanged(nameof(PumpEnd));
        }

        /// <summary>
        /// Fills the waiting time as the gap between arrival and the start of work. Arrival 09:10
        /// (550) and begin 09:40 (580) give 30 minutes.
        /// </summary>
        private void ExecuteConstructionSiteWaitingCommand(object data)
        {
            MagicLogger.Instance.LogAsync(LogEventLevel.Debug, $"WaitingTime Button pressed.")
                .SafeFireAndForget(false);

            var pumpBeginInMinutes = PumpBegin?.TotalMinutes ?? TimeSpan.Zero.TotalMinutes;
            var dischargingBeginInMinutes = ConstructionSiteDischargingDateTimeBegin?.TotalMinutes ?? TimeSpan.Zero.TotalMinutes;
            var arrivalInMinutes = ConstructionSiteArrivalDateTime?.TotalMinutes ?? TimeSpan.Zero.TotalMinutes;

            // Pump notes measure to PumpBegin. Every other case, including a missing local note,
            // measures to the discharging begin.
            var beginInMinutes = SelectedLocalNote == null
                ? dischargingBeginInMinutes
                : SelectedLocalNote.IsPumpNote
                    ? pumpBeginInMinutes
                    : dischargingBeginInMinutes;

            // If either end is unset, or midnight, a fixed 5 minutes is used.
            if (beginInMinutes == TimeSpan.Zero.TotalMinutes || arrivalInMinutes == TimeSpan.Zero.TotalMinutes)
            {
                ConstructionSiteWaitingForDischargingDateTime = TimeSpan.FromMinutes(5);
            }
            else
            {
                // An arrival later than the begin would give a negative gap, so it also falls back
                // to 5 minutes.
                ConstructionSiteWaitingForDischargingDateTime =
                    arrivalInMinutes > beginInMinutes
                        ? TimeSpan.FromMinutes(5)
                        : TimeSpan.FromMinutes(beginInMinutes - arrivalInMinutes);
            }

            // Setting the property has already run this correction when the value changed. This
            // block runs it again whatever the value was.
            if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
            {
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Wait, SelectedLocalNote);
                RaisePumpPropertyChanges();
            }
            else if (SelectedLocalNote != null && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
            {
                TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote, SwitchState.Wait, SelectedLocalNote);
                RaiseSiloPropertyChanges();
            }
            else
            {
                TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.Wait, SelectedLocalNote);
                RaiseConcretePropertyChanges();
            }

            CheckImmediateSaveNecessary();
        }

        /// <summary>
        /// Stamps the arrival with the rounded current time of day through the property setter, so
        /// the setter's correction and save check run first.
        /// </summary>
        private void ExecuteConstructionSiteArrivalCommand(object data)
        {
            ConstructionSiteArrivalDateTime = RoundBehavior.Execute(DateTime.Now.TimeOfDay);

            // The offset is set from the property as read back, so it receives the value left
            // after the setter's correction.
            SetConstructionSiteArrivalDateTimeOffset(ConstructionSiteArrivalDateTime);

            if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
            {

                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                RaisePumpPropertyChanges();
            }
            else if (SelectedLocalNote != null && SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
            {
                TimeCorrectionHelper4SiloNotes.CheckDates(SelectedSiloNote, SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                RaiseSiloPropertyChanges();
            }
            else
            {
                TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.Arrival, SelectedLocalNote);
                RaiseConcretePropertyChanges();
            }

            CheckImmediateSaveNecessary();
        }

        /// <summary>
        /// There is no silo branch here. For silo notes the setter returns early, and the else
        /// branch below then runs the concrete helper.
        /// </summary>
        private void ExecuteConstructionSiteDischargingBeginCommand(object data)
        {
            ConstructionSiteDischargingDateTimeBegin = RoundBehavior.Execute(DateTime.Now.TimeOfDay);

            SetConstructionSiteDischargingDateTimeOffsetBegin(ConstructionSiteDischargingDateTimeBegin);

            if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
            {
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.Begin, SelectedLocalNote);
                RaisePumpPropertyChanges();
            }
            else
            {
                TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.Begin, SelectedLocalNote);
                RaiseConcretePropertyChanges();
            }

            CheckImmediateSaveNecessary();

            // Raised on the note itself so bindings to its arrival and end times refresh after the
            // begin-triggered correction.
            SelectedDeliveryNote.RaisePropertyChanged(nameof(SelectedDeliveryNote.ConstructionSiteArrivalDateTime));
            SelectedDeliveryNote.RaisePropertyChanged(nameof(SelectedDeliveryNote.ConstructionSiteDischargingDateTimeEnd));
        }

        /// <summary>
        /// Like the begin command, this has no silo branch, so silo notes are corrected by the
        /// concrete helper here.
        /// </summary>
        private void ExecuteConstructionSiteDischargingEndCommand(object data)
        {
            ConstructionSiteDischargingDateTimeEnd = RoundBehavior.Execute(DateTime.Now.TimeOfDay);

            SetConstructionSiteDischargingDateTimeOffsetEnd(ConstructionSiteDischargingDateTimeEnd);

            if (SelectedLocalNote != null && SelectedLocalNote.IsPumpNote)
            {
                TimeCorrectionHelper4PumpNotes.CheckDates(SelectedPumpNote, SelectedDeliveryNote, SwitchState.End, SelectedLocalNote);
                RaisePumpPropertyChanges();
            }
            else
            {
                TimeCorrectionHelper4ConcreteNotes.CheckDates(SelectedDeliveryNote, SwitchState.End, SelectedLocalNote);
                RaiseConcretePropertyChanges();
            }

            CheckImmediateSaveNecessary();
        }
        
        /// <summary>
        /// Reads the three signature pads into the note, but only once the pads are initialized. A
        /// pad that yields null leaves its stored signature untouched.
        /// </summary>
        private async Task SetSignatures()
        {
            if (!AreSignaturesInitialized)
                return;

            // Driver
            var driverSignatureStream = await DriverSignatureFromStream();
            if (driverSignatureStream != null)
            {
                // A missing stored signature becomes an empty array so SequenceEqual can compare
                // against the pad bytes.
                SelectedDeliveryNote.DriverSignature ??= new byte[0];
                // The flag is ORed, so once set it stays true for later reads, and each later read
                // overwrites the stored driver signature.
                SelectedLocalNote.IsDriverSignatureChanged |= !SelectedDeliveryNote.DriverSignature
                    .SequenceEqual(driverSignatureStream);

                // A driver signature neither changed nor taken over stays as stored; the operator
                // and recipient pads are still read.
                if (SelectedLocalNote.IsDriverSignatureChanged)
                    SelectedDeliveryNote.DriverSignature = driverSignatureStream;
            }

            // Operator
            var operatorSignatureStream = await OperatorSignatureFromStream();
            if (operatorSignatureStream != null)
            {
                SelectedDeliveryNote.OperatorSignature ??= new byte[0];
                // Once the operator signature is flagged as changed, later calls leave the stored
                // signature and the flag as they are, and go on to the recipient.
                if (!SelectedLocalNote.IsFactorySignatureChanged)
                {
                    SelectedLocalNote.IsFactorySignatureChanged =
                        !SelectedDeliveryNote.OperatorSignature.SequenceEqual(operatorSignatureStream);

                    SelectedDeliveryNote.OperatorSignature = operatorSignatureStream;
                }
            }

            // Recipient
            var recipientSignatureStream = await RecipientSignatureFromStream();
            // The recipient is read last, so the early return below skips nothing else.
            if (recipientSignatureStream != null)
            {
                // With immediate save and the take-over button shown, the recipient signature is
                // cleared to an empty array whatever the pad holds.
                if (ImmediateSave.ImmediateSave && ShowRecipientTakeOverButton)
                {
                    SelectedDeliveryNote.RecipientSignature = new byte[0];
                    return;
                }

                SelectedDeliveryNote.RecipientSignature ??= new byte[0];
                // As with the operator, only the first differing read is recorded. Once flagged,
                // later pad contents are not stored.
                if (!SelectedLocalNote.IsRecipientSignatureChanged)
                {
                    SelectedLocalNote.IsRecipientSignatureChanged =
                        !SelectedDeliveryNote.RecipientSignature.SequenceEqual(recipientSignatureStream);

                    SelectedDeliveryNote.RecipientSignature = recipientSignatureStream;
                }
            }
        }

        /// <summary>
        /// Writes edited dependent notes back into the local note's JSON. For each dependent
        /// concrete note, the copy in DependentNotes with the same Id replaces its detail JSON, and
        /// the note rebuilds its detail from it.
        /// </summary>
        private void UpdateDependentNote()
        {
            var dependentNotes = SelectedLocalNote.ConcreteDeliveryNotes.ToList();
            foreach (var localNote in dependentNotes)
            {
                var dependingNote = DependentNotes.FirstOrDefault(x => x.Id == localNote.Id);
                // Notes without a matching Id keep their existing detail JSON.
                if (dependingNote != null)
                {
                    localNote.DeliveryNoteDetailAsJson = JsonConvert.SerializeObject(dependingNote);

                    localNote.ReInitializeDetailNote();
                }
            }

            // The whole list is serialized back and the local note rebuilds its dependent notes,
            // so its JSON stays the source they are read from.
            SelectedLocalNote.ConcreteDeliveryNotesAsJson = JsonConvert.SerializeObject(dependentNotes);
            SelectedLocalNote.ReInitializeDependentConcreteNotes();
        }

        /// <summary>
        /// A quantity already set to zero or more stays untouched while the actual pumped quantity
        /// button is pressed.
        /// </summary>
        private void SetDeliveryQuantity()
        {
            if (DeliveryQuantity.HasValue && DeliveryQuantity.Value >= 0 && IsActualPumpedQuantityPressed)
                return;

            // Pump notes take the installed quantity of their concrete notes. Hourly task
            // deliveries and outgoing gravel notes derive a directions quantity instead. Every
            // other kind is left unchanged.
            if (SelectedLocalNote.NoteType == DeliveryNoteType.Pump)
            {
                DeliveryQuantity = SelectedLocalNote.ConcreteNotesInstalledQuantity;
            }
            else if (SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery ||
                     SelectedLocalNote?.NoteType == DeliveryNoteType.Gravel && SelectedLocalNote?.DeliveryDirection == DeliveryDirection.Out)
            {
                SetDirectionsDeliveryQuantity();
            }
        }
        
        /// <summary>
        /// Sets DirectionsDeliveryQuantity from the note's activities, with the first matching case
        /// winning. It does nothing while the actual pumped quantity button is pressed.
        /// </summary>
        private void SetDirectionsDeliveryQuantity()
        {
            if (IsActualPumpedQuantityPressed)
                return;

            // A null activity list is replaced with an empty collection, so the Any checks below
            // can run.
            Activities ??= new ObservableCollection<LocalNoteActivity>();
            
            // Only task activities whose unit text matches the note's quantity unit, ignoring
            // case, are summed. Other units are ignored, not converted.
            if (SelectedLocalNote.DeliveryNote != null && SelectedLocalNote.DeliveryNote.QuantityUnit != null&& Activities.Any())
            {
                // Only task activities count. With a unit of m3 on the note, only activities whose
                // unit text is m3 in any case are summed.
                var activities = Activities.Where(x => x.ActivityType == ActivityTypes.Task).ToList();
                DirectionsDeliveryQuantity = activities
                    .Where(x => x.Unit.ToString().ToLowerInvariant().Equals(SelectedLocalNote.DeliveryNote.QuantityUnit.ToString().ToLowerInvariant()))
                    .Sum(x => x.Quantity);
            }
            else if (Activities.Any())
            {
                // With activities but no note quantity unit, the precomputed TaskActivitiesSum is
                // used without any unit filter.
                DirectionsDeliveryQuantity = TaskActivitiesSum;
            }
            else if (SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity is > 0 && !SelectedLocalNote.IsPumpNote)
            {
                DirectionsDeliveryQuantity = DeliveryQuantity;
            }
        }
        
        /// <summary>
        /// Returns the product of the water adjustment and the delivery quantity, e.g. 2.5 and 8
        /// give 20. It returns 0 when no local note is selected or either value is null, zero or
        /// negative.
        /// </summary>
        private double GetMaxWaterAdjustment()
        {
            var value = 0d;
            if (SelectedLocalNote == null ||
                SelectedDeliveryNote.WaterAdjustment is not > 0 or null ||
                SelectedDeliveryNote.DeliveryQuantity is not > 0 or null)
                return value;

            var waterAdjustment = (double)SelectedDeliveryNote.WaterAdjustment.Value;
            var deliveryQuantity = (double)SelectedDeliveryNote.DeliveryQuantity.Value;
            value = waterAdjustment * deliveryQuantity;
            return value;
        }
    }
}

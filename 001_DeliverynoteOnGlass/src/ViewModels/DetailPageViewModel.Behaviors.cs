/*
 * Turns time-of-day inputs into date-time offsets on the selected local note, switches between
 * three tabs, and manages pending plant, driver and recipient signatures under an immediate-save
 * behavior. It also parses numeric user input and keeps a notice text in step with the
 * handwritten-notice image on the delivery note. The time setters join a TimeSpan to a date:
 * today, the date already stored, or the production date. For signatures, the Check methods load
 * pending bytes into private fields, the take-over properties turn true while those bytes exist,
 * and the Overtake methods copy them onto the delivery note and clear them. Edits to NoticeText
 * and IsMarkedAsDone call CheckImmediateSaveNecessary, which reads ImmediateSave directly, so
 * InitImmediateSave has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        #region Behaviors - Properties

        /// <summary>
        /// Arrival is only touched here while no discharging time exists. If arrival is unset it
        /// becomes today plus the value; if it is set, its date is kept and its time replaced. For
        /// example, a stored arrival at 07:00 with a value of 08:30 becomes 08:30 on the same day.
        /// </summary>
        private void SetConstructionSiteArrivalDateTimeOffset(TimeSpan? value)
        {
            if (SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin == null &&
                SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd == null)
                if (SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset == null)
                    SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset = GetDateTimeOffset(value);
                else if (value != null)
                    SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset =
                        new DateTimeOffset(
                            SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset.Value.Date.Add(value.Value));
            // GetDateTimeOffset never returns null, so this fallback runs only when a discharging
            // time already exists and arrival is still unset. In that case arrival is built from
            // the production date instead of today.
            if (SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset == null)
                SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset =
                    GetDateTimeOffsetWithProduction(SelectedLocalNote, value);
        }

        /// <summary>
        /// A new begin gets today's date only while both discharging fields are unset. If begin is
        /// unset but end is set, nothing changes.
        /// </summary>
        private void SetConstructionSiteDischargingDateTimeOffsetBegin(TimeSpan? value)
        {
            if (SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin == null &&
                SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd == null)
            {
                SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin = GetDateTimeOffset(value);
            }
            else if (SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin != null)
            {
                // The date is kept and only the time is swapped, and only when the value is
                // non-null and differs from the stored time.
                if (!SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.TimeOfDay.Equals(value) &&
                    value != null)
                    SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin =
                        SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin.Value.Date.Add(value.Value);
            }
        }

        /// <summary>
        /// Unlike begin, end is filled from today whenever it is unset, whether or not begin
        /// exists. A null value stores DateTimeOffset.MinValue rather than null.
        /// </summary>
        private void SetConstructionSiteDischargingDateTimeOffsetEnd(TimeSpan? value)
        {
            if (SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd == null)
                SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd = GetDateTimeOffset(value);
            else if (!SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.TimeOfDay.Equals(value) &&
                     value != null)
                SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd =
                    SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd.Value.Date.Add(value.Value);
        }

        /// <summary>
        /// Plain overwrite with no check of earlier values; a null value stores
        /// DateTimeOffset.MinValue.
        /// </summary>
        private void SetPumpSetupDateTimeOffsetBegin(TimeSpan? value)
        {
            SelectedLocalNote.PumpSetupDateTimeOffsetBegin = GetDateTimeOffset(value);
        }

        private void SetPumpDismantlingDateTimeOffsetBegin(TimeSpan? value)
        {
            SelectedLocalNote.PumpDismantlingDateTimeOffsetBegin = GetDateTimeOffset(value);
        }

        private void SetConstructionSiteDepartureDateTimeOffset(TimeSpan? value)
        {
            SelectedLocalNote.ConstructionSiteDepartureDateTimeOffset = GetDateTimeOffset(value);
        }

        /// <summary>
        /// Returns MinValue for no time. Otherwise the time goes on the production date, or on the
        /// minimum date when no production date is set, so 06:15 without a production date gives
        /// 06:15 on DateTimeOffset.MinValue.
        /// </summary>
        public static DateTimeOffset GetDateTimeOffsetWithProduction(LocalNote localNote, TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue) return DateTimeOffset.MinValue;

            if (localNote.ProductionDateTime != default)
                return new DateTimeOffset(localNote.ProductionDateTime.Date.Add(timeSpan.Value));
            return DateTimeOffset.MinValue.Add(timeSpan.Value);
        }

        private DateTimeOffset GetDateTimeOffset(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue) return DateTimeOffset.MinValue;

            var dateTime = DateTime.Now.Date.Add(timeSpan.Value);
            // The Date component has unspecified kind, so this constructor applies the device's
            // local offset.
            return new DateTimeOffset(dateTime);
        }

        /// <summary>
        /// Copies times that arrived through behaviors into note fields that are still empty. Each
        /// value is used only when it is positive and its target field is null, so times already on
        /// the note are never overwritten here.
        /// </summary>
        private void SetDateTimeOffsetsIfTimesAreSetFromOutsideApp()
        {
            if (ArrivalBehavior.Value > TimeSpan.Zero &&
                SelectedLocalNote.ConstructionSiteArrivalDateTimeOffset == null)
                SetConstructionSiteArrivalDateTimeOffset(ConstructionSiteArrivalDateTime);

            if (DepartureBehavior.Value > TimeSpan.Zero &&
                SelectedLocalNote.ConstructionSiteDepartureDateTimeOffset == null)
                SetConstructionSiteDepartureDateTimeOffset(ConstructionSiteDepartureDateTime);

            // For pump notes, the pump begin and end values go to the discharging begin and end
            // fields, gated on the pump setup and dismantling fields being unset. The selected
            // pump note then supplies the setup and dismantling times themselves.
            if (SelectedLocalNote.IsPumpNote)
            {
                if (PumpBeginBehavior.Value > TimeSpan.Zero &&
                    SelectedLocalNote.PumpSetupDateTimeOffsetBegin == null)
                    SetConstructionSiteDischargingDateTimeOffsetBegin(PumpBegin);

                if (PumpEndBehavior.Value > TimeSpan.Zero &&
                    SelectedLocalNote.PumpDismantlingDateTimeOffsetBegin == null)
                    SetConstructionSiteDischargingDateTimeOffsetEnd(PumpEnd);

                if (SelectedPumpNote != null)
                {
                    if (SelectedPumpNote.PumpSetupDateTimeBegin > TimeSpan.Zero &&
                        SelectedLocalNote.PumpSetupDateTimeOffsetBegin == null)
                        SetPumpSetupDateTimeOffsetBegin(PumpSetupDateTimeBegin);

                    if (SelectedPumpNote.PumpDismantlinglDateTimeBegin > TimeSpan.Zero &&
                        SelectedLocalNote.PumpDismantlingDateTimeOffsetBegin == null)
                        SetPumpDismantlingDateTimeOffsetBegin(PumpDismantlingDateTimeBegin);
                }
            }
            else
            {
                if (UnloadingBeginBehavior.Value > TimeSpan.Zero &&
                    SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetBegin == null)
                    SetConstructionSiteDischargingDateTimeOffsetBegin(ConstructionSiteDischargingDateTimeBegin);

                if (UnloadingEndBehavior.Value > TimeSpan.Zero &&
                    SelectedLocalNote.ConstructionSiteDischargingDateTimeOffsetEnd == null)
                    SetConstructionSiteDischargingDateTimeOffsetEnd(ConstructionSiteDischargingDateTimeEnd);
            }
        }

        #endregion

        #region TabTappedCommand

        /// <summary>
        /// Shows tab 1 first and builds the command that switches tabs by a string index of "0",
        /// "1" or "2".
        /// </summary>
        private void InitRootTabView()
        {
            MagicLogger.Instance.LogAsync(Serilog.Events.LogEventLevel.Debug, "Init InitRootTabView.");

            Tab1Visible = true;
            OnPropertyChanged("Tab1Visible");

            TabTappedCommand = new Xamarin.Forms.Command(x =>
            {
                string value = x as string;
                // A null or non-string parameter is treated as "0". Any other string leaves the
                // flags as they are but still raises the notifications below.
                var index = value ?? "0";

                // Before switching, any signature offered for take-over is applied and a save is
                // started. The save is not awaited, so IsBusy is reset before it finishes.
                if (ShowPlantTakeOverButton || ShowDriverTakeOverButton)
                {
                    if (ShowPlantTakeOverButton)
                    {
                        OvertakePlantSignature();
                        OnPropertyChanged("ShowPlantTakeOverButton");
                    }

                    if (ShowDriverTakeOverButton)
                    {
                        OvertakeDriverSignature();
                        OnPropertyChanged("ShowDriverTakeOverButton");
                    }

                    ExecuteSaveCommandAsync().ConfigureAwait(false);
                    IsBusy = false;
                }

                if (index == "0")
                {
                    Tab1Visible = true;
                    Tab2Visible = false;
                    Tab3Visible = false;
                }

                if (index == "1")
                {
                    Tab1Visible = false;
                    Tab2Visible = true;
                    Tab3Visible = false;
                }

                if (index == "2")
                {
                    Tab1Visible = false;
                    Tab2Visible = false;
                    Tab3Visible = true;
                }

                OnPropertyChanged("Tab1Visible");
                OnPropertyChanged("Tab2Visible");
                OnPropertyChanged("Tab3Visible");
            });
        }

        /// <summary>
        /// Plain auto-properties that raise no notification themselves, so the tab command raises
        /// one for all three after each change.
        /// </summary>
        public bool Tab1Visible { get; set; }
        public bool Tab2Visible { get; set; }
        public bool Tab3Visible { get; set; }

        public Xamarin.Forms.Command TabTappedCommand { get; set; }

        #endregion

        #region IsOverlayVisible

        /// <summary>
        /// Raises OverlayVisibilityChanged with the new value on every set, even when the value is
        /// unchanged, and raises no PropertyChanged.
        /// </summary>
        public bool IsOverlayVisible
        {
            get => _isOverlayVisible;
            set
            {
                _isOverlayVisible = value;
                OverlayVisibilityChanged?.Invoke(this, value);
            }
        }


        public event EventHandler<bool> OverlayVisibilityChanged;

        #endregion

        #region CollectiveSignature

        public bool CanSignCollective
        {
            get
            {
                // Pump notes may always sign collectively. Other notes need the Concrete type
                // and collective signatures allowed.
                if (SelectedLocalNote?.IsPumpNote ?? false) return true;
                // A null SelectedLocalNote fails this pattern and yields false.
                return SelectedLocalNote is
                           {
                               NoteType: DeliveryNoteType.Concrete
                           } &&
                       CollectiveSignature.AllowCollectiveSignatures;
            }
        }

        #endregion

        #region GetPdfFromBackend

        /// <summary>
        /// Passes the id straight to the content manager and returns its result unchanged.
        /// </summary>
        public async Task<DeliveryNotePdfDto> GetPdfFromBackend(long pdfId)
        {
            return await _contentManager.GetFileFromBackend(pdfId);
        }

        #endregion

        #region Signatures initialized

        /// <summary>
        /// Only a true value refreshes the plant take-over button, since that button can only
        /// appear once signatures are set up.
        /// </summary>
        public bool AreSignaturesInitialized
        {
            get => _AreSignaturesInitialized;
            set
            {
                _AreSignaturesInitialized = value;

                if (value) OnPropertyChanged("ShowPlantTakeOverButton");
            }
        }

        #endregion

        #region IsMarkedAsDone

        public bool IsMarkedAsDone
        {
            // Reads false while no note is selected.
            get => SelectedLocalNote?.IsMarkedAsDone ?? false;
            set
            {
                // With no note selected, the left side is null and so differs from any value.
                // Setting the property then still triggers the immediate-save check.
                var isChanged = SelectedLocalNote?.IsMarkedAsDone != value;
                if (SelectedLocalNote != null)
                {
                    // The flag is kept on both the local note and its detail so the two stay
                    // equal.
                    SelectedLocalNote.IsMarkedAsDone = value;
                    SelectedLocalNote.DeliveryNoteDetail.IsMarkedAsDone = value;
                }

                if (isChanged) CheckImmediateSaveNecessary();

                OnPropertyChanged();
            }
        }

        public void RaiseDisplayAlert(string title, string message, string buttonCaption)
        {
            FireDisplayAlert(new DisplayAlertEventArgs(title, message, buttonCaption, false));
        }

        /// <summary>
        /// True only when the note's PDF data is a non-empty string.
        /// </summary>
        public bool HaveFile => !string.IsNullOrEmpty(SelectedLocalNote?.Pdf?.PDFData);

        #endregion

        #region ImmediateSave

        /// <summary>
        /// Setting true refreshes all three take-over buttons, because their visibility depends on
        /// ImmediateSave being loaded.
        /// </summary>
        public bool ImmediateSaveInitialized
        {
            get => _ImmediateSaveInitialized;
            set
            {
                _ImmediateSaveInitialized = value;

                if (value)
                {
                    OnPropertyChanged("ShowPlantTakeOverButton");
                    OnPropertyChanged("ShowDriverTakeOverButton");
                    OnPropertyChanged("ShowRecipientTakeOverButton");
                }
            }
        }

        private void InitImmediateSave(List<RawBehaviorDto> rawBehaviors)
        {
            MagicLogger.Instance.LogAsync(Serilog.Events.LogEventLevel.Debug, "InitImmediateSave.");

            // Takes the immediate-save behavior from the raw behavior list.
            ImmediateSave = rawBehaviors.GetBehaviorByType<ImmediateSaveBehavior>();

            // The three signatures are replaced by empty arrays when null. The Overtake methods
            // call SequenceEqual on them, which throws on a null source.
            if (SelectedDeliveryNote.OperatorSignature == null)
                SelectedDeliveryNote.OperatorSignature = new byte[] { };

            if (SelectedDeliveryNote.DriverSignature == null)
                SelectedDeliveryNote.DriverSignature = new byte[] { };

            if (SelectedDeliveryNote.RecipientSignature == null)
                SelectedDeliveryNote.RecipientSignature = new byte[] { };
        }

        public ImmediateSaveBehavior ImmediateSave { get; private set; }

        /// <summary>
        /// A take-over button is shown only when immediate save is on, pending bytes exist and are
        /// non-empty, and the matching add-new button is hidden.
        /// </summary>
        public bool ShowPlantTakeOverButton =>
            ImmediateSave?.ImmediateSave == true &&
            _PlantSignature != null &&
            _PlantSignature.Any() &&
            !ShowOperatorAddNewButton;

        public bool ShowDriverTakeOverButton =>
            ImmediateSave?.ImmediateSave == true &&
            _DriverSignature != null &&
            _DriverSignature.Any() &&
            !ShowDriverAddNewButton;

        public bool ShowRecipientTakeOverButton =>
            ImmediateSave?.ImmediateSave == true &&
            _RecipientSignature != null &&
            _RecipientSignature.Any() &&
            !ShowRecipientAddNewButton;

        /// <summary>
        /// The document's byte array becomes the pending plant signature by reference, not as a
        /// copy.
        /// </summary>
        private void TakePlantSignatureFromDocument()
        {
            _PlantSignature = SelectedDeliveryNote.OperatorSignature;
        }

        private void TakeDriverSignatureFromDocument()
        {
            _DriverSignature = SelectedDeliveryNote.DriverSignature;
        }

        /// <summary>
        /// Drops the pending bytes and strokes, then refreshes the button so it hides.
        /// </summary>
        public void ClearPlantSignature()
        {
            _PlantSignature = null;
            _PlantStrokes = new List<IEnumerable<Xamarin.Forms.Point>>();
            OnPropertyChanged("ShowPlantTakeOverButton");
        }

        public void ClearDriverSignature()
        {
            _DriverSignature = null;
            _DriverStrokes = new List<IEnumerable<Xamarin.Forms.Point>>();
            OnPropertyChanged("ShowDriverTakeOverButton");
        }

        public void ClearRecipientSignature()
        {
            _RecipientSignature = null;
            _RecipientStrokes = new List<IEnumerable<Xamarin.Forms.Point>>();
            OnPropertyChanged("ShowRecipientTakeOverButton");
        }

        /// <summary>
        /// A null result from the stream leaves any earlier pending signature in place; only a
        /// non-null one replaces it.
        /// </summary>
        public async Task CheckPlantSignatures()
        {
            var sig = await OperatorSignatureFromStream();

            if (sig != null)
            {
                if (_PlantSignature == null) _PlantSignature = new byte[] { };
                _PlantSignature = sig;
            }
        }

        public async Task CheckDriverSignatures()
        {
            var sig = await DriverSignatureFromStream();

            if (sig != null)
            {
                if (_DriverSignature == null) _DriverSignature = new byte[] { };
                _DriverSignature = sig;
            }
        }

        public async Task CheckRecipientSignatures()
        {
            var sig = await RecipientSignatureFromStream();

            if (sig != null)
            {
                if (_RecipientSignature == null) _RecipientSignature = new byte[] { };
                _RecipientSignature = sig;
            }
        }

        /// <summary>
        /// The changed flag compares the stored bytes with the pending ones, so both must be
        /// non-null here. The signature is then marked Signed on both the DTO and the note detail.
        /// The signature UI is rebuilt from the three statuses, and the pending field is cleared so
        /// the take-over button hides.
        /// </summary>
        public void OvertakePlantSignature()
        {
            SelectedLocalNote.IsFactorySignatureChanged = !SelectedDeliveryNote.OperatorSignature.SequenceEqual(_PlantSignature);
            SelectedDeliveryNote.OperatorSignature = _PlantSignature;
            SelectedDeliveryNote.OperatorSignatureStatus = SignatureStatus.Signed;
            SelectedLocalNote.DeliveryNoteDetail.OperatorSignatureStatus = SignatureStatus.Signed;
            InitSignatures(SelectedDeliveryNote.OperatorSignatureStatus, SelectedDeliveryNote.DriverSignatureStatus,
                SelectedDeliveryNote.CustomerSignatureStatus);
            _PlantSignature = null;
        }

        /// <summary>
        /// Works like the plant take-over, except the driver display flags are set directly instead
        /// of going through InitSignatures.
        /// </summary>
        public void OvertakeDriverSignature()
        {
            SelectedLocalNote.IsDriverSignatureChanged = !SelectedDeliveryNote.DriverSignature.SequenceEqual(_DriverSignature);
            SelectedDeliveryNote.DriverSignature = _DriverSignature;
            SelectedDeliveryNote.DriverSignatureStatus = SignatureStatus.Signed;
            SelectedLocalNote.DeliveryNoteDetail.DriverSignatureStatus = SignatureStatus.Signed;
            ShowDriverSignature = false;
            ShowDriverAddNewButton = true;
            ShowDriverSignatureImage = true;
            _DriverSignature = null;
        }

        /// <summary>
        /// Same pattern for the recipient. The recipient's status is stored as
        /// CustomerSignatureStatus.
        /// </summary>
        public void OvertakeRecipientSignature()
        {
            SelectedLocalNote.IsRecipientSignatureChanged = !SelectedDeliveryNote.RecipientSignature.SequenceEqual(_RecipientSignature);
            SelectedDeliveryNote.RecipientSignature = _RecipientSignature;
            SelectedDeliveryNote.CustomerSignatureStatus = SignatureStatus.Signed;
            SelectedLocalNote.DeliveryNoteDetail.CustomerSignatureStatus = SignatureStatus.Signed;
            ShowRecipientSignature = false;
            ShowRecipientAddNewButton = true;
            ShowRecipientSignatureImage = true;
            _RecipientSignature = null;
        }

        #endregion

        #region IsSignedButNotSaved

        public bool IsSignedButNotSaved { get; private set; }

        #endregion

        #region ArchiveDeliveryNote

        public bool ArchiveDeliveryNote
        {
            get => _ArchiveDeliveryNote;
            set
            {
                _ArchiveDeliveryNote = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs only when immediate save is on and data loading has finished. The save is started
        /// first, and backend synchronization follows once it completes, whatever its outcome.
        /// Neither step is awaited, so IsBusy is cleared at once.
        /// </summary>
        public void CheckImmediateSaveNecessary()
        {
            if (ImmediateSave.ImmediateSave && SetDataFinished)
            {
                ExecuteSaveCommandAsync().ContinueWith(async x =>
                {
                    await _contentManager.SynchronizeDataToBackendAsync();
                });
                IsBusy = false;
            }
        }

        #endregion

        #region GetDoubleFromInput

        /// <summary>
        /// Returns NaN for empty or unparseable input and shows an error alert on failure. Commas
        /// become dots before invariant parsing, so "2,5" gives 2.5, while "1.234,5" becomes
        /// "1.234.5", fails, and gives NaN.
        /// </summary>
        public double GetDoubleFromInput(string userInput)
        {
            if (string.IsNullOrEmpty(userInput)) return Double.NaN;

            var doubleValue = Double.NaN;
            try
            {
                userInput = userInput.Replace(',', '.');
                doubleValue = double.Parse(userInput, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(GetDoubleFromInput));

                RaiseDisplayAlert(DeliverynoteOnGlass.Resources.AppResources.Error,
                    DeliverynoteOnGlass.Resources.AppResources.Error_InvalidInputDetected,
                    DeliverynoteOnGlass.Resources.AppResources.Cancel);

                return doubleValue;
            }

            return doubleValue;
        }

        #endregion

        #region GetIntFromInput

        /// <summary>
        /// Int32.MinValue marks empty or invalid input, so a real entry of that value cannot be
        /// told apart from a failure. For example, "12" gives 12, while "1,5" fails, shows the
        /// alert and gives Int32.MinValue.
        /// </summary>
        public int GetIntFromInput(string userInput)
        {
            if (string.IsNullOrEmpty(userInput)) return Int32.MinValue;

            var intValue = Int32.MinValue;
            try
            {
                intValue = int.Parse(userInput, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(GetIntFromInput));

                RaiseDisplayAlert(DeliverynoteOnGlass.Resources.AppResources.Error,
                    DeliverynoteOnGlass.Resources.AppResources.Error_InvalidInputDetected,
                    DeliverynoteOnGlass.Resources.AppResources.Cancel);

                return intValue;
            }

            return intValue;
        }

        #endregion

        #region NoticeText

        public string NoticeText
        {
            get => _noticeText;
            set
            {
                _noticeText = value;

                // The info-text flags follow the text only while a note is selected.
                if (SelectedLocalNote != null)
                {
                    SelectedLocalNote.HaveInfoText = !string.IsNullOrEmpty(_noticeText);
                    HaveNoticeText = !string.IsNullOrEmpty(_noticeText);
                    OnPropertyChanged(nameof(HaveNoticeText));
                }

                // Comparing with the last text read from the note keeps the initial load in
                // InitHandwrittenNotice from starting a save. Only real edits do.
                if (value != _LastHandwrittenText) CheckImmediateSaveNecessary();

                OnPropertyChanged();
            }
        }

        public bool HaveNoticeText { get; set; }

        #endregion

        #region EnteredNoticeText

        public string EnteredNoticeText
        {
            get => _enteredNoticeText;
            set
            {
                _enteredNoticeText = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region AdditionalWater & ConcreteReturn

        /// <summary>
        /// Copies the additional-water and return-concrete values into their backing fields. Each
        /// is shown only when it is greater than zero; the two patterns together amount to that
        /// single check.
        /// </summary>
        private void InitHandwrittenNotice()
        {
            if (SelectedDeliveryNote.AdditionalWaterOnSite != null)
            {
                _additionalWaterOnSite = SelectedDeliveryNote.AdditionalWaterOnSite;
                if (SelectedDeliveryNote is
                    {
                        AdditionalWaterOnSite: not null
                    } && SelectedDeliveryNote is {AdditionalWaterOnSite: > 0})
                    ShowAdditionalWaterOnSite = true;
            }

            if (SelectedDeliveryNote.ReturnConcreteQuantity != null)
            {
                _returnConcreteQuantity = SelectedDeliveryNote.ReturnConcreteQuantity;
                ShowReturnConcreteQuantity = _returnConcreteQuantity > 0;
            }

            // The last text has to be stored before NoticeText is set, because the NoticeText
            // setter compares against it to decide whether to save.
            _LastHandwrittenText = SteganographyHelper.ReadHiddenText(SelectedDeliveryNote.HandwrittenNotice);
            NoticeText = _LastHandwrittenText;
        }

        /// <summary>
        /// A null notice leaves the stored image untouched. Otherwise the text is rendered to a PNG
        /// for comparison.
        /// </summary>
        private void SetHandwrittenNotice()
        {
            if (NoticeText == null) return;

            var image = NoticeText.ToPngByteArray(16f, 300, 120, true);

            // A note that never had text and still has none keeps its original image bytes.
            if (!string.IsNullOrEmpty(NoticeText) || !string.IsNullOrEmpty(_LastHandwrittenText))
            {
                // Once set to true, IsNoticeChanged stays true. The comparison needs
                // HandwrittenNotice to be non-null.
                if (!SelectedLocalNote.IsNoticeChanged)
                    SelectedLocalNote.IsNoticeChanged =
                        !SelectedDeliveryNote.HandwrittenNotice.SequenceEqual(image);

                SelectedDeliveryNote.HandwrittenNotice = image;
            }
        }

        #endregion

        #region PriceSupplements

        public bool PriceSupplementsInitialized { get; private set; }

        #endregion
    }
}

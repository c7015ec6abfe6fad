/*
 * Code-behind for a delivery note's signature tab, where operator (plant), driver and recipient
 * each sign on a signature pad. When a DetailPageViewModel is bound, it sizes the recipient
 * frames, attaches view-model events and gives the model three delegates that turn each pad into
 * PNG bytes on request. Stroke and clear handlers store strokes, timestamps and signature checks
 * on the model. Take-over handlers commit a signature, recolor the tab headers and raise property
 * changes so bindings refresh. The recipient take-over and the cancel button also run
 * mandatory-field checks, confirmation dialogs, saving, syncing and closing the page.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Linq;
using OnScreenSizeMarkup.Forms;
using SignaturePad.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailSignaturePage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Localized tab title from the view model's resources; the cast throws if BindingContext
        /// is not a DetailPageViewModel.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Signatures"];

        public DetailSignaturePage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The pattern test also fails on null, so the wiring below runs only when a
            // DetailPageViewModel is bound.
            if (!(BindingContext is DetailPageViewModel model)) return;

            // Frame heights depend on the immediate-save setting, so they are set before the
            // template switch below.
            SetRecipientSignatureRelatedHeightRequests(model.ImmediateSave.ImmediateSave);

            // With immediate save on, the page uses the application-wide
            // MainPageImmediateSaveTemplate instead of its default control template.
            if (model.ImmediateSave.ImmediateSave)
                ControlTemplate = (ControlTemplate) Application.Current.Resources["MainPageImmediateSaveTemplate"];

            // When the main tab switches to the signature tab, strokes kept on the model are drawn
            // back onto the pads; empty lists are skipped so a pad is not overwritten with
            // nothing.
            model.MainTabChanged += (s, e) =>
            {
                if (model.SignatureTabIndex == e)
                {
                    if (model._RecipientStrokes.Any())
                        RecipientSignature.Strokes = model._RecipientStrokes;
                    if (model._DriverStrokes.Any())
                        DriverSignature.Strokes = model._DriverStrokes;
                    if (model._PlantStrokes.Any())
                        OperatorSignature.Strokes = model._PlantStrokes;
                }
            };

            // Only on iOS is the tapped signature tab index copied to CurrentTabIndex; on other
            // platforms the handler does nothing.
            model.SignatureTabbed += (s, e) =>
            {
                if (DeviceInfo.Platform != DevicePlatform.iOS)
                    return;

                model.CurrentTabIndex = e;
            };

            // Set after the two event handlers above are attached.
            model.AreSignaturesInitialized = true;

            // The model calls this to get the operator pad as PNG bytes, and gets null when the
            // pad has no points or rendering fails.
            model.OperatorSignatureFromStream = async () =>
            {
                if (OperatorSignature.Points.Any())
                {
                    try
                    {
                        // The direct byte array is tried first; only a null or empty result falls
                        // back to rendering an image stream.
                        var pngArray = OperatorSignature.ToPngByteArray();
                        if (pngArray != null && pngArray.Length != 0) return pngArray;

                        // The fallback draws the strokes in the application's
                        // SignaturePadStrokeColor on a transparent background and reads the whole
                        // stream into a byte array.
                        return await ImageConverter.ReadFully(await OperatorSignature.GetImageStreamAsync(SignatureImageFormat.Png,
                            (Color)Application.Current.Resources["SignaturePadStrokeColor"], Color.Transparent));
                    }
                    catch (System.Exception _Exception)
                    {
                        // Errors are only logged, so control falls through and the caller gets
                        // null rather than an exception.
                        _Exception.LogWarn();
                    }
                }

                // Reached when the pad is empty or conversion failed; the awaited task yields
                // null.
                return await System.Threading.Tasks.Task.Run(() => { return (byte[])null; });
            };


            // Same conversion as the operator delegate, applied to the driver pad.
            model.DriverSignatureFromStream = async () =>
            {
                if (DriverSignature.Points.Any())
                {
                    try
                    {
                        var pngArray = DriverSignature.ToPngByteArray();
                        if (pngArray != null && pngArray.Length != 0) return pngArray;

                        return await ImageConverter.ReadFully(await DriverSignature.GetImageStreamAsync(SignatureImageFormat.Png,
                            (Color) Application.Current.Resources["SignaturePadStrokeColor"], Color.Transparent));
                    }
                    catch (System.Exception _Exception)
                    {
                        _Exception.LogWarn();
                    }
                }

                return await System.Threading.Tasks.Task.Run(() => { return (byte[])null; });
            };

            // Same conversion as the operator delegate, applied to the recipient pad.
            model.RecipientSignatureFromStream = async () =>
            {
                if (RecipientSignature.Points.Any())
                {
                    try
                    {
                        var pngArray = RecipientSignature.ToPngByteArray();
                        if (pngArray != null && pngArray.Length != 0) return pngArray;

                        return await ImageConverter.ReadFully(await RecipientSignature.GetImageStreamAsync(SignatureImageFormat.Png,
                            (Color)Application.Current.Resources["SignaturePadStrokeColor"], Color.Transparent));
                    }
                    catch (System.Exception _Exception)
                    {
                        _Exception.LogWarn();
                    }
                }

                return await System.Threading.Tasks.Task.Run(() => { return (byte[])null; });
            };

            // Set once all three conversion delegates are in place on the model.
            model.ImmediateSaveInitialized = true;

            // Header colors reflect the signature statuses of the selected delivery note at
            // binding time.
            SetSignatureHeaderColors(model);          
        }

        /// <summary>
        /// Without immediate save both recipient frames get fixed heights of 260 and 300.
        /// </summary>
        private void SetRecipientSignatureRelatedHeightRequests(bool immediateSaveEnabled)
        {
            if (!immediateSaveEnabled)
            {
                FrameRecipientSignature.HeightRequest = 260d;
                FrameRecipientSignatureImg.HeightRequest = 300d;
            }
            else
            {
                // With immediate save the height comes from the screen-size category the
                // OnScreenSizeMarkup library detects, choosing among 260, 105 and 150 for the pad
                // and 300, 105 and 150 for the image.
                var recipientSignatureHeight = Markup.OnScreenSize(260, 105, 150, 150, 260, 260);
                var recipientSignatureImgHeight = Markup.OnScreenSize(300, 105, 150, 150, 300, 300);
                FrameRecipientSignature.HeightRequest = recipientSignatureHeight;
                FrameRecipientSignatureImg.HeightRequest = recipientSignatureImgHeight;
            }

            // Notifies listeners that HeightRequest changed after the frame heights were set.
            OnPropertyChanged(nameof(HeightRequest));
            OnPropertyChanged(nameof(HeightRequest));
        }

        /// <summary>
        /// Each tab label's text color comes from SignatureStatusColorHelper for the matching
        /// status; the recipient tab uses CustomerSignatureStatus.
        /// </summary>
        private void SetSignatureHeaderColors(DetailPageViewModel model)
        {
            _operatorTab.TextColor = SignatureStatusColorHelper.GetSignatureStatusColor(model.SelectedDeliveryNote.OperatorSignatureStatus);
            _driverTab.TextColor = SignatureStatusColorHelper.GetSignatureStatusColor(model.SelectedDeliveryNote.DriverSignatureStatus);
            _recipientTab.TextColor = SignatureStatusColorHelper.GetSignatureStatusColor(model.SelectedDeliveryNote.CustomerSignatureStatus);
        }

        /// <summary>
        /// Saves through the view model, pushes data to the backend through ContentManager, then
        /// optionally closes the page; IsBusy stays true for the whole sequence.
        /// </summary>
        async System.Threading.Tasks.Task SaveSyncAndClose(DetailPageViewModel model, bool closeView = true)
        {
            
            // Set before the save so the busy state is shown while saving and syncing run.
            model.IsBusy = true;

            await model.SaveCommand.ExecuteAsync();
            // The rest of this method resumes on the UI thread, so IsBusy is set there.
            await ContentManager.Instance.SynchronizeDataToBackendAsync();

            if (closeView)
            {
                // Passing closeView as false keeps the page open after the sync.
                CloseView();
            }

            model.IsBusy = false;

        }
        /// <summary>
        /// Returns true when the model reports no missing mandatory fields; otherwise shows the
        /// missing-fields message and returns false whichever dialog button is pressed.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> AreAllMandatoryFieldsFilledAsync(DetailPageViewModel model)
        {
            string message;
            var maioResult = model.AreAllMandatoryFieldsFilled();
            if (maioResult.HaveError)
            {
                message = model.GetMissingMandatoryFieldsMessage(maioResult);

                // The alert is shown on the main thread because DisplayAlert is a UI call.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                await Application.Current.MainPage.DisplayAlert(
                        model.LocalizationManager.GetTranslation("Information"),
                        message,
                        model.LocalizationManager.GetTranslation("OK"),
                        model.LocalizationManager.GetTranslation("Cancel"));
                });
            }
            
            return !maioResult.HaveError;
        }

        /// <summary>
        /// Decides whether the recipient take-over may go ahead, asking for confirmation when
        /// editing is not allowed or the note is a pump note, and returns true only when the user
        /// confirms or no dialog is needed.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> CanSaveAndLockAsync(DetailPageViewModel model)
        {
            var isDefaultBehavior = model.EditBehavior.IsDefaultBehavior();
            var executeSave = !isDefaultBehavior;

            // Editing not allowed: a pump note gets the edit-lock message plus an immediate-save
            // notice, any other note gets the completion question.
            if (!model.EditBehavior.AllowEditing)
            {
                if (model.SelectedLocalNote.IsPumpNote)
                {
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                    // SelectedNotesCount fills the placeholder in the localized base message, and
                    // the notice is appended after a blank line.
                    var messageBase = string.Format(model.LocalizationManager.GetTranslation("AllowEditAfterRecipientSignedMessageBase"), model.SelectedNotesCount);
                    var messageImmediateSaveAttention = model.LocalizationManager.GetTranslation("AllowEditAfterRecipientSignedImmediateSaveAttentionMessage");
                    var message = messageBase + " \n\n" + messageImmediateSaveAttention;
                    // The dialog returns true for the OK button and false for Cancel, and that
                    // answer becomes the result.
                    executeSave = await Application.Current.MainPage.DisplayAlert(
                        model.LocalizationManager.GetTranslation("Information"),
                        message,
                        model.LocalizationManager.GetTranslation("OK"),
                        model.LocalizationManager.GetTranslation("Cancel"));
                    });
                }
                else
                {
                    // Non-pump note with editing not allowed: asks whether the delivery note is
                    // complete.
                    await Device.InvokeOnMainThreadAsync( async() =>
                    {
                        executeSave = await Application.Current.MainPage.DisplayAlert(
                            model.LocalizationManager.GetTranslation("Information"),
                            model.LocalizationManager.GetTranslation("IsDeliveryNoteComplete"),
                            model.LocalizationManager.GetTranslation("OK"),
                            model.LocalizationManager.GetTranslation("Cancel"));
                    });
                }
            }
            else if (model.EditBehavior.AllowEditing && model.SelectedLocalNote.IsPumpNote)
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                var messageBase = string.Format(model.LocalizationManager.GetTranslation("AllowEditAfterRecipientSignedMessageBase"), model.SelectedNotesCount);
                executeSave = await Application.Current.MainPage.DisplayAlert(
                        model.LocalizationManager.GetTranslation("Information"),
                        messageBase,
                        model.LocalizationManager.GetTranslation("OK"),
                        model.LocalizationManager.GetTranslation("Cancel"));
                });
            }
            else
            {
                // Editing allowed on a non-pump note needs no confirmation.
                executeSave = true;
            }

            return executeSave;
        }

        /// <summary>
        /// Sets two AvailabilityHelper image flags to true before leaving the page.
        /// </summary>
        void CloseView()
        {
            AvailabilityHelper.Instance.ShowProfileImage = true;
            AvailabilityHelper.Instance.ShowFenronixImage = true;

            // The pop is queued on the main thread, so it runs after this method returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });

        }

        #region Plantsignature

        /// <summary>
        /// Runs after each operator stroke: rechecks plant signatures, stamps the current time and
        /// keeps a copy of the strokes.
        /// </summary>
        void OperatorSignature_StrokeCompleted(object sender, System.EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.CheckPlantSignatures();
            model.SelectedDeliveryNote.OperatorSignatureTimestamp = System.DateTime.Now;

            // A new list of the pad's strokes is stored on the model so the MainTabChanged handler
            // can redraw them when the tab is shown again.
            model._PlantStrokes = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<Point>>(OperatorSignature.Strokes);

            // Notifies bindings so the plant take-over button's visibility is re-evaluated.
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowPlantTakeOverButton));
        }

        /// <summary>
        /// DateTime.MinValue marks the operator timestamp as unset before the model clears its
        /// plant signature.
        /// </summary>
        void OperatorSignature_Cleared(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.SelectedDeliveryNote.OperatorSignatureTimestamp = System.DateTime.MinValue;
            model.ClearPlantSignature();
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowPlantTakeOverButton));
        }

        /// <summary>
        /// Commits the operator signature on the model, then recolors headers and refreshes every
        /// signature-related binding.
        /// </summary>
        void OnPlantOvertakeClicked(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.OvertakePlantSignature();
            SetSignatureHeaderColors(model);

            RaiseSignaturePropertiesChanged(model);

            // Called last, after the take-over and the property refresh.
            model.CheckImmediateSaveNecessary();
        }

        #endregion

        #region DriverSignature

        /// <summary>
        /// Driver counterpart of the operator stroke handler, storing strokes in _DriverStrokes.
        /// </summary>
        void DriverSignature_StrokeCompleted(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.CheckDriverSignatures();
            model.SelectedDeliveryNote.DriverSignatureTimestamp = System.DateTime.Now;

            model._DriverStrokes = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<Point>>(DriverSignature.Strokes);
            
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowDriverTakeOverButton));
        }

        /// <summary>
        /// Resets the driver timestamp to DateTime.MinValue and clears the driver signature on the
        /// model.
        /// </summary>
        void DriverSignature_Cleared(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.SelectedDeliveryNote.DriverSignatureTimestamp = System.DateTime.MinValue;
            model.ClearDriverSignature();
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowDriverTakeOverButton));
        }

        /// <summary>
        /// Driver counterpart of the plant take-over, followed by the same header and binding
        /// refresh.
        /// </summary>
        void OnDriverOvertakeClicked(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.OvertakeDriverSignature();
            SetSignatureHeaderColors(model);

            RaiseSignaturePropertiesChanged(model);

            model.CheckImmediateSaveNecessary();
        }

        #endregion

        #region RecipientSignature

        /// <summary>
        /// Here the timestamp is set before CheckRecipientSignatures runs.
        /// </summary>
        void RecipientSignature_StrokeCompleted(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.SelectedDeliveryNote.RecipientSignatureTimestamp = System.DateTime.Now;

            model.CheckRecipientSignatures();

            // Kept on the model so the strokes can be restored onto the recipient pad when the
            // signature tab is shown again.
            model._RecipientStrokes = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<Point>>(RecipientSignature.Strokes);

            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientTakeOverButton));
        }

        /// <summary>
        /// Resets the recipient timestamp to DateTime.MinValue, clears the signature on the model
        /// and refreshes the take-over button.
        /// </summary>
        void RecipientSignature_Cleared(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            model.SelectedDeliveryNote.RecipientSignatureTimestamp = System.DateTime.MinValue;

            model.ClearRecipientSignature();

            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientTakeOverButton));
        }

        /// <summary>
        /// Recipient take-over is gated: it stops if mandatory fields are missing or the user
        /// declines in CanSaveAndLockAsync, and otherwise closes the page at the end.
        /// </summary>
        async void OnRecipientOvertakeClicked(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            if (!await AreAllMandatoryFieldsFilledAsync(model)) return;

            if (!await CanSaveAndLockAsync(model)) return;

            model.LogSelectedDependingNotes();

            // With immediate save on, both the selected local note and the model take their done
            // flag from ArchiveDeliveryNote before the signature is committed.
            if (model.ImmediateSave.ImmediateSave)
            {
                model.SelectedLocalNote.IsMarkedAsDone = model.ArchiveDeliveryNote;
                model.IsMarkedAsDone = model.ArchiveDeliveryNote;
            }

            model.OvertakeRecipientSignature();

            SetSignatureHeaderColors(model);

            RaiseSignaturePropertiesChanged(model);

            model.CheckImmediateSaveNecessary();

            CloseView();
        }

        /// <summary>
        /// Raises PropertyChanged for all eighteen signature-related view-model properties so every
        /// visibility, status and button binding on the page is re-read after a take-over.
        /// </summary>
        private void RaiseSignaturePropertiesChanged(DetailPageViewModel model)
        {
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowPlantTakeOverButton));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowDriverTakeOverButton));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientTakeOverButton));

            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowOperatorSignature));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowDriverSignature));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientSignature));

            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowOperatorAddNewButton));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowDriverAddNewButton));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientAddNewButton));

            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowOperatorSignatureImage));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowDriverSignatureImage));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientSignatureImage));

            model.OnPropertyChanged(nameof(DetailPageViewModel.OperatorSignatureStatus));
            model.OnPropertyChanged(nameof(DetailPageViewModel.DriverSignatureStatus));
            model.OnPropertyChanged(nameof(DetailPageViewModel.CustomerSignatureStatus));

            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowNewButtonForOperator));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowNewButtonForDriver));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowNewButtonForConstructionSite));
        }

        /// <summary>
        /// Cancel handler: a visible take-over button means a signature is not yet committed, so
        /// the user is asked before leaving.
        /// </summary>
        async void OnCancelTabbed(object sender, System.EventArgs e)
        {

            var model = (DetailPageViewModel)BindingContext;
            if (model == null) return;

            if (model.ShowPlantTakeOverButton || model.ShowDriverTakeOverButton || model.ShowRecipientTakeOverButton)
            {
                var value = await Application.Current.MainPage.DisplayAlert(
                model.LocalizationManager.GetTranslation("Attention"),
                model.LocalizationManager.GetTranslation("NotSavedSignatures"),
                model.LocalizationManager.GetTranslation("Confirm"),
                model.LocalizationManager.GetTranslation("Cancel"));

                // Confirming with a pending recipient signature runs the full recipient take-over,
                // which does its own checks and closes the page itself.
                if (value && model.ShowRecipientTakeOverButton)
                {
                    OnRecipientOvertakeClicked(sender,e);
                }
                else if (value)
                {
                    // Confirming without a pending recipient signature saves, syncs and closes;
                    // choosing Cancel in the dialog leaves the page open.
                    await SaveSyncAndClose(model);
                }
            }
            else
            {
                // No pending signatures, so the page is popped without saving.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                });
            }
        }

        #endregion
    }
}

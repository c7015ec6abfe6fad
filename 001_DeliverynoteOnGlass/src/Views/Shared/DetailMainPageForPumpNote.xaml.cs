/*
 * Code-behind for a Xamarin.Forms detail tab of a pump delivery note. It connects taps, check
 * boxes and swipe actions to the DetailPageViewModel held in BindingContext. When the binding
 * context is set, it subscribes to model events and may swap in an immediate-save control
 * template. Surcharges are added through a pushed list page, edited through a modal entry page,
 * and soft-deleted in place, with each path ending in CheckImmediateSaveNecessary. Photos come
 * from the camera or gallery up to a configured maximum, and each accepted photo opens the gallery
 * page. The _SwipeView field is shared: a tap sets it, and the edit and delete handlers close it
 * and clear it.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Extensions;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Model;
using Xamarin.Essentials;
using System.Runtime.Serialization.Json;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPageForPumpNote : BaseDetailTabPage
    {
        /// <summary>
        /// Holds the swipe view last opened by OnSwipeViewTabbed, so the edit and delete handlers
        /// can close it once they finish; they reset it to null afterwards.
        /// </summary>
        private SwipeView _SwipeView;
        public DetailMainPageForPumpNote()
        {
            InitializeComponent();
            // The surcharge list uses PriceSupplementItemTemplate with this page set as its root,
            // while the comment list gets its template from CreateCommentTemplate.
            BindableLayout.SetItemTemplate(_priceSupplements, new DataTemplate(new PriceSupplementItemTemplate { root = this }.LoadDataTemplate));
            _comments.ItemTemplate = CreateCommentTemplate();

            // Runs on every BindingContext change and subscribes to the new model's events; when
            // the context is cleared to null, it returns before touching anything.
            BindingContextChanged += (sender, args) =>
            {
                var model = (DetailPageViewModel)BindingContext;
                if (model == null)
                {
                    return;
                }
                // Only a false value closes the overlay here; the overlay is opened by the page's
                // own handlers.
                model.OverlayVisibilityChanged += (s, e) =>
                {
                    if (!e)
                    {
                        CloseOverlay();
                    }
                };

                model.OpenTargetQuantityInput += (s, e) =>
                {
                    // Only requests for pump notes open the target quantity input; a null argument
                    // or another note type is ignored.
                    if (e != null && e.RequestingNoteType == DeliveryNoteType.Pump)
                    {
                        GetRealTargetPumpedQuantityInput();
                    }
                };

                // Raises HavePictures so that bindings read it again against the newly set model.
                OnPropertyChanged("HavePictures");

                // With immediate save enabled, the page's ControlTemplate is replaced by the
                // application resource; a missing key or wrong type throws, is logged, and leaves
                // the current template in place.
                if(model.ImmediateSave.ImmediateSave)
                {
                    try
                    {

                        ControlTemplate controlTemplate = (ControlTemplate)Application.Current.Resources["MainPageImmediateSaveTemplate"];
                        ControlTemplate = controlTemplate;
                    }
                    catch (Exception e) { e.LogError(); }
                        }
            };
        }

        public string CustomTitle
        {
            get
            {
                // Casts BindingContext without a null check and looks up the "Overview" key in the
                // model's Resources.
                return ((DetailPageViewModel)BindingContext).Resources["Overview"];
            }
        }

        /// <summary>
        /// Hides the notice button, image and old notice, and clears the model's notice text, so
        /// the editor that gets shown and focused starts empty.
        /// </summary>
        private void OnNoticeButtonTabbed(object sender, EventArgs e)
        {
            noticeButton.IsVisible = false;
            noticeImage.IsVisible = false;
            
            if (BindingContext is DetailPageViewModel model)
            {
                model.NoticeText = string.Empty;
            }

            oldNotice.IsVisible = false;
            
            noticeEditor.IsVisible = true;
            noticeEditor.Focus();
        }

        private void OnWaitingForDischargingTabbed(object sender, EventArgs e)
        {
            GetWaitingTimeInput();
        }

        private void OnPumpDurationTabbed(object sender, EventArgs e)
        {
            GetPumpDurationInput();
        }

        private void OnRealTargetQuantityTabbed(object sender, EventArgs e)
        {
            GetRealTargetPumpedQuantityInput();
        }

        /// <summary>
        /// Fills the comment texts before the overlay becomes visible, and marks the model as
        /// showing the overlay; with no model, only the view is shown.
        /// </summary>
        protected void OnOverlayOpen(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;
            model?.FillCommentTexts();
            overlay.IsVisible = true;
            if (model != null)
            {
                model.IsOverlayVisible = true;
            }
        }
        /// <summary>
        /// Same as OnOverlayOpen, but it also moves keyboard focus into the overlay editor.
        /// </summary>
        protected void OnOverlayOpenSetEditorFocus(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;
            model?.FillCommentTexts();
            overlay.IsVisible = true;
            if (model != null)
            {
                model.IsOverlayVisible = true;
            }

            _overlayEditor.Focus();
        }

        /// <summary>
        /// Accepting copies the selected comment items into the notice; cancelling (below) resets
        /// them instead. Both hide only the overlay view.
        /// </summary>
        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            ((DetailPageViewModel)BindingContext)?.AddSelectedCommentsToNotice();
            CloseOverlay();
        }

        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            ((DetailPageViewModel)BindingContext)?.ResetCommentItems();
            CloseOverlay();
        }

        /// <summary>
        /// Each change, whether checking or unchecking, uses the counter and then decrements it, so
        /// later selections get lower sort orders. Example: counter 10, check A gives A 10 and
        /// counter 9; check B gives B 9 and counter 8; uncheck A gives A 0 and counter 7.
        /// </summary>
        private void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var item = (DeliveryNoteCommentTemplateItem)((CheckBox)sender).BindingContext;
            var model = (DetailPageViewModel)BindingContext;
            item.IsSelected = e.Value;
            item.SortOrder = e.Value ? model.SortOrderCounter : 0;

            model.SortOrderCounter--;
        }

        private void CloseOverlay()
        {
            overlay.IsVisible = false;
        }

        private void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        { }

        /// <summary>
        /// Tapping a comment row flips IsSelected directly; this handler assigns no SortOrder.
        /// </summary>
        private void OnCommentItemTabbed(object sender, EventArgs e)
        {
            var item = (DeliveryNoteCommentTemplateItem)((TagAbleStackLayout)sender).BindingContext;
            item.IsSelected = !item.IsSelected;
        }

        private void OnSignatureDriverTapped(object sender, EventArgs e)
        {
            SelectTab("d");
        }

        private void OnSignatureRecipientTapped(object sender, EventArgs e)
        {
            SelectTab("r");
        }

        private void OnSignatureFactoryTapped(object sender, EventArgs e)
        {
            SelectTab("f");
        }

        /// <summary>
        /// Converts the driver, recipient or factory letter to an index through
        /// HelperExtension.GetSignedIndex and raises the model's signature tab event; does nothing
        /// without a model.
        /// </summary>
        private void SelectTab(string parameter)
        {
            var model = (DetailPageViewModel)BindingContext;
            if(model == null)
            {
                return;
            }

            var order = HelperExtension.GetSignedIndex(parameter);
            model.RaiseSignatureTabbed(order);
        }

        /// <summary>
        /// Must be paired with HangOffFocusedEventFromOverlay, because each call adds another
        /// subscription to the editor's events.
        /// </summary>
        public void HangOnFocusedEventFromOverlay()
        {
            _overlayEditor.Focused += InputFocused;
            _overlayEditor.Unfocused += InputUnfocused;
        }

        public void HangOffFocusedEventFromOverlay()
        {
            _overlayEditor.Focused -= InputFocused;
            _overlayEditor.Unfocused -= InputUnfocused;
        }

        private void InputFocused(object sender, EventArgs args)
        {
            // While the overlay editor has focus, the page content is laid out 150 units higher;
            // InputUnfocused moves it back to 0.
            Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height));
        }

        private void InputUnfocused(object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height));
        }

        private void OnPriceSupplementsAddClicked(object sender, EventArgs e)

        {
            // The flag blocks repeated clicks from pushing a second list page; it is reset only
            // after PushAsync completes.
            if (!_DisplayPriceSupplementFlag)
            {
                _DisplayPriceSupplementFlag = true;
                DetailPageViewModel model = (DetailPageViewModel)BindingContext;

                PriceSupplementListPage page =
                    new PriceSupplementListPage(model.SelectedLocalNote, model.PriceSupplements, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

                page.PriceSupplementChanged
                += (s, arg) => {

                    // Each selection on the list page is turned into a note-level surcharge for
                    // SelectedLocalNote.Id with the chosen quantity. It is appended to
                    // PriceSupplements, also recorded in the original list when immediate save is
                    // active, and then the model checks whether a save is needed.
                    var priceSupplement = arg.PriceSupplement.ToModel(model.SelectedLocalNote.Id, arg.Quantity, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);
                    priceSupplement.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                    model.PriceSupplements.Add(priceSupplement);
                    model.AddToOriginalListWhenImmediateSaveIsActivated(priceSupplement);
                    model.CheckImmediateSaveNecessary();

                   
                };

                Device.BeginInvokeOnMainThread(async () =>
                {
                    
                    await Navigation.PushAsync(page);
                    _DisplayPriceSupplementFlag = false;
                });
            }

            }   

        private void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            LocalNotePriceSupplement selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;
            if (selectedItem == null) { return; }

            DetailPageViewModel model = (DetailPageViewModel)BindingContext;
            // The entry page gets the note's delivery quantity and unit along with the surcharge
            // being edited.
            PriceSupplementEntryPage page = new PriceSupplementEntryPage(selectedItem, model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity, model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);
            page.PriceSupplementChanged
            += (s, arg) => {

                // Reads BindingContext again when the edit is confirmed, rather than relying on
                // the model captured when the page opened.
                model = (DetailPageViewModel)BindingContext;

                // Surcharges are matched by ArticleNo, and only the first visible match is updated. A
                // second surcharge with the same article number stays unchanged.
                var lnps = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);

                if (lnps != null) 
                {                  
                    lnps.Quantity = arg.Quantity;
                    // Unlike the add path, which uses SelectedLocalNote.Id, the edited surcharge
                    // gets the DeliveryNoteDetail Id.
                    lnps.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;
                    lnps.AddPriceSupplementDisplayInformation(model.SelectedLocalNote); 

                    model.IsBusy = false;

                    if (_SwipeView != null)
                    {
                        _SwipeView.Close();
                        _SwipeView = null;
                    }
                    model?.CheckImmediateSaveNecessary();
                    // nameof yields "PriceSupplements", and the change is raised on this page
                    // rather than on the model.
                    OnPropertyChanged(nameof(model.PriceSupplements));
                }
            };

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(page);
            });
        }

        private async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            var selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;
            if (selectedItem == null)
            {
                return; 
            }

            DetailPageViewModel model = (DetailPageViewModel)BindingContext;
            // The visible surcharge is looked up by ArticleNo, so the updated object may differ
            // from the tapped one if two share an article number.
            var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);

            // The confirmation dialog is awaited on the main thread; cancelling leaves
            // executeDelete false, and nothing changes.
            bool executeDelete = default;
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                var question = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"), selectedItem.PriceSupplementDescription);
                executeDelete = await Application.Current.MainPage.DisplayAlert(model.LocalizationManager.GetTranslation("Information"), question, model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"), model.LocalizationManager.GetTranslation("Cancel"));
            });
            if (executeDelete)
            {
                MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}").SafeFireAndForget();
                // Deletion is soft: the tapped item and its matching visible entry get quantity
                // -1, and the entry is hidden rather than removed from the collection.
                selectedItem.Quantity = -1;
                if (item != null)
                {
                    item.Quantity = selectedItem.Quantity;
                    item.IsVisible = false;

                    model.IsBusy = false;
                    if (_SwipeView != null)
                    {
                        _SwipeView.Close();
                        _SwipeView = null;
                    }
                }
                // The save check and the notification run even when no visible match was found.
                model.CheckImmediateSaveNecessary();
                OnPropertyChanged(nameof(model.PriceSupplements));
            }
        }

        /// <summary>
        /// A tap opens the right-hand swipe items and remembers the view so it can be closed later.
        /// </summary>
        private void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            var swipeView = sender as SwipeView;
            if(swipeView != null)
            {
                _SwipeView = swipeView;
                swipeView.Open(OpenSwipeItem.RightItems);
            }
        }

        private void OnCancelTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        private async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null) { return; }
            // MaxNumberOfAttachmentsReached shows the limit dialog itself, so this handler only
            // returns.
            if (MaxNumberOfAttachmentsReached()) { return; }

            try
            {
                var fileResult = await MediaPicker.PickPhotoAsync();
                if (fileResult == null) { return; }

                // Android adds the photo with the default arguments, and iOS passes true as the
                // second argument. On any other platform no picture is added, but the gallery page
                // still opens.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(fileResult);   
                }
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(fileResult, true);
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var photoGalleryPage = new PhotoGalleryPage();
                    photoGalleryPage.SetData(model);
                    await Navigation.PushAsync(photoGalleryPage);
                });
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Unsupported features and missing permissions are logged only as warnings; any
                // other exception is logged as an error. None of them is shown to the user.
                MagicLogger.Instance.LogWarn($"PickPhotoAsync FeatureNotSupportedException: {fnsEx.Message}", nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn($"PickPhotoAsync PermissionException: {pEx.Message}", nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            }
            catch (Exception exception)
            {
                exception.LogError(nameof(OnPickFromDeviceGalleryButtonClicked));
            }
        }

        private async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null) { return; }
            if (MaxNumberOfAttachmentsReached()) { return; }

            // When the device cannot capture photos, the handler ends without a message.
            var canCapturePhoto = MediaPicker.IsCaptureSupported;
            try
            {
                if (canCapturePhoto)
                {
                    var fileResult = await MediaPicker.CapturePhotoAsync();
                    if (fileResult == null) { return; }

                    await model.AddPictureAsync(fileResult);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var photoGalleryPage = new PhotoGalleryPage();
                        photoGalleryPage.SetData(model);
                        await Navigation.PushAsync(photoGalleryPage);
                    });
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync FeatureNotSupportedException: {fnsEx.Message}", nameof(OnCameraButtonClicked)).SafeFireAndForget();
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync PermissionException: {pEx.Message}", nameof(OnCameraButtonClicked)).SafeFireAndForget();
            }
            catch (Exception exception)
            {
                exception.LogError(nameof(OnCameraButtonClicked));
            }
        }

        private void OnAttachmentTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            { 
                var model = (DetailPageViewModel)BindingContext;
                if (model == null) { return; }

                var photoGalleryPage = new PhotoGalleryPage();
                photoGalleryPage.SetData(model);
                await Navigation.PushAsync(photoGalleryPage);
            });
        }

        /// <summary>
        /// Returns true when there is no model, which also blocks adding photos. Because the check
        /// uses &gt;=, with a maximum of 5 and 5 attachments the dialog is shown and the method
        /// returns true.
        /// </summary>
        private bool MaxNumberOfAttachmentsReached()
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null) { return true; }

            if (model.Attachments.Count >= AppManager.Instance.MaxNumberOfAttachments)
            {
                ShowMaximumAttachmentsReachedDialog();
                return true;
            }

            return false;
        }

        private void ShowMaximumAttachmentsReachedDialog()
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null) { return; }

            // The localized message is a format string that receives the configured maximum as its
            // argument.
            var message = string.Format(model.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"), AppManager.Instance.MaxNumberOfAttachments);
            model.RaiseDisplayAlert(model.LocalizationManager.GetTranslation("Attention"), message, model.LocalizationManager.GetTranslation("OK"));
        }
    }
}

/*
 * Code-behind for a detail overview tab that turns taps and other UI events into work on the
 * DetailPageViewModel it reads from BindingContext. It covers four areas: the notice editor, a
 * comment-picker overlay whose checkbox order sets each item's sort order, signature tab
 * selection, and price supplements added, edited or deleted through pushed pages and swipe rows.
 * It also adds photo attachments from the gallery or the camera, up to a maximum count. State
 * shared between handlers is the last tapped swipe view, which edit and delete close once their
 * change is applied, and a flag that blocks a second supplement list page while one is being
 * pushed. Most handlers stop when the context is null, but several cast it directly and assume it
 * is set.
 */
using System;
using System.Linq;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMainPage : BaseDetailTabPage
    {
        /// <summary>
        /// Holds the swipe view last opened by OnSwipeViewTabbed, so the edit and delete callbacks
        /// can close it after applying their change; they reset it to null after closing.
        /// </summary>
        private SwipeView _SwipeView;

        public DetailMainPage()
        {
            InitializeComponent();
            // Price supplement rows are built through LoadDataTemplate and comment rows through
            // CreateCommentItemTemplate; both need the named controls that InitializeComponent has
            // just created.
            BindableLayout.SetItemTemplate(_priceSupplements, new DataTemplate(LoadDataTemplate));
            _comments.ItemTemplate = CreateCommentItemTemplate();

            // The view model is known only once the context is set, so the overlay hook, the
            // immediate-save template and the HavePictures refresh all wait for this event.
            BindingContextChanged += (sender, args) =>
            {
                // A direct cast, so a context of another type throws here; a null context ends the
                // handler with nothing wired.
                var detailPageViewModel = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;

                if (detailPageViewModel is null)
                {
                    return;
                }

                // Only a false value closes the overlay; true is ignored, because opening goes
                // through OnOverlayOpen.
                detailPageViewModel.OverlayVisibilityChanged += (s, e) =>
                {
                    if (!e)
                    {
                        CloseOverlay();
                    }
                };

                // With immediate save on, the page switches to the MainPageImmediateSaveTemplate
                // control template from application resources; otherwise the current template
                // stays.
                if (detailPageViewModel.ImmediateSave.ImmediateSave)
                {
                    var template = (ControlTemplate)Xamarin.Forms.Application.Current.Resources["MainPageImmediateSaveTemplate"];
                    base.ControlTemplate = template;
                }

                // Tells bindings to re-read HavePictures against the new view model.
                OnPropertyChanged("HavePictures");
            };
        }

        public string CustomTitle
        {
            // Reads the "Overview" entry from the view model's Resources; throws if BindingContext
            // is not yet set.
            get { return ((DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext).Resources["Overview"]; }
        }

        /// <summary>
        /// Switches from the read-only notice to editing: hides the button, image and old notice,
        /// clears the view model's notice text, then shows and focuses the editor.
        /// </summary>
        private void OnNoticeButtonTabbed(object sender, EventArgs e)
        {
            noticeButton.IsVisible = false;
            noticeImage.IsVisible = false;

            var detailPageViewModel = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            if (detailPageViewModel != null)
            {
                detailPageViewModel.NoticeText = string.Empty;
            }

            oldNotice.IsVisible = false;
            noticeEditor.IsVisible = true;
            noticeEditor.Focus();
        }

        private void OnWaitingForDischargingTabbed(object sender, EventArgs e)
        {
            GetWaitingTimeInput();
        }

        private void OnAdditionalWaterTabbed(object sender, EventArgs e)
        {
            GetWaterInput();
        }

        private void OnReturnConcreteQuantityTapped(object sender, EventArgs e)
        {
            GetReturnConcreteQuantityInput();
        }

        /// <summary>
        /// Comment texts are filled before the overlay is shown, so the list is current when it
        /// appears; the view model's IsOverlayVisible is set to match.
        /// </summary>
        protected void OnOverlayOpen(object sender, EventArgs args)
        {
            var detailPageViewModel = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            detailPageViewModel?.FillCommentTexts();

            overlay.IsVisible = true;
            if (detailPageViewModel != null)
            {
                detailPageViewModel.IsOverlayVisible = true;

            }
        }

        /// <summary>
        /// Same steps as OnOverlayOpen, plus keyboard focus in the overlay editor at the end.
        /// </summary>
        protected void OnOverlayOpenSetEditorFocus(object sender, EventArgs args)
        {
            var detailPageViewModel = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            detailPageViewModel?.FillCommentTexts();

            overlay.IsVisible = true;
            if (detailPageViewModel != null)
            {
                detailPageViewModel.IsOverlayVisible = true;
            }
            _overlayEditor.Focus();
        }

        /// <summary>
        /// Accept moves the selected comments into the notice and cancel resets the comment items;
        /// both then close the overlay.
        /// </summary>
        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            (BindingContext as DeliverynoteOnGlass.ViewModels.DetailPageViewModel)?.AddSelectedCommentsToNotice();
            CloseOverlay();
        }

        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            (BindingContext as DeliverynoteOnGlass.ViewModels.DetailPageViewModel)?.ResetCommentItems();
            CloseOverlay();
        }

        /// <summary>
        /// A checked item gets the current SortOrderCounter, an unchecked one gets 0, and the
        /// counter drops on every change. Example: counter 10, check A then B gives A 10, B 9,
        /// counter 8; unchecking A then sets A to 0 and counter 7.
        /// </summary>
        void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var item = (DeliveryNoteCommentTemplateItem)((CheckBox)sender).BindingContext;
            var viewModel = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            item.IsSelected = e.Value;
            item.SortOrder = e.Value ? viewModel.SortOrderCounter : 0;
            viewModel.SortOrderCounter--;
        }

        /// <summary>
        /// Only hides the overlay; IsOverlayVisible on the view model is left as it is.
        /// </summary>
        private void CloseOverlay()
        {
            overlay.IsVisible = false;
        }

        /// <summary>
        /// check the comment item in the CollectionView Source, if not found in there uncheck it
        /// </summary>
        void OnCommentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Diffs the two selections. Example: previous {A,B}, current {B,C}: C is checked, A
            // unchecked, B untouched.
            var needToBeChecked = e.CurrentSelection.Where(x => !e.PreviousSelection.Contains(x));
            var needToBeUnchecked = e.PreviousSelection.Where(x => !e.CurrentSelection.Contains(x));

            // The foreach casts each element, so a selection entry that is not a
            // DeliveryNoteCommentTemplateItem throws.
            foreach (DeliveryNoteCommentTemplateItem item in needToBeChecked)
            {
                item.IsSelected = true;
            }

            foreach (DeliveryNoteCommentTemplateItem item in needToBeUnchecked)
            {
                item.IsSelected = false;
            }
        }

        private void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        {
            //Do nothing ;)
        }

        /// <summary>
        /// Flips IsSelected on the item bound to the tapped TagAbleStackLayout; unlike the checkbox
        /// handler it leaves SortOrder and the counter alone.
        /// </summary>
        private void OnCommentItemTabbed(object sender, EventArgs e)
        {
            var item = (DeliveryNoteCommentTemplateItem)((TagAbleStackLayout)sender).BindingContext;
            item.IsSelected = !item.IsSelected;
        }

        /// <summary>
        /// The three signature handlers differ only in the one-letter key they pass to SelectTab.
        /// </summary>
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
        /// Maps the key through HelperExtension.GetSignedIndex and has the view model raise the
        /// signature-tab event; nothing happens without a view model.
        /// </summary>
        private void SelectTab(string parameter)
        {
            var DetailPageViewModel = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;

            if (DetailPageViewModel == null)
            {
                return;
            }

            var index = HelperExtension.GetSignedIndex(parameter);
            DetailPageViewModel.RaiseSignatureTabbed(index);
        }

        /// <summary>
        /// Attach and detach must be paired: attaching twice adds both handlers twice, and one
        /// detach then removes only one pair.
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

        /// <summary>
        /// Moves the whole content up by 150 units over 250 ms, keeping width and height;
        /// InputUnfocused moves it back to 0.
        /// </summary>
        void InputFocused(object sender, EventArgs args)
        {
            // Slide the page up by 150
            Content.LayoutTo(new Xamarin.Forms.Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        void InputUnfocused(object sender, EventArgs args)
        {
            // Slide the page back down to its original position
            Content.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        /// <summary>
        /// The flag stops a second page being built while one is being pushed; it is cleared only
        /// after PushAsync finishes.
        /// </summary>
        private void OnPriceSupplementsAddClicked(object sender, EventArgs e)
        {
            if (!_DisplayPriceSupplementFlag)
            {
                _DisplayPriceSupplementFlag = true;
                var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
                // The list page receives the selected note, the current supplement list and the
                // zero-quantity rule.
                var page = new DeliverynoteOnGlass.Views.Shared.PriceSupplement.PriceSupplementListPage(model.SelectedLocalNote, model.PriceSupplements, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

                // Each supplement chosen there is converted for the note's Id and given display
                // info. It is added to the original list when immediate save is on, then to the
                // shown list, and the save check runs last.
                page.PriceSupplementChanged += (s, arg) =>
                {
                    var item = arg.PriceSupplement.ToModel(model.SelectedLocalNote.Id, arg.Quantity, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

                    item.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);

                    model.AddToOriginalListWhenImmediateSaveIsActivated(item);

                    model.PriceSupplements.Add(item);
                    model.CheckImmediateSaveNecessary();
                };

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(page);
                    _DisplayPriceSupplementFlag = false;
                });
            }
        }

        /// <summary>
        /// The tapped row's LocalNotePriceSupplement arrives as the tap parameter; a null parameter
        /// ends the handler.
        /// </summary>
        private void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            var selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;

            if (selectedItem == null)
            {
                return;
            }

            var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            // The entry page gets the item plus the delivery quantity and unit from the note
            // detail.
            var page = new DeliverynoteOnGlass.Views.Shared.PriceSupplement.PriceSupplementEntryPage(selectedItem, model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity, model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);

            page.PriceSupplementChanged += (s, arg) =>
            {
                // Re-reads BindingContext when the entry page reports back, not when it was
                // opened.
                model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
                // The match is by ArticleNo and only the first visible match is updated. If nothing
                // matches, nothing happens, including the swipe close and the save check.
                var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);

                if (item != null)
                {
                    item.Quantity = arg.Quantity;
                    // Here the id comes from DeliveryNoteDetail.Id, while the add path passes
                    // SelectedLocalNote.Id.
                    item.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;

                    item.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);

                    model.IsBusy = false;
                    if (_SwipeView != null)
                    {
                        _SwipeView.Close(true);
                        _SwipeView = null;
                    }

                    model.CheckImmediateSaveNecessary();
                    // nameof yields only "PriceSupplements", so this raises a page-level change
                    // for that name.
                    OnPropertyChanged(nameof(model.PriceSupplements));
                }
            };

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(page);
            });
        }

        /// <summary>
        /// Looks up the first visible row with the same ArticleNo before asking; the confirmation
        /// runs on the main thread, and its result alone decides whether anything changes.
        /// </summary>
        private async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            var selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;

            if (selectedItem == null)
            {
                return;
            }

            var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);

            var executeDelete = false;

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                var dialogText = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"),
                selectedItem.PriceSupplementDescription);
                executeDelete = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                    model.LocalizationManager.GetTranslation("Information"),
                    dialogText,
                    model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"),
                    model.LocalizationManager.GetTranslation("Cancel"));
            });

            if (executeDelete)
            {
                // The logging call is not awaited.
                MagicLogger.Instance.LogInfo(string.Format("Delete Surcharge {0} from note with id {1}", selectedItem.ArticleNo, model.SelectedLocalNote.DeliveryNoteDetail.Id), nameof(OnSwipeViewDeleteItem)).SafeFireAndForget();
                // Nothing is removed from the list: the quantity becomes -1 and the matched row is
                // hidden. The save check and change notice still run when no visible match was
                // found.
                selectedItem.Quantity = -1;

                if (item != null)
                {
                    item.Quantity = selectedItem.Quantity;
                    item.IsVisible = false;
                    model.IsBusy = false;

                    if (_SwipeView != null)
                    {
                        _SwipeView.Close(true);
                        _SwipeView = null;
                    }
                }

                model.CheckImmediateSaveNecessary();
                OnPropertyChanged(nameof(model.PriceSupplements));
            }
        }

        /// <summary>
        /// Remembers the tapped swipe view and opens its right-hand items with animation; a sender
        /// of any other type is ignored.
        /// </summary>
        private void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            if (sender is SwipeView swipeView)
            {
                _SwipeView = swipeView;
                swipeView.Open(OpenSwipeItem.RightItems, true);
            }
        }

        /// <summary>
        /// Pops this page off the navigation stack on the main thread.
        /// </summary>
        private void OnCancelTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        /// <summary>
        /// Checks in order: a view model exists, the attachment limit is not reached, then the
        /// picker opens; a cancelled pick returns null and ends the handler.
        /// </summary>
        private async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
        {
            var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;

            if (model == null)
            {
                return;
            }

            if (MaxNumberOfAttachmentsReached())
            {
                return;
            }

            try
            {
                var photo = await MediaPicker.PickPhotoAsync();

                if (photo == null)
                {
                    return;
                }

                // save the file into local storage
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(photo);
                }

                // Android saves with the default arguments and iOS passes true as the second
                // argument; on other platforms nothing is saved but the gallery still opens.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(photo, true);
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The gallery page gets the view model through SetData before it is pushed.
                    var page = new DeliverynoteOnGlass.Views.Shared.Attachments.PhotoGalleryPage();
                    page.SetData(model);

                    await Navigation.PushAsync(page);
                });
            }
            catch (FeatureNotSupportedException ex)
            {
                // Unsupported-feature and permission failures are logged as warnings, anything
                // else through LogError; as an async void handler, no exception reaches the
                // caller.
                MagicLogger.Instance.LogWarn("PickPhotoAsync FeatureNotSupportedException: " + ex.Message, nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            }
            catch (PermissionException ex)
            {
                MagicLogger.Instance.LogWarn("PickPhotoAsync PermissionException: " + ex.Message, nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(OnPickFromDeviceGalleryButtonClicked));
            }
        }

        private async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;

            if (model == null)
            {
                return;
            }

            if (MaxNumberOfAttachmentsReached())
            {
                return;
            }

            // When capture is unsupported the handler ends silently with no message; captured
            // photos are saved with default arguments on every platform.
            var isCaptureSupported = MediaPicker.IsCaptureSupported;

            try
            {
                if (isCaptureSupported)
                {
                    var photo = await MediaPicker.CapturePhotoAsync();

                    if (photo == null)
                    {
                        return;
                    }

                    // save the file into local storage
                    await model.AddPictureAsync(photo);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var page = new DeliverynoteOnGlass.Views.Shared.Attachments.PhotoGalleryPage();
                        page.SetData(model);

                        await Navigation.PushAsync(page);
                    });
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync FeatureNotSupportedException: " + ex.Message, nameof(OnCameraButtonClicked)).SafeFireAndForget();
            }
            catch (PermissionException ex)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync PermissionException: " + ex.Message, nameof(OnCameraButtonClicked)).SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(OnCameraButtonClicked));
            }
        }

        private void OnAttachmentTapped(object sender, EventArgs e)
        {
            // The view model is read inside the main-thread callback; with none, no gallery page
            // is opened.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;

                if (model == null)
                {
                    return;
                }

                var page = new DeliverynoteOnGlass.Views.Shared.Attachments.PhotoGalleryPage();
                page.SetData(model);

                await Navigation.PushAsync(page);
            });
        }

        /// <summary>
        /// A missing view model counts as reached, so callers stop without a dialog. Otherwise,
        /// with a maximum of 5, five attachments return true and show the dialog, four return
        /// false.
        /// </summary>
        private bool MaxNumberOfAttachmentsReached()
        {
            var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            if (model == null)
            {
                return true;
            }
            if (model.Attachments.Count >= AppManager.Instance.MaxNumberOfAttachments)
            {
                ShowMaximumAttachmentsReachedDialog();
                return true;
            }
            return false;
        }

        private void ShowMaximumAttachmentsReachedDialog()
        {
            var model = (DeliverynoteOnGlass.ViewModels.DetailPageViewModel)BindingContext;
            if (model == null)
            {
                return;
            }
            var title = model.LocalizationManager.GetTranslation("Attention");
            // The translated message is formatted with the maximum count, and the alert is raised
            // through the view model rather than shown from this page.
            var message = string.Format(model.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"), AppManager.Instance.MaxNumberOfAttachments);
            var cancelButton = model.LocalizationManager.GetTranslation("OK");
            model.RaiseDisplayAlert(title, message, cancelButton);
        }
    }
}

/*
 * Code-behind for a delivery-note detail tab page. Each handler casts BindingContext to
 * DetailPageViewModel and passes user actions to it. When the binding context changes, the
 * constructor subscribes to model events and picks the page template. Other handlers drive a
 * comment-selection overlay, signature tab selection, adding, editing and deleting price
 * supplements through pushed pages and swipe rows, and adding photo attachments from the camera or
 * gallery. The _SwipeView field links a swipe tap to the later edit or delete, which close that
 * row and clear the field.
 */
using System;
using System.Linq;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BulkMaterialIncomingDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Holds the swipe row the user last tapped open, so the edit and delete handlers can close
        /// it after changing the item. It is null when no row is being tracked.
        /// </summary>
        private SwipeView _SwipeView;

        public BulkMaterialIncomingDetailMainPage()
        {
            InitializeComponent();
            // The comment list's item template is built in code and assigned once, right after the
            // XAML is loaded.
            _comments.ItemTemplate = CreateCommentTemplate();

            // Runs on every binding context change. The direct cast throws InvalidCastException if
            // the context is not a DetailPageViewModel. A null context returns before anything is
            // subscribed.
            BindingContextChanged += (sender, args) =>
            {
                var model = (DetailPageViewModel)BindingContext;
                if (model == null)
                {
                    return;
                }

                // Only a false value closes the overlay view. A true value is ignored, because
                // opening goes through the overlay-open handlers.
                model.OverlayVisibilityChanged += (s, e) =>
                {
                    if (!e)
                    {
                        CloseOverlay();
                    }
                };

                // With immediate save enabled, the XAML template is replaced by the
                // "MainPageImmediateSaveTemplate" resource. Otherwise the page keeps its current
                // template.
                if (model.ImmediateSave.ImmediateSave)
                {
                    ControlTemplate = (ControlTemplate)Application.Current.Resources["MainPageImmediateSaveTemplate"];
                }
                // Raising the change makes bindings re-read HavePictures for the newly bound
                // model.
                OnPropertyChanged("HavePictures");

                model.OpenTargetQuantityInput += (s, e) =>
                {
                    // The quantity input opens only for a non-null request with note type Gravel,
                    // and only when the selected note's DeliveryDirection equals 1. Every other
                    // request is ignored.
                    if (e != null && e.RequestingNoteType == DeliveryNoteWebService.Common.Enums.DeliveryNoteType.Gravel 
                                  && model.SelectedLocalNote.DeliveryDirection == 1)
                    {
                        GetRealTargetQuantityInput();
                    }
                };
            };
        }

        /// <summary>
        /// Reads the "Overview" entry from the model's resources. With a null BindingContext the
        /// cast succeeds but the property access throws NullReferenceException.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];

        private void OnNoticeButtonTabbed(object sender, EventArgs e)
        {
            // Hides the notice button, its image and the old notice, clears the model's notice
            // text, then shows the editor and focuses it for fresh input.
            noticeButton.IsVisible = false;
            noticeImage.IsVisible = false;

            var model = (DetailPageViewModel)BindingContext;
            if (model != null)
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

        private void OnRealTargetQuantityTabbed(object sender, EventArgs e)
        {
            GetRealTargetQuantityInput();
        }

        protected void OnOverlayOpen(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;
            // Comment texts are filled before the overlay becomes visible, so the list shows
            // current entries. The model is told the overlay is visible as well.
            model?.FillCommentTexts();
            overlay.IsVisible = true;
            if (model != null)
            {
                model.IsOverlayVisible = true;
            }
        }

        // Overlay for free text input. Sets the focus so one can start typing right away.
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

        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;
            // Accepting merges the selected comments into the notice. Both accept and cancel only
            // hide the overlay view and leave the model's IsOverlayVisible as it is.
            model?.AddSelectedCommentsToNotice();
            
            CloseOverlay();
        }
        
        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;
            // Cancel resets the comment items in the model and keeps the notice as it was.
            model?.ResetCommentItems();

            CloseOverlay();
        }

        private void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var checkbox = (CheckBox)sender;

            var deliveryNoteCommentTemplateItem = (DeliveryNoteCommentTemplateItem)checkbox.BindingContext;
            var model = (DetailPageViewModel)BindingContext;
            // A checked item takes the current counter as its SortOrder and an unchecked one gets
            // 0. The counter drops on every change. Example: counter 10, check A gives A=10 and
            // counter 9, check B gives B=9 and counter 8, uncheck A gives A=0 and counter 7. Items
            // checked earlier end up with higher sort orders. The model is not null-checked here.
            deliveryNoteCommentTemplateItem.IsSelected = e.Value;
            deliveryNoteCommentTemplateItem.SortOrder = e.Value ? model.SortOrderCounter : 0;
            model.SortOrderCounter--;
        }

        private void CloseOverlay()
        {
            overlay.IsVisible = false;
        }

        private void OnCommentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Diffs the two selections. Example: previous {A,B} and current {B,C} select C and
            // deselect A, while B is left untouched. Contains compares with the items' default
            // equality.
            var newlySelected = e.CurrentSelection.Where(x => !e.PreviousSelection.Contains(x));
            var newlyDeselected = e.PreviousSelection.Where(x => !e.CurrentSelection.Contains(x));
            foreach (var change in newlySelected)
            {
                ((DeliveryNoteCommentTemplateItem)change).IsSelected = true;
            }

            foreach (var change in newlyDeselected)
            {
                ((DeliveryNoteCommentTemplateItem)change).IsSelected = false;
            }
        }

        private void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        {
        }

        private void OnCommentItemTabbed(object sender, EventArgs e)
        {
            // The sender must be a TagAbleStackLayout bound to a comment item, or the casts throw.
            // Each tap flips the item's selection.
            var item = (DeliveryNoteCommentTemplateItem)((TagAbleStackLayout)sender).BindingContext;
            item.IsSelected = !item.IsSelected;
        }

        //sets tab to selected
        private void OnSignatureDriverTapped(object sender, EventArgs e)
        {
            // The three signature handlers pass "d", "r" and "f" to SelectTab.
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

        private void SelectTab(string parameter)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
            {
                return;
            }

            // HelperExtension.GetSignedIndex maps the letter code to a tab index, which the model
            // then raises as a signature-tab event. A null model skips both steps.
            var index = HelperExtension.GetSignedIndex(parameter);
            model.RaiseSignatureTabbed(index);
        }

        public void HangOnFocusedEventFromOverlay()
        {
            // Must be paired with HangOffFocusedEventFromOverlay. Calling this twice subscribes
            // each handler twice.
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
            // Moves the content 150 units up while the overlay editor has focus. Unfocusing puts
            // it back at y 0. Width and height stay the same.
            Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height));
        }

        private void InputUnfocused(object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height));
        }

        private void OnPriceSupplementsAddClicked(object sender, EventArgs e)
        {
            // The flag is set before navigation and cleared only after PushAsync completes on the
            // main thread. Repeated taps while the list page is opening therefore do not push a
            // second page.
            if (!_DisplayPriceSupplementFlag)
            {
                _DisplayPriceSupplementFlag = true;
                var model = (DetailPageViewModel)BindingContext;
                var page = new PriceSupplementListPage(model.SelectedLocalNote, model.PriceSupplements, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);
                page.PriceSupplementChanged += (s, arg) =>
                {
                    // Each change from the list page becomes a model tied to SelectedLocalNote.Id.
                    // The model gets display information, is recorded in the original list when
                    // immediate save is active, and is appended to PriceSupplements. Then the
                    // model checks whether an immediate save is needed.
                    var priceSupplement = arg.PriceSupplement.ToModel(model.SelectedLocalNote.Id, arg.Quantity, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);
                    priceSupplement.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                    model.AddToOriginalListWhenImmediateSaveIsActivated(priceSupplement);
                    model.PriceSupplements.Add(priceSupplement);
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
            // The tap parameter must be a LocalNotePriceSupplement, or the cast throws. A null
            // parameter ends the handler with no page shown.
            var selectedItem = (DeliverynoteOnGlass.Model.LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;
            if (selectedItem == null)
            {
                return;
            }

            var model = (DetailPageViewModel)BindingContext;
            // The entry page receives the note's delivery quantity and quantity unit along with
            // the tapped item.
            var page = new PriceSupplementEntryPage(selectedItem, model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity, model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);
            page.PriceSupplementChanged += (s, arg) =>
            {
                // Only visible entries with the same ArticleNo match, so deleted (hidden) rows are
                // skipped. With no match the edit is dropped. A match gets the new quantity and
                // the DeliveryNoteDetail Id, not SelectedLocalNote.Id as in the add path.
                var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);
                if (item != null)
                {
                    item.Quantity = arg.Quantity;
                    item.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;
                    item.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                    model.IsBusy = false;
                    if (_SwipeView != null)
                    {
                        // Closing and clearing the tracked row leaves no swipe menu open after the
                        // edit.
                        _SwipeView.Close(true);
                        _SwipeView = null;
                    }
                    model.CheckImmediateSaveNecessary();
                    OnPropertyChanged("PriceSupplements");
                }
            };

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(page);
            });
        }

        private async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            var selectedItem = (DeliverynoteOnGlass.Model.LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;
            if (selectedItem == null)
            {
                return;
            }

            var model = (DetailPageViewModel)BindingContext;
            // The matching visible entry is looked up before the dialog, by ArticleNo, in the same
            // way as the edit path.
            var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);

            bool executeDelete = false;

            // Waits for the confirmation dialog on the main thread. executeDelete stays false when
            // the user picks Cancel.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                var message = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"), selectedItem.PriceSupplementDescription);
                executeDelete = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(model.LocalizationManager.GetTranslation("Information"), message, model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"), model.LocalizationManager.GetTranslation("Cancel"));
            });

            if (executeDelete)
            {
                MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}").SafeFireAndForget();
                // Deletion marks the entry instead of removing it. The quantity is set to -1 and
                // copied to the matching entry, which is then hidden but stays in
                // PriceSupplements. Without a match only the tapped item gets -1, and the
                // immediate-save check still runs.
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
                OnPropertyChanged("PriceSupplements");
            }
        }

        private void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            var swipeView = sender as SwipeView;
            if (swipeView != null)
            {
                // Remembers the row so a later edit or delete can close it, and opens its
                // right-side items.
                _SwipeView = swipeView;
                swipeView.Open(OpenSwipeItem.RightItems);
            }
        }

        // Close detail view page without OK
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
            if (model == null)
            {
                return;
            }

            // A null model or a full attachment list ends the handler before the picker opens.
            // MaxNumberOfAttachmentsReached shows the limit dialog itself.
            if (MaxNumberOfAttachmentsReached())
            {
                return;
            }

            try
            {
                var result = await MediaPicker.PickPhotoAsync();
                
                // A null result means no photo was picked, so nothing is added and no page is
                // opened.
                if (result == null)
                    return;

                // On Android the picture is added with false passed to AddPictureAsync. On iOS the
                // parameter's default is used. On any other platform nothing is added, but the
                // gallery page is still pushed.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(result, false); //it is faster to resize with server
                }
                
                else if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(result);
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var page = new PhotoGalleryPage();
                    page.SetData(model);
                    await Navigation.PushAsync(page);
                });
            }
            catch (FeatureNotSupportedException ex)
            {
                MagicLogger.Instance.LogWarn($"PickPhotoAsync FeatureNotSupportedException: {ex.Message}", nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            }
            catch (PermissionException ex)
            {
                MagicLogger.Instance.LogWarn($"PickPhotoAsync PermissionException: {ex.Message}", nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(OnPickFromDeviceGalleryButtonClicked));
            }
        }

        private async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
            {
                return;
            }

            if (MaxNumberOfAttachmentsReached())
            {
                return;
            }

            // When capture is unsupported the try block does nothing and no message is shown.
            var photoIsSupported = MediaPicker.IsCaptureSupported;
            try
            {
                if (photoIsSupported)
                {
                    var result = await MediaPicker.CapturePhotoAsync();
                    if (result == null)
                        return;

                    // The captured photo is always added with false, then the gallery page is
                    // pushed on the main thread.
                    await model.AddPictureAsync(result, false); //it is faster to resize with server, regardless of platform
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var page = new PhotoGalleryPage();
                        page.SetData(model);
                        await Navigation.PushAsync(page);
                    });
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync FeatureNotSupportedException: {ex.Message}", nameof(OnCameraButtonClicked)).SafeFireAndForget();
            }
            catch (PermissionException ex)
            {
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync PermissionException: {ex.Message}", nameof(OnCameraButtonClicked)).SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError(nameof(OnCameraButtonClicked));
            }
        }

        private void OnAttachmentTapped(object sender, EventArgs e)
        {
            // The model is read inside the main-thread callback, and a null model skips opening
            // the gallery.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var model = (DetailPageViewModel)BindingContext;
                if (model == null)
                {
                    return;
                }

                var page = new PhotoGalleryPage();
                page.SetData(model);
                await Navigation.PushAsync(page);
            });
        }

        private bool MaxNumberOfAttachmentsReached()
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
            {
                // A null model also counts as reached, so callers stop without showing a dialog.
                return true;
            }

            // Example: with a maximum of 5, five attachments return true and show the dialog,
            // while four return false.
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
            if (model == null)
            {
                return;
            }

            // The translated message's format placeholder is filled with the configured maximum.
            // The alert is raised through the model, not shown by the page.
            var message = string.Format(model.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"), AppManager.Instance.MaxNumberOfAttachments);
            model.RaiseDisplayAlert(model.LocalizationManager.GetTranslation("Attention"), message, model.LocalizationManager.GetTranslation("OK"));
        }
    }
}

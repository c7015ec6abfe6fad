/*
 * Code-behind for a delivery note detail page that connects a DetailPageViewModel, taken from
 * BindingContext, to the page's controls. It drives a comment-template overlay, signature tab
 * taps, price supplements (added through a list page, edited or deleted from swipe items) and
 * photo attachments from the gallery or the camera. Handlers read the view model at call time, and
 * most of them return early when it is null. Two pieces of page state are shared. _SwipeView
 * remembers the row opened by a tap so that edit and delete can close it.
 * _DisplayPriceSupplementFlag stops the supplement list page from being pushed twice.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Views.Shared
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MortarDetailMainPage : BaseDetailTabPage
    {
        public MortarDetailMainPage()
        {
            InitializeComponent();
            // The item template for the comment list is built in code after InitializeComponent,
            // so it replaces any template set in the XAML.
            _comments.ItemTemplate = CreateCommentItemTemplate();

            // Runs every time BindingContext changes; a null context is ignored, so none of the
            // wiring below happens until a DetailPageViewModel is set.
            BindingContextChanged += (sender, args) =>
            {
                var viewModel = (DetailPageViewModel)BindingContext;

                if (viewModel == null)
                    return;
                
                // When the view model reports the overlay as hidden (false), the page hides its
                // overlay too, so both stay in step; a true value does nothing here.
                viewModel.OverlayVisibilityChanged += (s, e) =>
                {
                    if (e == false)
                        CloseOverlay();
                };

                // With immediate save switched on, the page uses the
                // "MainPageImmediateSaveTemplate" control template from the application resources;
                // that key must exist, or the resource lookup throws.
                if (viewModel.ImmediateSave.ImmediateSave)
                {
                    ControlTemplate template =
                        (ControlTemplate) Application.Current.Resources["MainPageImmediateSaveTemplate"];
                    ControlTemplate = template;
                }

                // Makes bindings on HavePictures read their value again from the new context.
                OnPropertyChanged("HavePictures");
            };
        }
        
        /// <summary>
        /// Holds the swipe row last opened by OnSwipeViewTabbed; edit and delete close it and set
        /// it back to null after applying their change.
        /// </summary>
        SwipeView _SwipeView;
        public string CustomTitle
        {
            get
            {
                // No null check, so reading the title before BindingContext is set throws a
                // NullReferenceException.
                var vm = (DetailPageViewModel)BindingContext;
                return vm.Resources["Overview"];
            }
        }
        
        /// <summary>
        /// Swaps the notice display for an empty editor: the button, image and old notice are
        /// hidden, the view model's notice text is cleared, and the editor is shown and given
        /// focus.
        /// </summary>
        private void OnNoticeButtonTabbed(object sender, EventArgs e)
        {
            noticeButton.IsVisible = false;
            noticeImage.IsVisible = false;
            var vm = (DetailPageViewModel)BindingContext;
            if (vm != null)
            {
                vm.NoticeText = string.Empty;
            }
            oldNotice.IsVisible = false;
            noticeEditor.IsVisible = true;
            noticeEditor.Focus();
        }
        
        private void OnWaitingForDischargingTabbed(object sender, EventArgs e)
        {
            GetWaitingTimeInput();
        }

        protected void OnOverlayOpen(object sender, EventArgs args)
        {
            var vm = (DetailPageViewModel)BindingContext;
            // The comment texts are filled before the overlay becomes visible, so the list is
            // populated when it appears; IsOverlayVisible keeps the view model in step with the
            // page.
            vm?.FillCommentTexts();
            overlay.IsVisible = true;
            
            if (vm != null)
                vm.IsOverlayVisible = true;
        }
        
        protected void OnOverlayOpenSetEditorFocus(object sender, EventArgs args)
        {
            var vm = (DetailPageViewModel)BindingContext;
            vm?.FillCommentTexts();
            overlay.IsVisible = true;
            
            if (vm != null)
                vm.IsOverlayVisible = true;
            
            // Same as OnOverlayOpen, except that the overlay editor also receives focus, which
            // triggers InputFocused while the focus handlers are attached.
            _overlayEditor.Focus();
        }

        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            var vm = (DetailPageViewModel)BindingContext;
            // Accept merges the selected comments into the notice, while cancel resets the comment
            // items; both then hide the overlay.
            vm?.AddSelectedCommentsToNotice();
            CloseOverlay();
        }
        
        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            var vm = (DetailPageViewModel)BindingContext;
            vm?.ResetCommentItems();
            CloseOverlay();
        }
        
        private void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // A checked item takes the current counter as its SortOrder and an unchecked one gets
            // 0, and the counter drops on every change. With a counter of 10: checking A gives A
            // 10 and the counter 9; checking B gives B 9 and the counter 8; unchecking A sets A to
            // 0 and the counter to 7.
            var itemTapped = (DeliveryNoteCommentTemplateItem)((CheckBox) sender).BindingContext;
            var viewModel = (DetailPageViewModel)BindingContext;
            itemTapped.IsSelected = e.Value;
            itemTapped.SortOrder = e.Value ? viewModel.SortOrderCounter : 0;
            viewModel.SortOrderCounter--;
        }
        
        private void CloseOverlay()
        {
            overlay.IsVisible = false;
        }
        
        private void OnCommentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Compares the two selections to find what changed; with previous {A, B} and current
            // {B, C}, C is added and marked selected, and A is removed and unmarked.
            var addedItem =
                e.CurrentSelection.Where(x => !e.PreviousSelection.Contains(x));
            var removedItem =
                e.PreviousSelection.Where(x => !e.CurrentSelection.Contains(x));

            foreach (var added in addedItem)
            {
                ((DeliveryNoteCommentTemplateItem) added).IsSelected = true;
            }

            foreach (var remove in removedItem)
            {
                ((DeliveryNoteCommentTemplateItem) remove).IsSelected = false;
            }
        }
        
        private void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        {
            
        }
        
        private void OnCommentItemTabbed(object sender, EventArgs e)
        {
            // Tapping a comment row flips its IsSelected flag, independent of the CollectionView
            // selection.
            var item = (DeliveryNoteCommentTemplateItem) ((TagAbleStackLayout) sender).BindingContext;
            item.IsSelected = !item.IsSelected;
        }
        
        private void OnSignatureDriverTapped(object sender, EventArgs e)
        {
            // Each signature area passes a one-letter key to GetSignedIndex, and the index it
            // returns is passed to RaiseSignatureTabbed.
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
            var viewModel = (DetailPageViewModel)BindingContext;
            if (viewModel == null)
                return;
            
            var index = HelperExtension.GetSignedIndex(parameter);
            viewModel.RaiseSignatureTabbed(index);
        }

        public void HangOnFocusedEventFromOverlay()
        {
            // These must be called in pairs; attaching twice subscribes each handler twice, and
            // one HangOff then removes only one subscription.
            _overlayEditor.Focused += InputFocused;
            _overlayEditor.Unfocused += InputUnfocused;
        }

        public void HangOffFocusedEventFromOverlay()
        {
            _overlayEditor.Focused -= InputFocused;
            _overlayEditor.Unfocused -= InputUnfocused;
        }

        void InputFocused(object sender, EventArgs args)
        {
            // Moves the whole content 150 units up over 250 ms while the overlay editor has focus;
            // InputUnfocused moves it back to a Y of 0.
            Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        void InputUnfocused(object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250);
        }
        
        private void OnPriceSupplementsAddClicked(object sender, EventArgs e)
        {
            // The flag ignores further taps until PushAsync has finished, and it is cleared only
            // after the push completes.
            if (_DisplayPriceSupplementFlag)
                return;
            
            _DisplayPriceSupplementFlag = true;
            var model = (DetailPageViewModel)BindingContext;
            var page = new PriceSupplementListPage(model.SelectedLocalNote, model.PriceSupplements, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

            // Every supplement chosen on the list page becomes a model for the selected note with
            // the chosen quantity. It gets display information, is recorded in the original list
            // when immediate save is active, is added to the view model list, and then triggers
            // the immediate-save check.
            page.PriceSupplementChanged += (s, arg) =>
            {
                var priceSupplement = arg.PriceSupplement.ToModel(model.SelectedLocalNote.Id,  arg.Quantity, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);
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
        
        private void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            // The tap gesture's parameter carries the supplement of the swiped row; a null
            // parameter stops the edit.
            var selectedItem = (LocalNotePriceSupplement) ((TappedEventArgs) e).Parameter;

            if (selectedItem == null)
                return;
            
            var model = (DetailPageViewModel) BindingContext;
            var page = new PriceSupplementEntryPage(selectedItem, model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity, model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);
            page.PriceSupplementChanged += (s, arg) =>
            {
                // BindingContext is read again inside the callback, because the modal entry page
                // may return after the context has changed.
                model = (DetailPageViewModel) BindingContext;
                // The edited entry is found again in the current list, first as the same instance and
                // otherwise as the first visible surcharge with the same article number.
                var item = model.PriceSupplements.FirstOrDefault(x => ReferenceEquals(x, selectedItem))
                           ?? model.PriceSupplements.FirstOrDefault(x => x.ArticleNo == arg.PriceSupplement.ArticleNo && x.IsVisible);
                if (item != null)
                {
                    item.Quantity = arg.Quantity;
                    item.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;
                    item.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                    model.IsBusy = false;
                    if (_SwipeView != null)
                    {
                        _SwipeView.Close();
                        _SwipeView = null;
                    }

                    model.CheckImmediateSaveNecessary();
                    OnPropertyChanged("PriceSupplements");
                }
            };

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushModalAsync(page); });
        }
        
        private async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            var selectedItem = (LocalNotePriceSupplement) ((TappedEventArgs) e).Parameter;

            if (selectedItem == null)
                return;

            var model = (DetailPageViewModel) BindingContext;
            // The same lookup as in the edit path: the same instance first, otherwise the first
            // visible surcharge with the same article number.
            var item = model.PriceSupplements.FirstOrDefault(x => ReferenceEquals(x, selectedItem))
                       ?? model.PriceSupplements.FirstOrDefault(x => x.ArticleNo == selectedItem.ArticleNo && x.IsVisible);
            
            bool executeDelete = false;

            // The confirm dialog runs on the main thread, and its result is captured in
            // executeDelete for the code after the await.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                var message = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"), selectedItem.PriceSupplementDescription);

                executeDelete = await Application.Current.MainPage.DisplayAlert(
                    model.LocalizationManager.GetTranslation("Information"),
                    message,
                    model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"),
                    model.LocalizationManager.GetTranslation("Cancel"));
            });
            
            if (executeDelete)
            {
                MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}").SafeFireAndForget();
                // A deletion is stored as quantity -1 with the item hidden; the item stays in
                // PriceSupplements rather than being removed. If no matching item is found, only
                // selectedItem receives the -1.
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
                
                // The immediate-save check and the PriceSupplements notification run for every
                // confirmed deletion, whether or not a matching item was found.
                model.CheckImmediateSaveNecessary();
                OnPropertyChanged("PriceSupplements");
            }
        }
        
        private void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            // A tap opens the right-hand swipe items and stores the view so that edit and delete
            // can close it later.
            if (sender is SwipeView swipe)
            {
                _SwipeView = swipe;
                swipe.Open(OpenSwipeItem.RightItems);
            }
        }
        
        
        private void OnCancelTabbed(object sender, EventArgs e)
        {
            // Leaves the page by popping it from the navigation stack on the main thread.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PopAsync(); });
        }

        private async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // PickPhotoAsync returns null when the user cancels, and in that case nothing else
                // happens.
                var result = await MediaPicker.PickPhotoAsync();

                if (result != null)
                {
                    var viewModel = (DetailPageViewModel) BindingContext;
                    if (viewModel == null)
                        return;
                    
                    // The picture is stored through the view model first, and then the gallery
                    // page opens with that view model so the new picture is included.
                    await viewModel.AddPictureAsync(result);
                    
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var page = new PhotoGalleryPage();
                        page.SetData(viewModel);
                        await Navigation.PushAsync(page);
                    });
                }
            }
            catch (FeatureNotSupportedException featureException)
            {
                // An unsupported feature and a denied permission are only logged as warnings, and
                // any other exception is logged as an error. Nothing is rethrown, because an
                // exception escaping an async void handler would end up on the synchronization
                // context.
                MagicLogger.Instance.LogWarn("PickPhotoAsync FeatureNotSupportedException: " + featureException.Message).SafeFireAndForget();
            }
            catch (PermissionException permException)
            {
                MagicLogger.Instance.LogWarn("PickPhotoAsync PermissionException: " + permException.Message).SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError();
            }
        }
        
        private async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            // When the device cannot capture photos, the handler does nothing and shows no
            // message.
            var isSupportetByDevice = MediaPicker.IsCaptureSupported;

            try
            {
                if (isSupportetByDevice)
                {
                    var result = await MediaPicker.CapturePhotoAsync();

                    if (result != null)
                    {
                        var viewModel = (DetailPageViewModel) BindingContext;
                        if (viewModel == null)
                            return;
                        
                        // Follows the same path as the gallery picker: store the captured photo,
                        // then open the gallery page on the main thread.
                        await viewModel.AddPictureAsync(result);
                        
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var page = new PhotoGalleryPage();
                            page.SetData(viewModel);
                            await Navigation.PushAsync(page);
                        });
                    }
                }
               
            }  
            catch (FeatureNotSupportedException featureException)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync FeatureNotSupportedException: " + featureException.Message).SafeFireAndForget();
            }
            catch (PermissionException permException)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync PermissionException: " + permException.Message).SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError();
            }
        }
        
        private void OnAttachmentTapped(object sender, EventArgs e)
        {
            // The view model is read inside the main-thread callback, so the gallery page receives
            // whatever context is set when the callback runs; a null context opens nothing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var viewModel = (DetailPageViewModel) BindingContext;
                if (viewModel == null)
                    return;
                
                var page = new PhotoGalleryPage();
                page.SetData(viewModel);
                await Navigation.PushAsync(page);
            });
        }
    }
}

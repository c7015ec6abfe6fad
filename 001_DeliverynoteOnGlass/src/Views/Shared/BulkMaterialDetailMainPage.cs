/*
 * Code-behind for a detail tab page that edits one delivery note. It covers the notice text, a
 * comment-template overlay, signature tab switching, price supplements and photo attachments.
 * Every handler reads the DetailPageViewModel from BindingContext, and the constructor hooks that
 * model up whenever the binding context changes. Supplements are added through a pushed list page
 * and edited through a modal entry page. Deleting one marks it with a negative quantity and hides
 * it. The _SwipeView field carries the swipe view opened by a tap over to the later edit or
 * delete, which closes it. Gallery and camera handlers check the attachment limit first, add the
 * picture to the model, then push a PhotoGalleryPage bound to the same model.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelectionChangedEventArgs = Xamarin.Forms.SelectionChangedEventArgs;
using DetailPageViewModel = DeliverynoteOnGlass.ViewModels.DetailPageViewModel;
using DisplayAlertEventArgs = DeliverynoteOnGlass.Args.DisplayAlertEventArgs;
using DeliverynoteOnGlass.Interfaces;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BulkMaterialDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Swipe view last opened by OnSwipeViewTabbed; null when none is open. A successful edit
        /// or delete closes it and sets it back to null.
        /// </summary>
        private SwipeView _SwipeView;

        public BulkMaterialDetailMainPage()
        {
            InitializeComponent();
            // The price supplement layout and the comments view get their item templates in code
            // rather than from XAML.
            BindableLayout.SetItemTemplate(_priceSupplements, LoadDataTemplate());
            _comments.ItemTemplate = CreateCommentItemTemplate();

            // Runs on every binding context change; a null context is ignored, so clearing the
            // context leaves the page untouched.
            BindingContextChanged += delegate
                                     {
                                         DetailPageViewModel model = (DetailPageViewModel) BindingContext;
                                         if (model == null)
                                         {
                                             return;
                                         }

                                         // When the model reports its overlay as hidden (false),
                                         // the page hides its overlay element too; true is ignored
                                         // here because the open handlers show it directly.
                                         model.OverlayVisibilityChanged += (s, e) =>
                                                                           {
                                                                               if (!e)
                                                                               {
                                                                                   CloseOverlay();
                                                                               }
                                                                           };

                                         // The control template is swapped for the immediate-save
                                         // resource only when the model's flag is true; otherwise
                                         // the current template stays.
                                         if (model.ImmediateSave.ImmediateSave)
                                         {
                                             ControlTemplate tpl = (ControlTemplate) Application.Current.Resources["MainPageImmediateSaveTemplate"];
                                             ControlTemplate = tpl;
                                         }

                                         // Notifies bindings on HavePictures so they re-read it
                                         // for the newly bound model.
                                         OnPropertyChanged("HavePictures");
                                     };
        }

        /// <summary>
        /// Requires a bound DetailPageViewModel; the title comes from its "Overview" resource
        /// entry.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel) BindingContext).Resources["Overview"];

        /// <summary>
        /// Switches the notice area into edit mode: hides the button, image and old notice, clears
        /// the model's NoticeText and focuses the editor.
        /// </summary>
        private void OnNoticeButtonTabbed(object sender, EventArgs e)
        {
            noticeButton.IsVisible = false;
            noticeImage.IsVisible  = false;

            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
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

        /// <summary>
        /// Comment texts are filled before the overlay is shown so the list is ready when it
        /// appears; the model is told the overlay is visible.
        /// </summary>
        protected void OnOverlayOpen(object sender, EventArgs args)
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
            model?.FillCommentTexts();
            overlay.IsVisible = true;

            if (model != null)
            {
                model.IsOverlayVisible = true;
            }
        }

        /// <summary>
        /// Same as OnOverlayOpen, then focuses the overlay editor so typing can start at once.
        /// </summary>
        protected void OnOverlayOpenSetEditorFocus(object sender, EventArgs args)
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
            model?.FillCommentTexts();
            overlay.IsVisible = true;

            if (model != null)
            {
                model.IsOverlayVisible = true;
            }

            _overlayEditor.Focus();
        }

        /// <summary>
        /// Accepting copies the selected comments into the notice before hiding; canceling instead
        /// resets the comment items.
        /// </summary>
        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            ((DetailPageViewModel) BindingContext)?.AddSelectedCommentsToNotice();
            CloseOverlay();
        }

        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            ((DetailPageViewModel) BindingContext)?.ResetCommentItems();
            CloseOverlay();
        }

        /// <summary>
        /// Records selection order in SortOrder. A checked item takes the current SortOrderCounter
        /// and an unchecked one gets 0. The counter drops on every change, either way. Example:
        /// counter 10, check A gives A.SortOrder 10 and counter 9; check B gives 9 and counter 8;
        /// uncheck A gives A 0 and counter 7. So earlier checks carry higher numbers.
        /// </summary>
        private void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            DeliveryNoteCommentTemplateItem item = (DeliveryNoteCommentTemplateItem) ((CheckBox) sender).BindingContext;
            DetailPageViewModel             model = (DetailPageViewModel) BindingContext;

            item.IsSelected = e.Value;
            item.SortOrder  = e.Value ? model.SortOrderCounter : 0;
            model.SortOrderCounter--;
        }

        private void CloseOverlay()
        {
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Works out the change between the two selections instead of resetting all items. Example:
        /// previous {A, B}, current {B, C} selects C and deselects A, leaving B as it was.
        /// </summary>
        private void OnCommentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IEnumerable<object> itemsSelected   = e.CurrentSelection.Where(x => !e.PreviousSelection.Contains(x));
            IEnumerable<object> itemsDeselected = e.PreviousSelection.Where(x => !e.CurrentSelection.Contains(x));

            foreach (DeliveryNoteCommentTemplateItem item in itemsSelected)
            {
                item.IsSelected = true;
            }

            foreach (DeliveryNoteCommentTemplateItem item in itemsDeselected)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Empty handler; a tap routed here has no effect.
        /// </summary>
        private void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles selection of the comment item bound to the tapped layout.
        /// </summary>
        private void OnCommentItemTabbed(object sender, EventArgs e)
        {
            DeliveryNoteCommentTemplateItem item = (DeliveryNoteCommentTemplateItem) ((TagAbleStackLayout) sender).BindingContext;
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
        /// Maps the tapped signature letter ("d", "r" or "f") to an index through
        /// HelperExtension.GetSignedIndex and asks the model to raise its signature-tab event;
        /// without a model nothing happens.
        /// </summary>
        private void SelectTab(string parameter)
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
            if (model == null)
            {
                return;
            }

            int index = HelperExtension.GetSignedIndex(parameter);
            model.RaiseSignatureTabbed(index);
        }

        /// <summary>
        /// Calls to this and HangOffFocusedEventFromOverlay should be paired, since each call adds
        /// one more pair of handlers.
        /// </summary>
        public void HangOnFocusedEventFromOverlay()
        {
            _overlayEditor.Focused   += InputFocused;
            _overlayEditor.Unfocused += InputUnfocused;
        }

        public void HangOffFocusedEventFromOverlay()
        {
            _overlayEditor.Focused   -= InputFocused;
            _overlayEditor.Unfocused -= InputUnfocused;
        }

        private void InputFocused(object sender, EventArgs args)
        {
            // Moves the page content up by 150 units over 250 ms, keeping its size; InputUnfocused
            // moves it back to the top at 0.
            Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        private void InputUnfocused(object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        /// <summary>
        /// The flag blocks repeated taps from pushing a second list page. It is set before the push
        /// and cleared once PushAsync completes, not when the page closes.
        /// </summary>
        private void OnPriceSupplementsAddClicked(object sender, EventArgs e)
        {
            if (_DisplayPriceSupplementFlag)
            {
                return;
            }

            _DisplayPriceSupplementFlag = true;

            DetailPageViewModel model = (DetailPageViewModel) BindingContext;

            // The list page gets the selected note, the current supplement list and whether
            // zero-quantity surcharges are allowed.
            PriceSupplementListPage page = new PriceSupplementListPage(model.SelectedLocalNote,
                                                                       model.PriceSupplements,
                                                                       model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

            // Each change from the list page becomes a new model for the selected note with the
            // chosen quantity. It gets display information and is registered for immediate save
            // before it is appended. The save check runs after the list has changed.
            page.PriceSupplementChanged += (s, arg) =>
                                           {
                                               LocalNotePriceSupplement priceSupplement = arg.PriceSupplement.ToModel(model.SelectedLocalNote.Id,
                                                                                                                       arg.Quantity,
                                                                                                                       model.AllowZeroQuantitySurcharges
                                                                                                                            .AllowZeroQuantitySurcharges);
                                               priceSupplement.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                                               model.AddToOriginalListWhenImmediateSaveIsActivated(priceSupplement);
                                               model.PriceSupplements.Add(priceSupplement);
                                             
                                             model.CheckImmediateSaveNecessary();
                                           };

            // Navigation runs on the main thread; the flag reset waits for the push.
            Device.BeginInvokeOnMainThread(async () =>
                                           {
                                               await Navigation.PushAsync(page);
                                               _DisplayPriceSupplementFlag = false;
                                           }
                                          );
        }

        private void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            // The tapped supplement arrives as the tap parameter; with no parameter nothing opens.
            LocalNotePriceSupplement selectedItem = (LocalNotePriceSupplement) ((TappedEventArgs) e).Parameter;
            if (selectedItem == null)
            {
                return;
            }

            DetailPageViewModel model = (DetailPageViewModel) BindingContext;

            // The entry page gets the tapped supplement plus the note's delivery quantity and
            // unit.
            PriceSupplementEntryPage page = new PriceSupplementEntryPage(selectedItem,
                                                                         model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity,
                                                                         model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);

            page.PriceSupplementChanged += (s, arg) =>
                                           {
                                               // The edit is applied to the first visible entry whose
                                               // ArticleNo matches. If nothing matches, the edit is
                                               // dropped, and neither the swipe view nor the save
                                               // check is touched.
                                               LocalNotePriceSupplement modifyItem = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo
                                                                                                                                == arg
                                                                                                                                      .PriceSupplement
                                                                                                                                      .ArticleNo);

                                               if (modifyItem != null)
                                               {
                                                   modifyItem.Quantity           = arg.Quantity;
                                                   modifyItem.DeliveryNoteId     = model.SelectedLocalNote.DeliveryNoteDetail.Id;

                                                   modifyItem.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                                                   // Clears the model's busy state once the edit is
                                                   // applied.
                                                   model.IsBusy = false;

                                                   if (_SwipeView != null)
                                                   {
                                                       _SwipeView.Close();
                                                       _SwipeView = null;
                                                   }
                                                   model.CheckImmediateSaveNecessary();
                                                   // Raises the change on the page itself under the
                                                   // name "PriceSupplements".
                                                   OnPropertyChanged(nameof(model.PriceSupplements));
                                               }
                                           };

            // Edits open modally, while adds push onto the navigation stack.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushModalAsync(page); });
        }

        private async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            LocalNotePriceSupplement selectedItem = (LocalNotePriceSupplement) ((TappedEventArgs) e).Parameter;
            if (selectedItem == null)
            {
                return;
            }

            DetailPageViewModel model = (DetailPageViewModel) BindingContext;

            // The lookup runs before the dialog and matches on ArticleNo, so it takes the first
            // visible surcharge with that article number. If there is no match, only the tapped
            // object is marked.
            LocalNotePriceSupplement item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);

            // Stays false unless the user confirms the dialog, so a canceled dialog changes
            // nothing.
            bool executeDelete = false;
            // The confirmation dialog runs on the main thread and is awaited, so the delete only
            // continues after the user answers.
            await Device.InvokeOnMainThreadAsync(async () =>
                                                 {
                                                     string message = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"),
                                                                                    selectedItem.PriceSupplementDescription);

                                                     executeDelete = await Application.Current.MainPage.DisplayAlert(model.LocalizationManager.GetTranslation("Information"),
                                                                                                                     message,
                                                                                                                     model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"),
                                                                                                                     model.LocalizationManager.GetTranslation("Cancel"));
                                                 }
                                                );

            if (executeDelete)
            {
                MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}")
                                      .SafeFireAndForget();

                // Deletion keeps the entry in the list. It sets the quantity to -1.0 and hides the
                // matched item. Example: two visible entries with ArticleNo 7. The first delete
                // hides the first one; because lookups skip hidden entries, a second delete finds
                // and hides the other.
                selectedItem.Quantity = -1.0;

                if (item != null)
                {
                    item.Quantity  = selectedItem.Quantity;
                    item.IsVisible = false;
                    model.IsBusy   = false;

                    if (_SwipeView != null)
                    {
                        _SwipeView.Close();
                        _SwipeView = null;
                    }
                }

                // Once the user confirms, the save check and change notice run even when no
                // visible entry matched.
                model.CheckImmediateSaveNecessary();
                OnPropertyChanged(nameof(model.PriceSupplements));
            }
        }

        /// <summary>
        /// A tap opens the right-hand swipe items and remembers the view so edit or delete can
        /// close it later.
        /// </summary>
        private void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            if (sender is SwipeView swipeView)
            {
                _SwipeView = swipeView;
                swipeView.Open(OpenSwipeItem.RightItems);
            }
        }

        /// <summary>
        /// Cancel pops this page on the main thread.
        /// </summary>
        private void OnCancelTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
                                           {
                                               await Navigation.PopAsync();
                                           }
                                          );
        }

        /// <summary>
        /// Needs a bound model and room for another attachment; a canceled pick (null result) adds
        /// nothing.
        /// </summary>
        private async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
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
                var result = await MediaPicker.PickPhotoAsync();
                if (result == null)
                {
                    return;
                }

                // Android adds the picked file as is, while iOS passes isPickedImage: true. On
                // other platforms no picture is added, but the gallery page still opens.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(result);
                }

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(result, isPickedImage: true);
                }

                Device.BeginInvokeOnMainThread(async () =>
                                               {
                                                   PhotoGalleryPage photoGalleryPage = new PhotoGalleryPage();
                                                   photoGalleryPage.SetData(model);
                                                   await Navigation.PushAsync(photoGalleryPage);
                                               }
                                              );
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                MagicLogger.Instance.LogWarn($"PickPhotoAsync FeatureNotSupportedException: {fnsEx.Message}").SafeFireAndForget();
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn($"PickPhotoAsync PermissionException: {pEx.Message}").SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError();
            }
        }

        /// <summary>
        /// Needs a bound model and room for another attachment. When capture is unsupported the
        /// handler does nothing and shows no message. A canceled capture (null result) also ends
        /// it.
        /// </summary>
        private async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
            if (model == null)
            {
                return;
            }

            if (MaxNumberOfAttachmentsReached())
            {
                return;
            }

            bool isCaptureSupported = MediaPicker.IsCaptureSupported;

            try
            {
                if (isCaptureSupported)
                {
                    var result = await MediaPicker.CapturePhotoAsync();
                    if (result == null)
                    {
                        return;
                    }

                    // Camera pictures are always added without the isPickedImage option.
                    await model.AddPictureAsync(result);

                    Device.BeginInvokeOnMainThread(async () =>
                                                   {
                                                       PhotoGalleryPage photoGalleryPage = new PhotoGalleryPage();
                                                       photoGalleryPage.SetData(model);
                                                       await Navigation.PushAsync(photoGalleryPage);
                                                   }
                                                  );
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync FeatureNotSupportedException: {fnsEx.Message}").SafeFireAndForget();
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync PermissionException: {pEx.Message}").SafeFireAndForget();
            }
            catch (Exception ex)
            {
                ex.LogError();
            }
        }

        /// <summary>
        /// Opens the gallery for the current attachments; the model is read inside the main-thread
        /// callback and a missing model skips navigation.
        /// </summary>
        private void OnAttachmentTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
                                           {
                                               DetailPageViewModel model = (DetailPageViewModel) BindingContext;
                                               if (model == null)
                                               {
                                                   return;
                                               }

                                               PhotoGalleryPage photoGalleryPage = new PhotoGalleryPage();
                                               photoGalleryPage.SetData(model);
                                               await Navigation.PushAsync(photoGalleryPage);
                                           }
                                          );
        }

        /// <summary>
        /// Returns true, which blocks adding, when there is no model or the count has reached the
        /// limit; only the limit case shows a dialog. Example: limit 5 with 5 attachments gives
        /// true, with 4 gives false.
        /// </summary>
        bool MaxNumberOfAttachmentsReached()
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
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

        /// <summary>
        /// The alert goes through the model's RaiseDisplayAlert with the localized message filled
        /// in with the limit; without a model nothing is shown.
        /// </summary>
        void ShowMaximumAttachmentsReachedDialog()
        {
            DetailPageViewModel model = (DetailPageViewModel) BindingContext;
            if (model == null)
            {
                return;
            }

            var message = string.Format(model.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"),
                                        DeliverynoteOnGlass.Service.AppManager.Instance.MaxNumberOfAttachments);

            model.RaiseDisplayAlert(model.LocalizationManager.GetTranslation("Attention"),
                                    message,
                                    model.LocalizationManager.GetTranslation("OK"));
        }
    }
}

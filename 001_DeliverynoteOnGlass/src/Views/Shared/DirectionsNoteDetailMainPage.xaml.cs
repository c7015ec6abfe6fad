/*
 * Code-behind for a delivery-note detail page that works against a DetailPageViewModel as its
 * binding context. Taps open child pages (price supplement list and entry, activity list, photo
 * gallery) or prompts, and their change events write results into the view model's collections
 * before asking it whether an immediate save is needed. A comment-template overlay collects
 * selected comments into the notice, and signature taps are forwarded to the view model as tab
 * indices. Shared state is the bound view model, the swipe view last opened by a tap, and two
 * flags that keep repeated taps from pushing a second list page while a push is still pending.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.DirectionsNote;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using Serilog;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectionsNoteDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Swipe view opened by the last tap on a price supplement row. The edit and delete
        /// handlers close and clear it after updating the item, so a later update does not close a
        /// stale row.
        /// </summary>
        SwipeView _SwipeView;

        public DirectionsNoteDetailMainPage()
        {
            InitializeComponent();
            // Item templates are assigned only after InitializeComponent, because the named
            // controls do not exist before it runs.
            BindableLayout.SetItemTemplate(_priceSupplements, CreatePriceSupplementItemTemplate());
            _comments.ItemTemplate = CreateCommentItemTemplate();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context or any other type skips all setup, including the template swap and
            // the event subscription.
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            // Raises a change for "HavePictures" so bindings re-read that value against the new
            // context.
            OnPropertyChanged("HavePictures");

            // With immediate save active, the page's control template is replaced by
            // "MainPageImmediateSaveTemplate" from application resources. A missing key or wrong
            // type throws inside the try, is logged as a warning, and the current template stays.
            if (model.ImmediateSave.ImmediateSave)
            {
                try
                {
                    var template = (ControlTemplate)Application.Current.Resources["MainPageImmediateSaveTemplate"];
                    ControlTemplate = template;
                }
                catch (Exception ex)
                {
                    ex.LogWarn("OnBindingContextChanged");
                }
            }

            //IF raised
            model.OpenTargetQuantityInput += (s, e) =>
            {
                if (e is null)
                {
                    return;
                }

                // Only a request from an hourly paid task delivery note opens the real target
                // quantity input. A null argument or any other note type is ignored.
                if (e.RequestingNoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
                {
                    GetRealTargetQuantityInput();
                }
            };

        }

        #region ITabbedPage implementation

        /// <summary>
        /// Casts the binding context directly to DetailPageViewModel and reads the "Overview" entry
        /// from its Resources.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];
        #endregion

        #region notice
        /// <summary>
        /// Hides the notice button, the notice image and the old notice, and clears NoticeText in
        /// the view model. It then shows and focuses the editor, so a new notice always starts from
        /// empty text.
        /// </summary>
        void OnNoticeButtonTabbed(object sender, EventArgs e)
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

        /// <summary>
        /// Does nothing; a tap wired to it has no effect.
        /// </summary>
        void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Flips IsSelected on the comment template item bound to the tapped layout; senders of any
        /// other type are ignored.
        /// </summary>
        void OnCommentItemTabbed(object sender, EventArgs e)
        {
            if (sender is TagAbleStackLayout stackLayout)
            {
                var comment = (DeliveryNoteCommentTemplateItem)stackLayout.BindingContext;
                comment.IsSelected = !comment.IsSelected;
            }
        }
        #endregion

        #region signature tabbing
        void OnSignatureDriverTapped(object sender, EventArgs e)
        {
            SelectTab("d");
        }

        void OnSignatureRecipientTapped(object sender, EventArgs e)
        {
            SelectTab("r");
        }

        void OnSignatureFactoryTapped(object sender, EventArgs e)
        {
            SelectTab("f");
        }

        /// <summary>
        /// Driver, recipient and factory taps pass "d", "r" and "f". HelperExtension.GetSignedIndex
        /// turns the letter into an index, which the view model raises as a signature tab event.
        /// Nothing happens without a DetailPageViewModel.
        /// </summary>
        void SelectTab(string parameter)
        {
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            var index = HelperExtension.GetSignedIndex(parameter);

            model.RaiseSignatureTabbed(index);
        }

        #endregion
     
        #region ILayoutChange implementation
        /// <summary>
        /// Add event handler for focusing of DirectionsOverlayEditor
        /// </summary>
        public void HangOnFocusedEventFromOverlay()
        {
            // Standard event semantics apply: each call adds one more subscription, and each call
            // to HangOffFocusedEventFromOverlay removes one.
            _overlayEditor.Focused += InputFocused;
            _overlayEditor.Unfocused += InputUnfocused;
        }

        /// <summary>
        /// Remove event handler for focusing of DirectionsOverlayEditor
        /// </summary>
        public void HangOffFocusedEventFromOverlay()
        {
            _overlayEditor.Focused -= InputFocused;
            _overlayEditor.Unfocused -= InputUnfocused;
        }

        /// <summary>
        /// Move up content for focusing event
        /// </summary>
        void InputFocused(Object sender, EventArgs args)
        {
            // Animates the content over 250 ms to a rectangle 150 units above its origin with
            // unchanged size. InputUnfocused animates it back to 0,0.
            Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        /// <summary>
        /// Move down content for unfocusing event
        /// </summary>
        void InputUnfocused(Object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250);
        }
        #endregion

        #region price supplements
        void OnPriceSupplementsAddClicked(object sender, EventArgs e)
        {
            // The flag is set before the push and cleared only after PushAsync completes, so a
            // second tap during navigation does nothing.
            if (!_DisplayPriceSupplementFlag)
            {
                _DisplayPriceSupplementFlag = true;

                var model = (DetailPageViewModel)BindingContext;
                var page = new PriceSupplementListPage(
                    model.SelectedLocalNote,
                    model.PriceSupplements,
                    model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

                // A supplement chosen on the list page is converted to a model for the current
                // note with the reported quantity. Its display fields are filled before it is
                // added to the displayed collection, so the item is complete when it appears. The
                // immediate-save check runs last, after both lists hold the item.
                page.PriceSupplementChanged += (s, arg) =>
                {
                    var newItem = arg.PriceSupplement.ToModel(
                        model.SelectedLocalNote.Id,
                        arg.Quantity,
                        model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

                    //Ergänzt Felder
                    newItem.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);

                    model.AddToOriginalListWhenImmediateSaveIsActivated(newItem);
                    //Fügt eine neue Surcharge hinzu
                    model.PriceSupplements.Add(newItem);

                    model.CheckImmediateSaveNecessary();
                };

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(page);
                    _DisplayPriceSupplementFlag = false;
                });
            }
        }

        void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            // The tap gesture's parameter is the supplement of the row. If it is null, no page
            // opens.
            var selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;

            if (selectedItem is null)
            {
                return;
            }

            var model = (DetailPageViewModel)this.BindingContext;
            // The entry page receives the item together with the note's delivery quantity and
            // quantity unit.
            var page = new PriceSupplementEntryPage(
                selectedItem,
                model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity,
                model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);

            page.PriceSupplementChanged += (s, arg) =>
            {
                // Reads the binding context again when the change arrives, so the update goes to
                // the view model bound at that moment rather than the one bound when the page
                // opened.
                model = (DetailPageViewModel)this.BindingContext;
                // Visible items are matched by ArticleNo, so with two of them sharing an article
                // number only the first one is updated.
                var changedItem = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);
                if (changedItem != null)
                {
                    changedItem.Quantity = arg.Quantity;
                    changedItem.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                    // The row's swipe view is closed and forgotten only when a matching visible
                    // item was found. If no item matches, nothing changes.
                    model.IsBusy = false;

                    if (_SwipeView != null)
                    {
                        _SwipeView.Close(true);
                        _SwipeView = null;
                    }

                    model.CheckImmediateSaveNecessary();

                    // nameof yields "PriceSupplements", and the change is raised on this page, not
                    // on the view model.
                    OnPropertyChanged(nameof(model.PriceSupplements));
                }
            };

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(page);
            });
        }

        async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            var selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;
            if (selectedItem is null)
            {
                return;
            }

            var model = (DetailPageViewModel)this.BindingContext;
            // Looked up by ArticleNo among the visible entries before the dialog, so the list
            // entry is updated even if it is a different instance from the tapped one.
            var originalItem = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);
            // Stays false when the dialog is cancelled, so nothing is deleted.
            bool executeDelete = false;

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                // The localized dialog text is a format string whose first placeholder receives
                // the supplement description.
                var message = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"), selectedItem.PriceSupplementDescription);
                executeDelete = await Application.Current.MainPage.DisplayAlert(model.LocalizationManager.GetTranslation("Information"),
                        message,
                        model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"),
                        model.LocalizationManager.GetTranslation("Cancel"));

            });

            // Confirmed deletions do not remove the entry from the collection. The quantity
            // becomes -1 and the list entry is hidden, which is why the lookups here and in the
            // edit handler filter on IsVisible.
            if (executeDelete)
            {
                //Logging
                MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}")
                    .SafeFireAndForget();

                //Entfernt durch setzen der Quantity auf -1
                selectedItem.Quantity = -1;

                if (originalItem != null)
                {
                    // Copies the -1 quantity onto the list entry and hides it. The swipe view is
                    // reset only in this branch.
                    originalItem.Quantity = selectedItem.Quantity;
                    originalItem.IsVisible = false;
                    model.IsBusy = false;

                    if (_SwipeView != null)
                    {
                        _SwipeView.Close(true);
                        _SwipeView = null;
                    }
                }

                //Trigger immediate save if Necessary
                model.CheckImmediateSaveNecessary();

                OnPropertyChanged(nameof(model.PriceSupplements));
            }
        }

        /// <summary>
        /// Opens the right-hand swipe items with animation and remembers the view, so the edit or
        /// delete handler can close it later.
        /// </summary>
        void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            if (sender as Xamarin.Forms.SwipeView is { } swipeview)
            {
                _SwipeView = swipeview;
                swipeview.Open(OpenSwipeItem.RightItems, true);
            }
        }
        #endregion

        #region overlay
        /// <summary>
        /// Comment texts are filled before the overlay becomes visible. With no view model the
        /// overlay still opens, but nothing is filled and IsOverlayVisible is not set.
        /// </summary>
        protected void OnOverlayOpen(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)this.BindingContext;

            model?.FillCommentTexts();

            overlay.IsVisible = true;

            if (model != null)
            {
                model.IsOverlayVisible = true;
            }
        }

        /// <summary>
        /// Same steps as OnOverlayOpen, followed by focusing the overlay editor. If the focus
        /// handlers are attached, this also moves the content up.
        /// </summary>
        protected void OnOverlayOpenSetEditorFocus(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)this.BindingContext;

            model?.FillCommentTexts();

            overlay.IsVisible = true;

            if (model != null)
            {
                model.IsOverlayVisible = true;
            }
            _overlayEditor.Focus();
        }

        /// <summary>
        /// Selected comments are appended to the notice before the overlay closes. Cancel instead
        /// resets the comment items.
        /// </summary>
        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;

            model?.AddSelectedCommentsToNotice();

            CloseOverlay();
        }

        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;

            model?.ResetCommentItems();

            CloseOverlay();
        }

        /// <summary>
        /// A checked comment takes the current counter as its sort order, and an unchecked one gets
        /// 0. The counter is decremented on every change, including unchecking. Example: with the
        /// counter at 10, checking A gives A=10 and the counter becomes 9; checking B gives B=9 and
        /// 8; unchecking A gives A=0 and 7. Earlier picks therefore carry higher values.
        /// </summary>
        void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var comment = (DeliveryNoteCommentTemplateItem)((CheckBox)sender).BindingContext;
            var model = (DetailPageViewModel)BindingContext;

            comment.IsSelected = e.Value;
            comment.SortOrder = e.Value ? model.SortOrderCounter : 0;
            model.SortOrderCounter--;
        }

        /// <summary>
        /// Hides only the overlay view and leaves the view model's selection and IsOverlayVisible
        /// as they are.
        /// </summary>
        void CloseOverlay()
        {
            overlay.IsVisible = false;
        }
        #endregion

        #region Activities

        async void OnActivityPauseTabbed(object sender, EventArgs e)
        {
            // The numeric prompt allows at most three characters, so "45" becomes a 45-minute
            // pause.
            var time = await Application.Current.MainPage.DisplayPromptAsync(AppResources.PauseTimeCption + " (" + AppResources.Minutes + ")", string.Empty, "OK", AppResources.Cancel, maxLength: 3, keyboard: Keyboard.Numeric);

            // Cancel, an empty entry and an entry that is not a number add no activity.
            if (string.IsNullOrEmpty(time) || !double.TryParse(time, out var minutes))
            {
                return;
            }

            // The pause activity copies its ids, description, type, unit and article number from
            // FirstBreakTemplate, and is stamped with the current local time and the entered
            // minutes.
            var model = (DetailPageViewModel)this.BindingContext;

            if (model != null)
            {
                model.Activities.Add(new LocalNoteActivity
                {
                    OriginalId = model.FirstBreakTemplate.OriginalId,
                    DeliveryNoteId = model.SelectedLocalNote.Id,
                    Timestamp = DateTime.Now,
                    Activity = model.FirstBreakTemplate.ArticleDescription,
                    ActivityType = model.FirstBreakTemplate.ActivityType,
                    Quantity = minutes,
                    Unit = model.FirstBreakTemplate.Unit,
                    ArticleNo = model.FirstBreakTemplate.ArticleNo,
                    ArticleDescription = model.FirstBreakTemplate.ArticleDescription
                });
            }
        }

        /// <summary>
        /// Works like the pause handler but uses the waiting-time caption and FirstWaitingTemplate.
        /// Cancel, empty input or a non-number adds nothing.
        /// </summary>
        async void OnActivityWaitTabbed(object sender, EventArgs e)
        {
            var time = await Application.Current.MainPage.DisplayPromptAsync(AppResources.WaitingTimeCaption + " (" + AppResources.Minutes + ")", string.Empty, "OK", AppResources.Cancel, maxLength: 3, keyboard: Keyboard.Numeric);

            if (string.IsNullOrEmpty(time) || !double.TryParse(time, out var minutes))
            {
                return;
            }

            var model = (DetailPageViewModel)this.BindingContext;

            if (model != null)
            {
                model.Activities.Add(new LocalNoteActivity
                {
                    OriginalId = model.FirstWaitingTemplate.OriginalId,
                    DeliveryNoteId = model.SelectedLocalNote.Id,
                    Timestamp = DateTime.Now,
                    Activity = model.FirstWaitingTemplate.ArticleDescription,
                    ActivityType = model.FirstWaitingTemplate.ActivityType,
                    Quantity = minutes,
                    Unit = model.FirstWaitingTemplate.Unit,
                    ArticleNo = model.FirstWaitingTemplate.ArticleNo,
                    ArticleDescription = model.FirstWaitingTemplate.ArticleDescription
                });
            }
        }

        /// <summary>
        /// Same guard flag pattern as the price supplement list. The list page receives the
        /// OriginalIds of the activities already recorded (null when Activities is null), plus
        /// tenant and company number from the note.
        /// </summary>
        void OnActivityTabbed(object sender, EventArgs e)
        {
            if (!_DisplayActivityFlag)
            {
                _DisplayActivityFlag = true;

                var model = (DetailPageViewModel)this.BindingContext;
                var page = new ActivityListPage(model.Activities?.Select(x => x.OriginalId).ToList(),
                    tenant: model.SelectedLocalNote?.DeliveryNote?.CustomerSystemId,
                    companyNo: model.SelectedLocalNote?.DeliveryNote?.CompanyNo);

                // Each activity reported by the list page is converted for the current note with
                // its quantity, activity text and foreign delivery note number, then appended.
                page.ActivityChanged += (s, arg) =>
                {
                    model.Activities.Add(
                        LocalNoteExtension.ToModel(
                            arg.ActivityTemplate,
                            model.SelectedLocalNote.Id,
                            arg.Quantity,
                            activity:arg.Activity,
                            foreignDeliveryNoteNumber: arg.ForeignDeliveryNoteNumber));
                };

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(page);
                    _DisplayActivityFlag = false;
                });
            }
        }
        #endregion

        #region real target quantity
        void OnRealTargetQuantityTabbed(object sender, EventArgs e)
        {
            GetRealTargetQuantityInput();
        }
        #endregion

        /// <summary>
        /// Pops this page on the main thread without saving or checking anything.
        /// </summary>
        void OnCancelTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        #region Attachments

        /// <summary>
        /// Adding stops when no view model is bound or the attachment limit is reached. A null pick
        /// result means the user cancelled.
        /// </summary>
        async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
        {
            if (!(this.BindingContext is DetailPageViewModel model))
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

                if (result is null)
                {
                    return;
                }

                // Android photos are added with isPickedImage false and iOS photos with true. On
                // other platforms nothing is added, but the gallery page still opens.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(result, isPickedImage: false);
                }

                //Ich gehe davon aus, dass iOS Bilder immer mit der Kamera macht und das Kameraformat aendert
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(result, isPickedImage: true);
                }

                // After the picture is stored, the gallery page is pushed on the main thread with
                // the same view model.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var page = new PhotoGalleryPage();
                    page.SetData(model);
                    await Navigation.PushAsync(page);
                });
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Unsupported feature and missing permission are logged as warnings, and other
                // exceptions as errors. None is rethrown, so the handler ends without a message to
                // the user.
                MagicLogger.Instance.LogWarn("PickPhotoAsync FeatureNotSupportedException: " + fnsEx.Message).SafeFireAndForget();
                // Feature not supported on device
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn("PickPhotoAsync PermissionException: " + pEx.Message).SafeFireAndForget();
                // Permissions not granted
            }
            catch (Exception ex)
            {
                ex.LogError("OnPickFromDeviceGalleryButtonClicked");
                // Other error has occurred.
            }
        }

        async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            if (!(this.BindingContext is DetailPageViewModel model))
            {
                return;
            }

            if (MaxNumberOfAttachmentsReached())
            {
                return;
            }

            // When capture is not supported, nothing happens and no message is shown.
            var isCaptureSupported = MediaPicker.IsCaptureSupported;

            try
            {
                if (isCaptureSupported)
                {
                    var result = await MediaPicker.CapturePhotoAsync();

                    if (result is null)
                    {
                        return;
                    }

                    await model.AddPictureAsync(result, isPickedImage: false);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var page = new PhotoGalleryPage();
                        page.SetData(model);
                        await Navigation.PushAsync(page);
                    });
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync FeatureNotSupportedException: " + fnsEx.Message);
                // Feature not supported on device
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync PermissionException: " + pEx.Message);
            }
            catch (Exception ex)
            {
                ex.LogError("OnCameraButtonClicked");
                // Other error has occurred.
            }
        }

        /// <summary>
        /// The view model check runs inside the main-thread callback, so the gallery opens only if
        /// a DetailPageViewModel is bound when the callback runs.
        /// </summary>
        void OnAttachmentTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!(this.BindingContext is DetailPageViewModel model))
                {
                    return;
                }

                var page = new PhotoGalleryPage();
                page.SetData(model);
                await Navigation.PushAsync(page);
            });
        }

        /// <summary>
        /// Returns true when no view model is bound, which blocks adding without a dialog. It also
        /// returns true, after showing the dialog, when the count has reached the limit. Example:
        /// with a limit of 5, a count of 5 shows the dialog and returns true, while a count of 4
        /// returns false.
        /// </summary>
        private bool MaxNumberOfAttachmentsReached()
        {
            if (!(this.BindingContext is DetailPageViewModel model))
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
            if (!(this.BindingContext is DetailPageViewModel model))
            {
                return;
            }

            // The localized message is a format string filled with the configured maximum. The
            // alert is raised through the view model, not shown by the page directly.
            var message = string.Format(model.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"), AppManager.Instance.MaxNumberOfAttachments);
            model.RaiseDisplayAlert(
                model.LocalizationManager.GetTranslation("Attention"), 
                message, 
                model.LocalizationManager.GetTranslation("OK"));
        }
        #endregion
    }
}

/*
 * Code-behind for the skip delivery note detail page. It turns taps into calls on the bound
 * DetailPageViewModel: signature tab selection, adding, editing and deleting surcharges, the
 * comment template overlay, pause, waiting and other activities, and photo attachments. Surcharges
 * are edited or deleted through a swipe row remembered in _SwipeView, which callbacks close once
 * their update is done. Flags stop a second list page from being pushed while a push is still
 * pending. Most handlers cast BindingContext to DetailPageViewModel, so they assume that type is
 * bound.
 */
using System;
using System.Linq;
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.DirectionsNote;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using DeliverynoteOnGlass.Views.Shared.SkipArticle;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipNoteDetailMainPage : BaseDetailTabPage, Interfaces.ILayoutChange
    {
        /// <summary>
        /// Swipe row last opened by OnSwipeViewTabbed; the edit and delete paths close it after
        /// changing a surcharge and set it back to null, so a later update cannot close a row that
        /// is no longer shown.
        /// </summary>
        SwipeView _SwipeView;

        public SkipNoteDetailMainPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the _comments element from the XAML.
            _comments.ItemTemplate = CreateCommentItemTemplate();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context type, including null, leaves the page untouched.
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            // Refreshes bindings to HavePictures, whose value depends on the new model.
            OnPropertyChanged("HavePictures");

            if (model.ImmediateSave.ImmediateSave)
            {
                try
                {
                    // The resource lookup or the cast can throw; the failure is only logged as a
                    // warning and the page keeps its current template.
                    var template = (ControlTemplate)Application.Current.Resources["MainPageImmediateSaveTemplate"];
                    ControlTemplate = template;
                }
                catch (System.Exception ex)
                {
                    ex.LogWarn(nameof(OnBindingContextChanged));
                }
            }

            // Target quantity requests raised by the model open input here only for skip notes;
            // null arguments are ignored.
            model.OpenTargetQuantityInput += (s, e) =>
            {
                if (e != null && e.RequestingNoteType == DeliveryNoteWebService.Common.Enums.DeliveryNoteType.Skip)
                {
                    GetRealTargetQuantityInput();
                }
            };
        }

        void OnWaitingForDischargingTabbed(object sender, EventArgs e)
        {
            GetWaitingTimeInput();
        }

        /// <summary>
        /// Throws if BindingContext is null or not a DetailPageViewModel, because the cast result
        /// is dereferenced directly.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];

        /// <summary>
        /// Switches from the read-only notice to an empty editor: it hides the button, image and
        /// old notice, clears the model's notice text and focuses the editor. A null model only
        /// skips the clearing.
        /// </summary>
        void OnNoticeButtonTabbed(object sender, EventArgs e)
        {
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

        void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
        {
        }

        void OnCommentItemTabbed(object sender, EventArgs e)
        {
            // The tapped layout's binding context is the comment template item of that row;
            // tapping flips its selection.
            DeliveryNoteCommentTemplateItem comment = (DeliveryNoteCommentTemplateItem)((TagAbleStackLayout)sender).BindingContext;
            comment.IsSelected = !comment.IsSelected;
        }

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
        /// Turns the letter code from the driver, recipient or factory handler into an index
        /// through GetSignedIndex and passes it to the model. Without a model nothing happens.
        /// </summary>
        private void SelectTab(string parameter)
        {
            var model = (DetailPageViewModel)BindingContext;

            if (model == null)
            {
                return;
            }

            int index = HelperExtension.GetSignedIndex(parameter);
            model.RaiseSignatureTabbed(index);
        }

        /// <summary>
        /// Pair this with HangOffFocusedEventFromOverlay; each call adds another subscription, so
        /// unbalanced calls leave handlers on the editor.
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

        void InputFocused(object sender, EventArgs args)
        {
            // Moves the content 150 units up over 250 ms while keeping its size; InputUnfocused
            // moves it back to y = 0.
            Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        void InputUnfocused(object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250);
        }

        void OnPriceSupplementsAddClicked(object sender, EventArgs e)
        {
            // Guards against pushing the list page twice; the flag is cleared only after PushAsync
            // has finished.
            if (!_DisplayPriceSupplementFlag)
            {
                _DisplayPriceSupplementFlag = true;
                var model = (DetailPageViewModel)BindingContext;
                // The list page gets the selected note, the current surcharges and the
                // zero-quantity setting, which is also passed to ToExtendedModel for every chosen
                // surcharge.
                var page = new PriceSupplementListPage(model.SelectedLocalNote, model.PriceSupplements, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);
                page.PriceSupplementChanged += (s, arg) =>
                {
                    var priceSupplement = arg.PriceSupplement.ToExtendedModel(model.SelectedLocalNote.Id, arg.Quantity,
                        arg.Material, arg.ForeignDeliverNoteNumber, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);

                    priceSupplement.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);

                    // The new surcharge goes after the highest existing SortOrder. With orders 3
                    // and 5 it gets 6; with an empty list number starts at 1 and the item gets 2.
                    int number = model.PriceSupplements.Any() ? model.PriceSupplements.Max(x => x.SortOrder) : 1;

                    priceSupplement.SortOrder = ++number;

                    // The item goes into the original list first, then into the displayed
                    // collection, and only then runs the immediate save check, so that check sees
                    // the new surcharge.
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

        void OnSwipeViewEditItem(object sender, EventArgs e)
        {
            // The tap parameter carries the surcharge of the swiped row; skip articles open
            // SkipArticleEntryPage, all other types open PriceSupplementEntryPage.
            var priceSupplement = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;

            if (priceSupplement == null)
            {
                return;
            }

            var model = (DetailPageViewModel)BindingContext;

            if (priceSupplement.Type == DeliveryNoteWebService.Common.Enums.ArticleType.SkipArticle)
            {
                var page = new SkipArticleEntryPage(priceSupplement);
                page.SkipArticleChanged += (s, arg) =>
                {
                    // BindingContext is read again when the callback runs, because the modal page
                    // can close after the context has changed.
                    model = (DetailPageViewModel)BindingContext;

                    // Visible surcharges are matched by article number, and only the first match is
                    // updated.
                    var existing = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);

                    if (existing != null)
                    {
                        // The matched item is updated in place instead of replaced, so the
                        // collection keeps the same instance; this branch also copies material and
                        // foreign delivery note number.
                        existing.Quantity = arg.Quantity;

                        existing.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;

                        existing.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
                        existing.Material = arg.Material;
                        existing.ForeignDeliveryNoteNumber = arg.ForeignDeliverNoteNumber;

                        // Clears the busy state before the swipe row is closed and the save check
                        // runs.
                        model.IsBusy = false;

                        if (_SwipeView != null)
                        {
                            _SwipeView.Close(true);
                            _SwipeView = null;
                        }

                        model.CheckImmediateSaveNecessary();

                        // Raised on the page, not on the model, so bindings to the page's
                        // PriceSupplements property re-evaluate.
                        OnPropertyChanged("PriceSupplements");
                    }
                };
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushModalAsync(page);
                });
            }
            else
            {
                // Besides the surcharge, the entry page gets the note's delivery quantity and
                // quantity unit.
                var page = new PriceSupplementEntryPage(priceSupplement, model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity, model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);
                page.PriceSupplementChanged += (s, arg) =>
                {
                    model = (DetailPageViewModel)BindingContext;

                    // Same lookup as the skip article branch: the first visible surcharge with the
                    // same article number.
                    var existing = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);

                    if (existing != null)
                    {
                        existing.Quantity = arg.Quantity;

                        // Only quantity, note id and display information are copied here; material
                        // and foreign number stay as they were.
                        existing.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;

                        existing.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);

                        model.IsBusy = false;

                        if (_SwipeView != null)
                        {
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
        }

        /// <summary>
        /// Asks for confirmation on the main thread, then marks the surcharge as deleted instead of
        /// removing it from the collection.
        /// </summary>
        async void OnSwipeViewDeleteItem(object sender, EventArgs e)
        {
            var selectedItem = (LocalNotePriceSupplement)((TappedEventArgs)e).Parameter;

            if (selectedItem == null)
            {
                return;
            }

            var model = (DetailPageViewModel)BindingContext;
            // Looked up before the dialog: the first visible surcharge with the tapped article
            // number.
            var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);

            bool executeDelete = false;

            // The dialog's result is written to executeDelete inside the main-thread action, so it
            // has to be awaited before the flag is checked.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                string message = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"), selectedItem.PriceSupplementDescription);
                executeDelete = await Application.Current.MainPage.DisplayAlert(model.LocalizationManager.GetTranslation("Information"),
                    message, model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"),
                    model.LocalizationManager.GetTranslation("Cancel"));
            });

            if (executeDelete)
            {
                MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}", nameof(OnSwipeViewDeleteItem))
                    .SafeFireAndForget();

                // Quantity -1 is set on the tapped item and copied to the match; the match stays
                // in PriceSupplements with IsVisible false, so later lookups that require
                // IsVisible skip it.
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

                model?.CheckImmediateSaveNecessary();

                OnPropertyChanged("PriceSupplements");
            }
        }

        void OnSwipeViewTabbed(object sender, EventArgs e)
        {
            // Opens the right-hand swipe items in code and keeps the view so edit and delete can
            // close it.
            if (sender is SwipeView grid)
            {
                _SwipeView = grid;

                grid.Open(OpenSwipeItem.RightItems);
            }
        }

        /// <summary>
        /// Fills the comment texts before the overlay is shown, so the overlay opens with current
        /// entries; the model is also told the overlay is visible.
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
        /// Same as OnOverlayOpen, and then focuses the overlay editor, which runs InputFocused when
        /// hooked on.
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
        /// Copies the selected comments into the notice before hiding the overlay.
        /// </summary>
        protected void OnOverlayAccepted(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;

            model?.AddSelectedCommentsToNotice();

            CloseOverlay();
        }

        /// <summary>
        /// Resets the comment items so no selection is kept after the overlay is cancelled.
        /// </summary>
        protected void OnOverlayCanceled(object sender, EventArgs args)
        {
            var model = (DetailPageViewModel)BindingContext;

            model?.ResetCommentItems();

            CloseOverlay();
        }

        /// <summary>
        /// A checked item takes the current SortOrderCounter, an unchecked one gets 0, and the
        /// counter goes down on every change. From 10: check A gives A = 10, check B gives B = 9,
        /// uncheck A gives A = 0 and leaves the counter at 7.
        /// </summary>
        void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var commentItem = (DeliveryNoteCommentTemplateItem)((CheckBox)sender).BindingContext;
            var model = (DetailPageViewModel)BindingContext;

            commentItem.IsSelected = e.Value;
            commentItem.SortOrder = e.Value ? model.SortOrderCounter : 0;
            model.SortOrderCounter--;
        }

        void CloseOverlay()
        {
            overlay.IsVisible = false;
        }

        async void OnActivityPauseTabbed(object sender, EventArgs e)
        {
            // Numeric prompt limited to three characters, so values up to 999 minutes can be
            // entered.
            string result = await Application.Current.MainPage.DisplayPromptAsync(AppResources.PauseTimeCption + " (" + AppResources.Minutes + ")", string.Empty, "OK", AppResources.Cancel, null, 3, Keyboard.Numeric, string.Empty);

            // Cancel, empty input or input that is no number adds no activity.
            if (string.IsNullOrEmpty(result) || !double.TryParse(result, out double quantity))
            {
                return;
            }

            // Input "15" becomes Quantity 15 on a new activity copied from FirstBreakTemplate,
            // tied to the selected note and stamped with local time.
            var model = (DetailPageViewModel)BindingContext;

            model?.Activities.Add(new LocalNoteActivity { OriginalId = model.FirstBreakTemplate.OriginalId, DeliveryNoteId = model.SelectedLocalNote.Id, Timestamp = DateTime.Now, Activity = model.FirstBreakTemplate.ArticleDescription, ActivityType = model.FirstBreakTemplate.ActivityType, Quantity = quantity, Unit = model.FirstBreakTemplate.Unit, ArticleNo = model.FirstBreakTemplate.ArticleNo, ArticleDescription = model.FirstBreakTemplate.ArticleDescription });
        }

        async void OnActivityWaitTabbed(object sender, EventArgs e)
        {
            // Same prompt as the pause, captioned for waiting time.
            string result = await Application.Current.MainPage.DisplayPromptAsync(AppResources.WaitingTimeCaption + " (" + AppResources.Minutes + ")", string.Empty, "OK", AppResources.Cancel, null, 3, Keyboard.Numeric, string.Empty);

            if (string.IsNullOrEmpty(result) || !double.TryParse(result, out double quantity))
            {
                return;
            }

            var model = (DetailPageViewModel)BindingContext;

            // Like the pause activity, but copied from FirstWaitingTemplate.
            model?.Activities.Add(new LocalNoteActivity { OriginalId = model.FirstWaitingTemplate.OriginalId, DeliveryNoteId = model.SelectedLocalNote.Id, Timestamp = DateTime.Now, Activity = model.FirstWaitingTemplate.ArticleDescription, ActivityType = model.FirstWaitingTemplate.ActivityType, Quantity = quantity, Unit = model.FirstWaitingTemplate.Unit, ArticleNo = model.FirstWaitingTemplate.ArticleNo, ArticleDescription = model.FirstWaitingTemplate.ArticleDescription });
        }

        void OnActivityTabbed(object sender, EventArgs e)
        {
            // Same guard as for surcharges, so a double tap cannot push two activity list pages.
            if (!_DisplayActivityFlag)
            {
                _DisplayActivityFlag = true;
                var model = (DetailPageViewModel)BindingContext;
                // Passes the OriginalIds of existing activities, or null if Activities is null,
                // plus the customer system id and company number, each null when the note or
                // delivery note is missing.
                var page = new ActivityListPage(model.Activities?.Select(x => x.OriginalId).ToList(), model.SelectedLocalNote?.DeliveryNote?.CustomerSystemId, model.SelectedLocalNote?.DeliveryNote?.CompanyNo);
                page.ActivityChanged += (s, arg) =>
                {
                    // Each ActivityChanged adds one new activity built from the template, the
                    // quantity, the entered text and the foreign delivery note number.
                    model.Activities.Add(arg.ActivityTemplate.ToModel(model.SelectedLocalNote.Id, arg.Quantity, arg.Activity, arg.ForeignDeliveryNoteNumber));
                };
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(page);
                    _DisplayActivityFlag = false;
                });
            }
        }

        void OnRealTargetQuantityTabbed(object sender, EventArgs e)
        {
            GetRealTargetQuantityInput();
        }

        void OnCancelTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Leaves this detail page by popping it from the navigation stack.
                await Navigation.PopAsync();
            });
        }

        /// <summary>
        /// Picks one photo from the gallery, adds it to the model and opens the gallery page.
        /// Returns early with no model, at the attachment limit, or when the picker is cancelled.
        /// </summary>
        async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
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

            try
            {
                FileResult result = await MediaPicker.PickPhotoAsync();

                if (result == null)
                {
                    return;
                }

                // AddPictureAsync gets false on Android and true on iOS; on any other platform no
                // picture is added, but the gallery page still opens.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(result, false);
                }

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(result, true);
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var page = new PhotoGalleryPage();
                    page.SetData(model);
                    await Navigation.PushAsync(page);
                });
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                MagicLogger.Instance.LogWarn("PickPhotoAsync FeatureNotSupportedException: " + fnsEx.Message, nameof(OnPickFromDeviceGalleryButtonClicked))
                    .SafeFireAndForget();
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn("PickPhotoAsync PermissionException: " + pEx.Message, nameof(OnPickFromDeviceGalleryButtonClicked))
                    .SafeFireAndForget();
            }
            catch (System.Exception ex)
            {
                ex.LogError(nameof(OnPickFromDeviceGalleryButtonClicked));
            }
        }

        async void OnCameraButtonClicked(object sender, EventArgs e)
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

            // If the device cannot capture photos, nothing happens and no message is shown.
            bool isCaptureSupported = MediaPicker.IsCaptureSupported;
            try
            {
                if (isCaptureSupported)
                {
                    FileResult photo = await MediaPicker.CapturePhotoAsync();

                    if (photo == null)
                    {
                        return;
                    }

                    // Unlike the gallery path, a captured photo is always added with false,
                    // whatever the platform.
                    await model.AddPictureAsync(photo, false);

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
                MagicLogger.Instance.LogWarn("CapturePhotoAsync FeatureNotSupportedException: " + fnsEx.Message, nameof(OnCameraButtonClicked));
            }
            catch (PermissionException pEx)
            {
                MagicLogger.Instance.LogWarn("CapturePhotoAsync PermissionException: " + pEx.Message, nameof(OnCameraButtonClicked));
            }
            catch (System.Exception ex)
            {
                ex.LogError(nameof(OnCameraButtonClicked));
            }
        }

        void OnAttachmentTapped(object sender, EventArgs e)
        {
            // BindingContext is read inside the main-thread action, so the model check happens
            // when the action runs.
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

        /// <summary>
        /// Returns true, and so blocks adding, when no model is bound or when the count has reached
        /// AppManager's limit. With a limit of 5 and 5 attachments it shows the dialog and blocks;
        /// with 4 it allows one more. The dialog is shown only in the limit case.
        /// </summary>
        bool MaxNumberOfAttachmentsReached()
        {
            var model = (DetailPageViewModel)BindingContext;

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
    }
}

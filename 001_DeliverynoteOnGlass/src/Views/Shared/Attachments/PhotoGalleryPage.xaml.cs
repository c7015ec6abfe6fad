/*
 * Shows the attachments of a DetailPageViewModel handed in through SetData and lets the user add,
 * view and delete pictures. The camera and gallery handlers first check the attachment limit and
 * then pass the picked photo to the view model. Tapping an item either opens the carousel (single
 * selection) or adds it to a multi-selection, and the select button switches between these modes.
 * Delete removes either the selection or the current attachment after a confirmation dialog. All
 * state lives in the view model set as BindingContext, and each handler casts it and returns early
 * when it is null.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.Attachments {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoGalleryPage : ContentPage {
        #region Constructors
        public PhotoGalleryPage() {
            InitializeComponent();

            // Raising notifications for Attachments and HavePictures whenever the context changes
            // makes the bindings re-read both values after SetData.
            BindingContextChanged += (sender, args) => {
                var model = (DetailPageViewModel) BindingContext;
                OnPropertyChanged(nameof(DetailPageViewModel.Attachments));
                OnPropertyChanged(nameof(DetailPageViewModel.HavePictures));
            };
        }
        #endregion

        /// <summary>
        /// Assigning the context fires the BindingContextChanged handler registered in the
        /// constructor.
        /// </summary>
        public void SetData(DetailPageViewModel note) {
            BindingContext = note;
        }

        private void OnHeaderGoBackTabbed(object sender, EventArgs e) {
            // BeginInvokeOnMainThread queues the pop onto the UI thread instead of running it
            // inside the tap callback.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
        }

        private async void OnCameraButtonClicked(object sender, EventArgs e) {
            var model = (DetailPageViewModel) BindingContext;
            if(model == null) {
                return;
            }
            // The limit check shows its own dialog, so the handler only has to stop here.
            if(await MaxNumberOfAttachmentsReachedAsync()) {
                return;
            }

            // If capture is unsupported, the try block does nothing and the user sees no message.
            var captureSupported = MediaPicker.IsCaptureSupported;
            try {
                if(captureSupported) {
                    var photo = await MediaPicker.CapturePhotoAsync();
                    if(photo != null) {
                        // The second argument is false here and on Android in the gallery path;
                        // only the iOS gallery path passes true.
                        await model.AddPictureAsync(photo, false);
                        OnPropertyChanged(nameof(model.Attachments));
                        OnPropertyChanged(nameof(model.HavePictures));
                    }
                }
            } catch(FeatureNotSupportedException fnsEx) {
                // Feature is not supported on the device
                MagicLogger.Instance.LogAsync(Serilog.Events.LogEventLevel.Error,
                    $"CapturePhotoAsync FeatureNotSupportedException: {fnsEx.Message}");
            }
            catch(PermissionException pEx) {
                // Permissions not granted
                MagicLogger.Instance.LogWarn($"CapturePhotoAsync PermissionException: {pEx.Message}",
                    nameof(OnCameraButtonClicked));
            }
            catch(Exception ex) {
                ex.LogError(nameof(OnCameraButtonClicked));
            }
        }

        private async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e) {
            var model = (DetailPageViewModel) BindingContext;
            if(model == null) {
                return;
            }
            if(await MaxNumberOfAttachmentsReachedAsync()) {
                return;
            }

            try {
                var result = await MediaPicker.PickPhotoAsync();
                if(result == null) {
                    return;
                }

                // Platforms other than Android and iOS match neither branch, so a picked photo is
                // not added on them.
                if(DeviceInfo.Platform == DevicePlatform.Android) {
                    await model.AddPictureAsync(result, false);
                }

                if(DeviceInfo.Platform == DevicePlatform.iOS) {
                    await model.AddPictureAsync(result, true);
                }
            } catch(FeatureNotSupportedException fnsEx) {
                // Unsupported-feature and permission failures are logged as warnings and are not
                // awaited.
                MagicLogger.Instance.LogWarn($"PickPhotoAsync FeatureNotSupportedException: {fnsEx.Message}",
                    nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            } catch(PermissionException pEx) {
                MagicLogger.Instance.LogWarn($"PickPhotoAsync PermissionException: {pEx.Message}",
                    nameof(OnPickFromDeviceGalleryButtonClicked)).SafeFireAndForget();
            } catch(Exception ex) {
                ex.LogError(nameof(OnPickFromDeviceGalleryButtonClicked));
            }
        }

        private void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The selection is handled first and then cleared so the same item can be tapped
            // again. Clearing it raises SelectionChanged again with an empty selection, which
            // resets IsSelectionActiveAndIsSelected and leaves ShowCarousel as it was.
            OnAttachmentSelected(sender, e);
            if(sender is CollectionView collectionView) {
                collectionView.SelectedItem = null;
            }
        }

        private void OnAttachmentSelected(object sender, SelectionChangedEventArgs e) {
            var model = (DetailPageViewModel) BindingContext;
            if(model == null) {
                return;
            }

            if(e.CurrentSelection == null || e.CurrentSelection.Count == 0) {
                model.IsSelectionActiveAndIsSelected = false;
                return;
            }

            // Only the first element of CurrentSelection is used. It is matched against
            // Attachments by file name, and if nothing matches, CurrentAttachment becomes null.
            var attachmentSelected = ((LocalNoteAttachment) e.CurrentSelection[0]);
            var itemSelected = model.Attachments.FirstOrDefault(x => x.FileName == attachmentSelected.FileName);
            model.CurrentAttachment = itemSelected;
            model.IsSelectionActiveAndIsSelected = true;
            // The carousel opens only in single-selection mode, so in multiple mode taps just
            // build up the selection.
            if(galleryCollection.SelectionMode == SelectionMode.Single) {
                model.ShowCarousel = true;
            }
        }

        private void OnCarouselViewGoBackTabbed(object sender, EventArgs e) {
            var model = (DetailPageViewModel) BindingContext;
            if(model == null) {
                return;
            }
            model.ShowCarousel = false;
        }

        private async void OnDeleteButtonClicked(object sender, EventArgs e) {
            var model = (DetailPageViewModel) BindingContext;
            if(model == null) {
                return;
            }

            var result = await DisplayAlert(string.Empty,
                model.LocalizationManager.GetTranslation("DeleteDialogMessage"),
                model.LocalizationManager.GetTranslation("DeleteDialogAcceptButton"),
                model.LocalizationManager.GetTranslation("Cancel"));

            // Cancelling the dialog leaves the attachments and the selection unchanged.
            if(!result) {
                return;
            }

            // IsSelectionActive decides whether the multi-selection or the single current
            // attachment is deleted.
            if(model.IsSelectionActive) {
                DeleteSelectedItemsFromCollectionView();
            } else {
                RemoveSingleAttachment(model.CurrentAttachment);
            }
        }

        /// <summary>
        /// Every removal also clears CurrentAttachment and closes the carousel, so a bulk delete
        /// repeats these resets for each item.
        /// </summary>
        private void RemoveSingleAttachment(LocalNoteAttachment attachment) {
            var model = (DetailPageViewModel) BindingContext;
            model?.RemoveAttachment(attachment);
            model.CurrentAttachment = null;
            model.ShowCarousel = false;
        }

        private void DeleteSelectedItemsFromCollectionView() {
            if(galleryCollection.SelectedItems != null) {
                // The loop runs over a copy so that removing attachments cannot disturb the
                // enumeration of SelectedItems.
                foreach(var item in galleryCollection.SelectedItems.ToList()) {
                    if(item is LocalNoteAttachment attachment) {
                        RemoveSingleAttachment(attachment);
                    }
                }
                galleryCollection.SelectedItems = null;
            }
        }

        private void OnSelectButtonClicked(object sender, EventArgs e) {
            var model = (DetailPageViewModel) BindingContext;
            if(model == null) {
                return;
            }

            // Entering selection mode clears the single selection and the current attachment, and
            // leaving it clears the multi-selection.
            model.IsSelectionActive = !model.IsSelectionActive;
            if(model.IsSelectionActive) {
                galleryCollection.SelectedItem = null;
                model.CurrentAttachment = null;
            } else {
                galleryCollection.SelectedItems = null;
            }
        }

        private async System.Threading.Tasks.Task<bool> MaxNumberOfAttachmentsReachedAsync() {
            var model = (DetailPageViewModel)BindingContext;
            if(model == null) {
                // A missing model counts as the limit being reached, so the callers stop without
                // adding anything.
                return true;
            }

            // For example, with a limit of 10, ten existing attachments block the add and nine
            // allow one more, so these handlers never push the count past the limit.
            if(model.Attachments.Count >= AppManager.Instance.MaxNumberOfAttachments) {
                await ShowMaximumAttachmentsReachedDialog();
                return true;
            }
            return false;
        }

        private async System.Threading.Tasks.Task ShowMaximumAttachmentsReachedDialog() {
            var model = (DetailPageViewModel)BindingContext;
            if(model == null) {
                return;
            }
            // The translated text is used as a format string, and its placeholder receives the
            // limit.
            var message = string.Format(model.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"), AppManager.Instance.MaxNumberOfAttachments);
            await DisplayAlert(model.LocalizationManager.GetTranslation("Attention"), message, model.LocalizationManager.GetTranslation("OK"));
        }
    }
}

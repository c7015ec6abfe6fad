/*
 * Connects a signature pad and photo buttons to the DetailPageViewModel held in BindingContext.
 * When a binding context arrives, the page gives the view model a delegate that turns the pad's
 * drawing into PNG bytes, and a handler that puts saved strokes back when the main tab returns to
 * index 0. Stroke and clear events update the delivery note's timestamp and the model's copy of
 * the strokes, then raise property changes so bound buttons refresh. Save, take-over and cancel
 * each end by popping the page. The photo buttons check the attachment limit, add the picture to
 * the model and push a PhotoGalleryPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SignaturePad.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfCollectorMainPage : BaseDetailTabPage, ILayoutChange
    {
        public SelfCollectorMainPage()
        {
            InitializeComponent();
           

            // The handlers need the view model, which is only reachable through BindingContext, so
            // a null context skips all setup.
            BindingContextChanged += (sender, args) =>
            {
                // A direct cast, so a BindingContext of another type throws InvalidCastException
                // here; only null is tolerated.
                var model = (DetailPageViewModel) BindingContext;

                if (model == null)
                    return;
               
                // Tells bindings on the page to re-read HavePictures now that a model is attached.
                OnPropertyChanged("HavePictures");
                
                // The view model calls this delegate when it needs the recipient signature bytes;
                // it yields null when the pad has no points or when both capture attempts fail.
                model.RecipientSignatureFromStream = async () =>
                {
                    if (RecipientSignature.Points.Any())
                    {
                        try
                        {
                            // ToPngByteArray is tried first; only a null or empty result falls
                            // through to rendering a stream with the app's stroke colour on a
                            // transparent background.
                            var recipientSignature = RecipientSignature.ToPngByteArray();

                            if (recipientSignature != null && recipientSignature.Length > 0)
                                return recipientSignature;

                            var signature = await RecipientSignature.GetImageStreamAsync(SignatureImageFormat.Png,
                                (Color) Application.Current.Resources["SignaturePadStrokeColor"],
                                Color.Transparent);

                            return await ImageConverter.ReadFully(signature);
                        }
                        catch (Exception ex)
                        {
                            // A failure is only logged as a warning and falls through to the null
                            // result below, so callers must handle a missing signature.
                            ex.LogWarn();
                        }
                    }

                    // Yields the same null a direct return would give, just wrapped in a task.
                    return await Task.Run<byte[]>(() =>
                    {
                        return (byte[])null;
                    });
                };

                // When the main tab switches back to index 0, the strokes stored in
                // _RecipientStrokes by StrokeCompleted are put back into the pad so it shows the
                // drawing again.
                model.MainTabChanged += (s, e) =>
                {
                    if (model._RecipientStrokes.Any() && e == 0)
                    {
                        RecipientSignature.Strokes = model._RecipientStrokes;
                    }
                };
                model.ImmediateSaveInitialized = true;
            };
        }

        /// <summary>
        /// Reads the "Overview" entry from the model's Resources; throws if BindingContext is null
        /// or not a DetailPageViewModel.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel) BindingContext).Resources["Overview"];

        async void OnSaveTabbed(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel) BindingContext;

            if (model == null)
                return;

            // The note counts as done if a signature image is already shown or the pad holds any
            // points; it is set before SaveCommand runs so the save sees the current flag.
            model.SelectedLocalNote.IsMarkedAsDone = model.ShowRecipientSignatureImage || RecipientSignature.Points.Any();
            await model.SaveCommand.ExecuteAsync();
            // The sync is awaited on the UI thread, so the code after it stays on the UI thread.
            // A sync that throws is logged and the page stays open.
            try
            {
                await ContentManager.Instance.SynchronizeDataToBackendAsync();

                // Reached only when the sync completes without throwing.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                });
            }
            catch (Exception ex)
            {
                ex.LogError();
            }
            // IsBusy is reset on both paths, whether the page was popped or left open.
            model.IsBusy = false;
        }

        void RecipientSignature_StrokeCompleted(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel) BindingContext;
            if (model == null)
                return;

            // DateTime.Now is local time; each completed stroke overwrites it, so it records the
            // last stroke.
            model.SelectedDeliveryNote.RecipientSignatureTimestamp = DateTime.Now;
            model.CheckRecipientSignatures();
            // A new outer list built from the pad's current strokes, which MainTabChanged later
            // restores.
            model._RecipientStrokes = new List<IEnumerable<Xamarin.Forms.Point>>(RecipientSignature.Strokes);
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientTakeOverButton));
        }

        void RecipientSignature_Cleared(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel) BindingContext;
            if (model == null)
                return;

            // DateTime.MinValue marks the timestamp as unset after the pad is cleared.
            model.SelectedDeliveryNote.RecipientSignatureTimestamp = DateTime.MinValue;
            model.ClearRecipientSignature();
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientTakeOverButton));
        }

        void OnRecipientOvertakeClicked(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel) BindingContext;
            if (model == null)
                return;

            // With immediate save on, the done flag on both the local note and the model follows
            // ArchiveDeliveryNote before the take-over.
            if (model.ImmediateSave.ImmediateSave)
            {
                model.SelectedLocalNote.IsMarkedAsDone = model.ArchiveDeliveryNote;
                model.IsMarkedAsDone = model.ArchiveDeliveryNote;
            }

            // Order matters: take over the signature, refresh bindings, check whether an immediate
            // save is needed, and only then close the page.
            model.OvertakeRecipientSignature();
            RaiseSignaturePropertiesChanged(model);
            model.CheckImmediateSaveNecessary();
            CloseView();
        }

        /// <summary>
        /// Gathers all six signature-dependent property notifications so button visibility and the
        /// status text re-read their values together.
        /// </summary>
        private void RaiseSignaturePropertiesChanged(DetailPageViewModel model)
        {
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientTakeOverButton));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientSignature));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientAddNewButton));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowRecipientSignatureImage));
            model.OnPropertyChanged(nameof(DetailPageViewModel.CustomerSignatureStatus));
            model.OnPropertyChanged(nameof(DetailPageViewModel.ShowNewButtonForConstructionSite));
        }

        void OnCancelTabbed(object sender, EventArgs e)
        {
            // Leaves without saving or syncing anything.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        private void CloseView()
        {
            // Both shared AvailabilityHelper flags are set to true before leaving, unlike
            // OnCancelTabbed, which pops without touching them.
            AvailabilityHelper.Instance.ShowProfileImage = true;
            AvailabilityHelper.Instance.ShowFenronixImage = true;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
                return;

            // Checked before the picker opens; it also returns true when there is no model, and
            // shows a dialog when the limit is hit.
            if (MaxNumberOfAttachmentsReached())
                return;

            try
            {
                var photo = await MediaPicker.PickPhotoAsync();

                if (photo == null)
                    return;

                // On Android the plain overload is used and iOS passes an extra true; on any other
                // platform neither branch runs, so no picture is added but the gallery still
                // opens.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await model.AddPictureAsync(photo);
                }

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await model.AddPictureAsync(photo, true);
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The gallery page gets the model through SetData before it is pushed on the
                    // main thread.
                    var photoGalleryPage = new PhotoGalleryPage();
                    photoGalleryPage.SetData(model);
                    await Navigation.PushAsync(photoGalleryPage);
                });
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Unsupported feature and denied permission are logged as warnings without
                // awaiting, and anything else is logged as an error; the user sees no message
                // either way.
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
        
        async void OnCameraButtonClicked(object sender, EventArgs e)
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
                return;

            if (MaxNumberOfAttachmentsReached())
                return;

            // When capture is unsupported, nothing happens and no message is shown.
            var cameraSupported = MediaPicker.IsCaptureSupported;

            try
            {
                if (cameraSupported)
                {
                    var photo = await MediaPicker.CapturePhotoAsync();

                    if (photo == null)
                        return;

                    // Unlike the gallery picker, no platform-specific flag is passed here.
                    await model.AddPictureAsync(photo);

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

        void OnAttachmentTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Read inside the posted action, so it is whatever BindingContext holds when the
                // action runs.
                var model = (DetailPageViewModel) BindingContext;
                if (model == null)
                    return;

                var photoGalleryPage = new PhotoGalleryPage();
                photoGalleryPage.SetData(model);
                await Navigation.PushAsync(photoGalleryPage);
            });
        }

        private bool MaxNumberOfAttachmentsReached()
        {
            var model = (DetailPageViewModel)BindingContext;
            if (model == null)
                return true;

            // The limit is inclusive: with a maximum of 5, four attachments let the fifth through,
            // while five refuse the next one.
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
                return;

            // The translated message is a format string whose first placeholder receives the
            // configured limit.
            var dialogMessage = string.Format(model.LocalizationManager.GetTranslation(nameof(AppResources.MaxNumberOfAttachmentsReachedMessage)), AppManager.Instance.MaxNumberOfAttachments);
            model.RaiseDisplayAlert(
                model.LocalizationManager.GetTranslation(nameof(AppResources.Attention)),
                dialogMessage,
                model.LocalizationManager.GetTranslation(nameof(AppResources.OK)));
        }
    }
}

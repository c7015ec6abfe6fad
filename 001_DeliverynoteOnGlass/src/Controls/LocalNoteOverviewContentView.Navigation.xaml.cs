/*
 * Opens the detail view for the delivery note shown by this overview control. It picks a landing
 * page from the note's delivery type, pump flag, note type and the device platform, then pushes
 * that page onto the app's NavigationPage. The header, signature and attachment tap handlers
 * either start that navigation, passing which signature tab to select, or raise an event for an
 * outside handler when RouteTappedCommands is set. The gallery path first opens the detail page,
 * then pushes a photo gallery page built from that page's model.
 */
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.Droid.DetailLandingPages;
using DeliverynoteOnGlass.Views.IOS;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliveryNoteWebService.Common.Enums;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Service;
using Serilog.Events;

namespace DeliverynoteOnGlass.Controls
{
    public partial class LocalNoteOverviewContentView : ContentView
    {
        /// <summary>
        /// Returns the pushed detail page, or null when the note has no detail, the main page is
        /// not a NavigationPage, or an exception occurs. iOS pages are created empty and filled by
        /// an awaited SetData call, while Android pages receive the same data through their
        /// constructors.
        /// </summary>
        private async Task<IDetailLandingPage> MoveToDetailPage(
            bool isSignatureTabbed,
            int indexToSelect)
        {
            try
            {
                // The null-conditional chain lets this log line run even when the note or its
                // detail is missing, before the null check below.
                await MagicLogger.Instance.LogInfo($"Open note with id {DeliveryNote?.DeliveryNoteDetail?.Id}", nameof(MoveToDetailPage)).SafeFireAndForget();
                // The "as" cast yields null rather than throwing when the main page is not a
                // NavigationPage; that case is only checked after the page has been built.
                var mainPage = Application.Current.MainPage as NavigationPage;
                var detailNote = DeliveryNote?.DeliveryNoteDetail;
                if (detailNote == null)
                {
                  await MagicLogger.Instance.LogInfo($"Detailnote was null. Abort", nameof(MoveToDetailPage)).SafeFireAndForget();
                  return null;
                }

                await MagicLogger.Instance.LogAsync(LogEventLevel.Debug, "Setting data to detailpage.").SafeFireAndForget();

                IDetailLandingPage detailPage = null;

                // The collection check runs before the pump check, so a collection note that is
                // also a pump note gets the self-collector page. Its selected index is always 0,
                // whatever indexToSelect is.
                if (detailNote.DeliveryType.HasValue && detailNote.DeliveryType == DeliveryType.Collection)
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        detailPage = new SelfCollectorLandingPageIos();
                        await detailPage.SetData(DeliveryNote, detailNote.OperatorSignatureStatus, detailNote.DriverSignatureStatus, detailNote.CustomerSignatureStatus, isSignatureTabbed, 0);
                    }
                    else
                    {
                        detailPage = new SelfCollectorLandingPage(DeliveryNote, detailNote.OperatorSignatureStatus, detailNote.DriverSignatureStatus, detailNote.CustomerSignatureStatus, isSignatureTabbed, 0);
                    }
                }
                else if (DeliveryNote.IsPumpNote)
                {
                    if(DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                         detailPage = new DetailLandingPageForSummaryNoteIos();
                         await detailPage.SetData(DeliveryNote, detailNote.OperatorSignatureStatus, detailNote.DriverSignatureStatus, detailNote.CustomerSignatureStatus, isSignatureTabbed, indexToSelect);
                    }
                    else
                    {
                        detailPage = new DetailLandingPageForSummaryNote(DeliveryNote, detailNote.OperatorSignatureStatus, detailNote.DriverSignatureStatus, detailNote.CustomerSignatureStatus, isSignatureTabbed, indexToSelect);
                    }
                }
                else
                {
                    
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                         detailPage = new DetailLandingPageIos();
                         await detailPage.SetData(DeliveryNote, detailNote.OperatorSignatureStatus, detailNote.DriverSignatureStatus, detailNote.CustomerSignatureStatus, isSignatureTabbed, indexToSelect);
                    }
                    else
                    {
                        // Only Android chooses among note-specific pages; iOS uses one generic
                        // page for every non-collection, non-pump note.
                        detailPage = GetLandingPageByNoteTypeAndBehaviors(detailNote.OperatorSignatureStatus, detailNote.DriverSignatureStatus, detailNote.CustomerSignatureStatus, isSignatureTabbed, indexToSelect);
                    }
                }

                // Because this check comes after construction, a detail page may be created and
                // filled even when navigation is then abandoned.
                if (mainPage == null)
                {
                    await MagicLogger.Instance.LogAsync(LogEventLevel.Debug, "Navigation page was null. Abort.").SafeFireAndForget();
                    return null;
                }

                await MagicLogger.Instance.LogAsync(LogEventLevel.Debug, "Pushing navigation.").SafeFireAndForget();
                // The detail page is cast to Page, so every IDetailLandingPage built above must
                // also be a Page; otherwise the cast throws and the catch block handles it.
                await mainPage?.PushAsync((Page)detailPage);
                await MagicLogger.Instance.LogAsync(LogEventLevel.Debug, "Navigation pushed.").SafeFireAndForget();

                return detailPage;
            }
            catch (Exception e)
            {
                // On any failure the two image flags are set back on, the error is logged, and its
                // message is shown in an alert. Returning null makes callers such as the gallery
                // handler stop.
                AvailabilityHelper.Instance.ShowFenronixImage = true;
                AvailabilityHelper.Instance.ShowProfileImage = true;
                await e.LogError("MoveToDetailPage");
                await Application.Current.MainPage.DisplayAlert(AppResources.MainPage, e.Message, AppResources.Cancel);
                return null;
            }
        }

        /// <summary>
        /// Checks are tried in order and the first match wins. Any note type that matches nothing,
        /// including concrete without collective signatures, falls back to the plain Concrete page.
        /// For example, Gravel with DeliveryDirection 1 gives BulkDeliveryIncoming, while Gravel
        /// with DeliveryDirection 2 reaches the Concrete fallback.
        /// </summary>
        private LandingPageBase GetLandingPageByNoteTypeAndBehaviors(
            SignatureStatus operatorSignatureStatus,
            SignatureStatus driverSignatureStatus,
            SignatureStatus customerSignatureStatus,
            bool signatureClicked,
            int index)
        {
            if (DeliveryNote.DeliveryType == DeliveryType.Collection)
            {
                DeliveryNote.DeliveryNote.Behaviors.GetBehaviorByType<CollectiveSignatureBehaviorSelfCollector>();
            }

            if(DeliveryNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery) //StundenNote
            {
                return new HourlyPayed(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
            }

            if(DeliveryNote.NoteType == DeliveryNoteType.Skip)
            {
                return new SkipNote(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
            }

            // Gravel is split by DeliveryDirection: 0 selects the Gravel page and 1 selects the
            // incoming bulk page.
            if (DeliveryNote.NoteType == DeliveryNoteType.Gravel && DeliveryNote.DeliveryDirection == 0)
            {
                return new Gravel(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
            }

            if(DeliveryNote.NoteType == DeliveryNoteType.Gravel && DeliveryNote.DeliveryDirection == 1)
            {
                return new BulkDeliveryIncoming(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
            }

            if (DeliveryNote.NoteType == DeliveryNoteType.Mortar)  //Mörtel-Lieferung
            {
                return new Mortar(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
            }

            if (DeliveryNote.NoteType == DeliveryNoteType.Silo) //Silo-Lieferung
            {
                return new Silo(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
            }

             if (DeliveryNote.NoteType == DeliveryNoteType.Concrete)    
            {
                // The summary page is used only when the note has a CollectiveSignatureBehavior
                // whose AllowCollectiveSignatures is true; a missing behavior or a false flag
                // falls through to plain Concrete.
                var collectibeBehavior = DeliveryNote.DeliveryNote.Behaviors.GetBehaviorByType<CollectiveSignatureBehavior>();
                if(collectibeBehavior != null && collectibeBehavior.AllowCollectiveSignatures)
                {
                    return new ConcreteWithSummary(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
                }
            }

            return new Concrete(DeliveryNote, operatorSignatureStatus, driverSignatureStatus, customerSignatureStatus, signatureClicked, index);
        }

        /// <summary>
        /// Header taps open the detail page with no signature tab selected and index 0.
        /// </summary>
        private async void OnHeaderTapped(object sender, EventArgs e)
        {
            // While the shared busy flag is set, taps are ignored, so repeated taps cannot push
            // several pages.
            if(_IsStaticBusy)
            {
              return;
            }

            // In routed mode nothing is pushed and SetBusy is not called; the subscriber decides
            // what happens, and nothing happens if no one subscribed.
            if (!RouteTappedCommands)
            {
                SetBusy();
                await MoveToDetailPage(false, 0);
            }
            else
            {
                HeaderTappedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void OnFactoryTapped(object sender, EventArgs e)
        {
            if(_IsStaticBusy)
            {
              return;
            }

            if (!RouteTappedCommands)
            {
                SetBusy();
                // The signature tap handlers open the signature tab with indexes 0 for factory, 1
                // for driver and 2 for recipient.
                await MoveToDetailPage(true, 0);
            }
            else
            {
                SignatureFactoryTappedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void     OnDriverTapped(object sender, EventArgs e)
        {
            if(_IsStaticBusy)
            {
              return;
            }

            if (!RouteTappedCommands)
            {
                SetBusy();
                await MoveToDetailPage(true, 1);
            }
            else
            {
                SignatureDriverTappedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void OnRecipientTapped(object sender, EventArgs e)
        {
            if(_IsStaticBusy)
            {
              return;
            }
            
            if (!RouteTappedCommands)
            {
                SetBusy();
                await MoveToDetailPage(true, 2);
            }
            else
            {
                SignatureRecipientTappedEvent?.Invoke(this, null);
            }
        }

        private void OnAttachmentTapped(object sender, EventArgs e)
        {
            if(_IsStaticBusy)
            {
              return;
            }

            // RouteTappedCommands is not consulted here: routing depends only on whether anyone
            // subscribed to AttachmentTappedEvent, and the gallery is the fallback.
            if (AttachmentTappedEvent == null)
            {
                OnGalleryButtonClicked(this, EventArgs.Empty);
            }
            else
            {
                AttachmentTappedEvent?.Invoke(this, null);
            }
        }

        /// <summary>
        /// This handler checks CanTabAttachment but not _IsStaticBusy; when reached from
        /// OnAttachmentTapped, the busy check has already been done there.
        /// </summary>
        private async void OnGalleryButtonClicked(object sender, EventArgs e)
        {
            if(!CanTabAttachment)
            {
                return;
            }

            SetBusy();
            // The detail page is pushed first, so the gallery sits on top of it and going back
            // returns to the note's detail rather than the overview.
            var model = await MoveToDetailPage(false, 0);
            if (model == null)
            {
                return;
            }

            // The gallery page is created and pushed on the main thread. It is filled from the
            // pushed page's DetailPageModel and pushed through this view's own Navigation
            // property.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var page = new PhotoGalleryPage();
                page.SetData(model.DetailPageModel);
                
                await Navigation.PushAsync(page);
            });
        }
    }
}

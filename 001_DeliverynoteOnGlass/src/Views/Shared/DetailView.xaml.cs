/*
 * Code-behind for a detail tab page bound to a DetailPageViewModel. When a binding context arrives
 * it may hide the menu and overview or switch to the immediate-save template. Tap handlers send
 * signature taps to the view model as tab indexes, start navigation to the construction site or
 * silo source, dial contact numbers and open the note's PDF through a platform storage service.
 * Most handlers first check that the binding context is a DetailPageViewModel and return quietly
 * if not, and they report errors by asking the view model to raise alerts.
 */
using System;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : BaseDetailTabPage, ILayoutChange
    {
        public EventHandler<int> OnSignatureClicked;


        public DetailView()
        {
            InitializeComponent();

            // The setup runs on every context change, so it can read the model's note and settings
            // once they exist. Nothing here sets the two controls back to visible for a later
            // context.
            BindingContextChanged += (s, e) =>
            {
                if (!(BindingContext is DetailPageViewModel model))
                {
                    return;
                }

                var deliveryNoteDetail = model.SelectedLocalNote?.DeliveryNoteDetail;
                if (deliveryNoteDetail == null)
                {
                    return;
                }

                // A null delivery type leaves both controls visible.
                if (deliveryNoteDetail.DeliveryType.HasValue)
                {
                    if (deliveryNoteDetail.DeliveryType.Value == DeliveryType.COMPANYUSE)
                    {
                        _DetailMenuControl.IsVisible = false;
                        _LocalNoteOverviewContentView.IsVisible = false;
                    }
                }

                if (model.ImmediateSave.ImmediateSave)
                {
                    // The resource indexer throws if this key is missing from the application
                    // resources.
                    var template = (ControlTemplate)Application.Current.Resources["MainPageImmediateSaveTemplate"];
                    ControlTemplate = template;
                }
            };
        }

        /// <summary>
        /// The cast throws if the context is another type, and a null context gives a null
        /// reference when Resources is read.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Details"];

        /// <summary>
        /// The driver, recipient and factory taps each pass a one-letter code that SelectTab turns
        /// into an index for the view model.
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

        private void SelectTab(string parameter)
        {
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            var index = HelperExtension.GetSignedIndex(parameter);
            model.RaiseSignatureTabbed(index);
        }

        private async void OnStackLayoutGroupTabbed(object sender, EventArgs e)
        {
            if (!(sender is StackLayout layout))
            {
                return;
            }

            // ClassId set on the tapped layout picks the action, and an unknown ClassId does
            // nothing.
            switch (layout.ClassId)
            {
                case "ConstructionSite":
                    await NavigateTo();
                    break;
                case "SiloSourceConstructionSite":
                    await SiloNavigateTo();
                    break;
                case "ConstructionSiteContactPhone":
                    CallContact("phone");
                    break;
                case "ConstructionSiteContactMobile":
                    CallContact("mobile");
                    break;
            }
        }

        private void CallContact(string phoneType)
        {
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }
            var phoneNumber = model.SelectedDeliveryNote.ConstructionSiteContactPhone;
            var mobileNumber = model.SelectedDeliveryNote.ConstructionSiteContactMobilePhone;
            // Example: "mobile" requested with a phone number but an empty mobile number dials
            // nothing and shows no alert, because the warning needs both numbers to be empty.
            var hasPhone = string.IsNullOrEmpty(phoneNumber) == false;
            var hasMobile = string.IsNullOrEmpty(mobileNumber) == false;

            try
            {
                if (phoneType.Equals("phone") && hasPhone)
                {
                    PhoneDialer.Open(phoneNumber);
                }
                if (phoneType.Equals("mobile") && hasMobile)
                {
                    PhoneDialer.Open(mobileNumber);
                }
                if (!hasPhone && !hasMobile)
                {
                    model.RaiseDisplayAlert(AppResources.Warning, AppResources.Error_PhoneNumberNotFound, AppResources.OK);
                }
            }
            catch (Exception exception)
            {
                // Errors thrown by PhoneDialer.Open, such as an unsupported device, are shown with
                // their own message.
                model.RaiseDisplayAlert(AppResources.Error, exception.Message, AppResources.OK);
            }
        }

        public async Task NavigateTo()
        {
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            try
            {
                 await GoogleNavigationExtension.NavigateToLocation(model.SelectedLocalNote.DeliveryNoteDetail.ToLocationItem());
                
            }
            catch(DisplayAlertException dae)
            {
                model.RaiseDisplayAlert(dae.Title,dae.Message,dae.ButtonCaption);
            }
            catch(Exception)
            {
                model.RaiseDisplayAlert(AppResources.Attention, AppResources.Error_NoNavigationAppFound, AppResources.OK);
            }
        }

        public async Task SiloNavigateTo()
        {
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            try
            {
                // Same flow as NavigateTo, but the location comes from the selected silo note.
                await GoogleNavigationExtension.NavigateToLocation(model.SelectedSiloNote.ToLocationItem());
            }
            catch (DisplayAlertException dae)
            {
                model.RaiseDisplayAlert(dae.Title, dae.Message, dae.ButtonCaption);
            }
            catch(Exception)
            {
                model.RaiseDisplayAlert(AppResources.Attention, AppResources.Error_NoNavigationAppFound, AppResources.OK);
            }
        }

        private async void OnOpenPdfTabbed(object sender, EventArgs e)
        {
            if (!(BindingContext is DetailPageViewModel model))
            {
                return;
            }

            IDeviceStorage fileStorage = DependencyService.Get<IDeviceStorage>();

            try
            {
                // If permission is refused, nothing opens and no alert is shown.
                if (await fileStorage.CheckPermission())
                {
                    var pdf = model.SelectedLocalNote.Pdf;
                    // A new GUID name is used on each tap, so repeated opens never overwrite an
                    // earlier file.
                    var fileName = $"{Guid.NewGuid()}.pdf";

                    // PDFData is base64 text. Invalid data throws here and ends in the generic
                    // cannot-load alert.
                    var bytes = Convert.FromBase64String(pdf.PDFData);
                    var path = await fileStorage.SaveToStorageAsync(fileName, bytes);

                    // An empty path means nothing was saved, and the viewer is not opened.
                    if (string.IsNullOrEmpty(path) == false)
                    {
                        // The handler is attached before the file opens so the temporary copy is
                        // deleted once the viewer closes. The delete call is not awaited.
                        fileStorage.FileClosed += delegate (object o, EventArgs arg) { fileStorage.DeleteFileFromStorageAsync(fileName); };
                        fileStorage.OpenFileFromStorage(path);
                    }
                }
            }
            catch
            {
                model.RaiseDisplayAlert(AppResources.Error, AppResources.Error_CannotLoadFile, AppResources.OK);
            }
        }

        private void OnCancelTabbed(object sender, EventArgs e)
        {
            // PopAsync is marshalled onto the UI thread, and BeginInvokeOnMainThread returns
            // without waiting for the pop.
            Device.BeginInvokeOnMainThread((async () =>
            {
                await Navigation.PopAsync();
            }));
        }
    }
}

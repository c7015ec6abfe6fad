/*
 * Sets up a tabbed landing page for a self-collector delivery note. SetData builds a
 * DetailPageViewModel from shared services, loads the note and its three signature statuses into
 * it, and binds it to the main, collective-signature and detail tabs. Once setup succeeds, the
 * model is also exposed as DetailPageModel. Pressing back re-enables two shared image flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Args;
using DeliveryNoteWebService.Common.Enums;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfCollectorLandingPageIos : IDetailLandingPage
    {
        public SelfCollectorLandingPageIos()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this before the tabs show data; index is used only when signatureClicked is true.
        /// </summary>
        public async Task SetData(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0)
        {
            try
            {
                Model = new DetailPageViewModel(ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance, localNote.DeliveryNote.Behaviors);
                Model.SetData(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus);
                _MainPage.BindingContext = Model;
                _CollectiveSignatureTab.BindingContext = Model;
                _DetailPage.BindingContext = Model;

                // The collective-signature tab is dropped when its type is not active for this
                // note type.
                if (!Model.CollectiveSignatureSelfCollector.TypeIsActive(localNote.NoteType))
                {
                    Children.Remove(_CollectiveSignatureTab);
                }

                Model.AreSignaturesInitialized = true;

                // Both image delegates yield null, so the model gets no stored operator or driver
                // signature bytes.
                Model.OperatorSignatureFromStream = async () => { return await Task.Run(() => { return null as byte[]; }); };
                Model.DriverSignatureFromStream = async () => { return await Task.Run(() => { return null as byte[]; }); };
                Model.SignatureTabbed += (s, e) =>
               {
                   // On other platforms the event is ignored; on iOS it returns the user to the
                   // main tab.
                   if (DeviceInfo.Platform != DevicePlatform.iOS)
                   {
                       return;
                   }

                   CurrentPage = _MainPage;
               };

                // Both branches select the main page; only a signature click also moves the model
                // to tab index.
                if (signatureClicked)
                {
                    CurrentPage = _MainPage;
                    Model.CurrentTabIndex = index;
                }
                else
                {
                    CurrentPage = _MainPage;
                }

                Model.OnDisplayAlert += async (s, e) => await DisplayAlert(e.Title, e.Message, e.ButtonCaption);

                // Assigned last, so DetailPageModel stays unset if any earlier step throws.
                DetailPageModel = Model;
            }
            catch (Exception ex)
            {
                ex.LogError();
                // Logged first, then rethrown so the caller still sees the failure.
                throw;
            }
        }

        public DetailPageViewModel DetailPageModel { get; set; }
        public DetailPageViewModel Model { get; set; }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            // Keeps the page title in step with the selected tab.
            Title = CurrentPage.Title;
        }

        protected override bool OnBackButtonPressed()
        {
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

/*
 * Shows one local delivery note on iOS as a set of tabs. SetData builds a DetailPageViewModel from
 * shared connection, localization and content services plus the note's behaviors. It then loads
 * the note and its three signature statuses into the model and binds the model to all four child
 * pages. Afterwards the view model steers the page through events, switching to the signature tab
 * or raising alerts. The page picks its opening tab from whether a signature was clicked.
 */
using System;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailLandingPageForSummaryNoteIos : ExtendedTabbedPage, IDetailLandingPage
    {
        public DetailLandingPageForSummaryNoteIos()
        {
            InitializeComponent();
        }

        public async Task SetData(
            LocalNote localNote,
            SignatureStatus argSelectedItemOperatorSignatureStatus,
            SignatureStatus argSelectedItemDriverSignatureStatus,
            SignatureStatus argSelectedItemCustomerSignatureStatus, 
			bool signatureClicked = false, int index = 0)
        {
            // A new view model is created on each call, and all four binding contexts are
            // reassigned to it.
            Model = new DetailPageViewModel(
                ConnectionManager.Instance,
                App.LocalizationManager,
           ContentManager.Instance,
                localNote.DeliveryNote.Behaviors);

            Model.SetData(
                localNote,
                argSelectedItemOperatorSignatureStatus,
                argSelectedItemDriverSignatureStatus,
                argSelectedItemCustomerSignatureStatus);


            _MainPage.BindingContext = Model;
            _DetailPage.BindingContext = Model;
            _DependingNotesPage.BindingContext = Model;
            _SignaturePage.BindingContext = Model;

            Model.SignatureTabbed += (s, e) =>
            {
                CurrentPage = _SignaturePage;
            };

            // When opened from a signature, the signature page is shown and its inner tab index
            // ends as the caller's index (default 0). Otherwise the main page opens with inner
            // index 1.
            if (signatureClicked)
            {
                CurrentPage = _SignaturePage;

                if (argSelectedItemDriverSignatureStatus >= SignatureStatus.Signed)
                {
                    Model.CurrentTabIndex = 0;
                }
                else if (argSelectedItemCustomerSignatureStatus >= SignatureStatus.Signed)
                {
                    Model.CurrentTabIndex = 1;
                }

                Model.CurrentTabIndex = index;
            }
            else
            {
                CurrentPage = _MainPage;
                Model.CurrentTabIndex = 1;
            }

            Model.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };

            // The same instance is exposed under both properties.
            DetailPageModel = Model;
        }

        public DetailPageViewModel DetailPageModel { get; set; }

        public DetailPageViewModel Model { get; set; }

        /// <summary>
        /// Keeps the page title matching the title of the selected child page.
        /// </summary>
        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            Title = CurrentPage.Title;
        }

        /// <summary>
        /// Turns both header images back on before the default back handling, whose result decides
        /// whether the press is consumed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;

            return base.OnBackButtonPressed();
        }
    }
}

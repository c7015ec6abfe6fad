/*
 * Shows one delivery note as a set of tabs. SetData builds a DetailPageViewModel for the note,
 * removes the tabs that do not fit its note type and points every tab page at that one view model.
 * It then opens the tab that suits the note type or the signature request. The tab removals work
 * by position on the Children list as it stands, so they rely on the full tab set built by the
 * constructor. Afterwards the view model's signature event switches to the signature tab, its
 * alert event opens a page dialog, and the page-change handler keeps the title in step with the
 * selected tab.
 */
using System;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using Serilog.Events;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using IDetailPage = DeliverynoteOnGlass.Interfaces.IDetailLandingPage;
using LocalNote = DeliverynoteOnGlass.Model.LocalNote;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailLandingPageIos : IDetailPage
    {
        public DetailLandingPageIos()
        {
            // Builds the full set of tab pages from the compiled XAML; SetData later trims this
            // set by index.
            InitializeComponent();
            MagicLogger.Instance.LogAsync(LogEventLevel.Debug,"DetailLandingPageIos constructor finished.");
        }
        
        /// <summary>
        /// The three statuses go to the view model, and the driver and customer ones also pick the
        /// starting tab index. When signatureClicked is true, the signature tab opens with the
        /// given index.
        /// </summary>
        public async Task SetData(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus,
            bool signatureClicked = false, int index = 0)
        {
            try
            {
                MagicLogger.Instance.LogAsync(LogEventLevel.Debug,"Create DetailPageViewModel.");
                // A new view model is created on every call and gets the note's own behaviors.
                // Handlers attached to an earlier model stay on that model.
                Model = new DetailPageViewModel(ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance,localNote.DeliveryNote.Behaviors);
                MagicLogger.Instance.LogAsync(LogEventLevel.Debug,"Setting data to model.");
                Model.SetData(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus);

                MagicLogger.Instance.LogAsync(LogEventLevel.Debug,"Reinit tabbedpage children.");
                // RemoveAt shifts later tabs down, so repeating an index removes neighbouring
                // tabs. Concrete, traced on original positions 0, 1, 2, …: six RemoveAt(1) calls
                // drop originals 1–6, leaving 0, 7, 8, 9. RemoveAt(2) then drops original 8.
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Concrete)
                {
                    Children.RemoveAt(1);
                    Children.RemoveAt(1);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(1);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(1);
                    Children.RemoveAt(2);
                    // Only when collective signatures are not allowed, this also drops original 9.
                    if (!Model.CollectiveSignature.AllowCollectiveSignatures)
                        Children.RemoveAt(2);
                }

                // Gravel outgoing: RemoveAt(0) drops original 0 first, so the following
                // RemoveAt(1) calls start from original 2.
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Gravel &&
                    Model.SelectedLocalNote.DeliveryDirection == (int)DeliveryDirection.Out)
                {
                    Children.RemoveAt(0);
                    Children.RemoveAt(1);
                    Children.RemoveAt(1);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(1);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(2);
                    Children.RemoveAt(2);
                    
                }
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Gravel &&
                    Model.SelectedLocalNote.DeliveryDirection == (int)DeliveryDirection.Incoming)
                {
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(1);
                    Children.RemoveAt(1);
                    Children.RemoveAt(1);
                    Children.RemoveAt(2);
                    Children.RemoveAt(2);
                }
                
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
                {
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(1);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(1);
                    Children.RemoveAt(3);
                }
                
                // Each block tests a different note type, or a different direction for Gravel, so
                // at most one block runs. A type that matches none keeps every tab.
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Skip)
                {
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(1); 
                    Children.RemoveAt(1);
                    Children.RemoveAt(2);
                    Children.RemoveAt(2);
                }
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Mortar)
                {
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(1);
                    Children.RemoveAt(2);
                    Children.RemoveAt(2);
                }
                
                if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                {
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(0);
                    Children.RemoveAt(2);
                    Children.RemoveAt(2);
                }
                // Every tab page is bound, including ones just removed from Children. Those pages
                // still exist as fields, so binding them causes no error.
                _MainPage.BindingContext = Model;
                _MainPageBulk.BindingContext = Model;
                _MainPageDirections.BindingContext = Model;
                 _MainPageBulkIncoming.BindingContext = Model;
                 _MainPageSkip.BindingContext = Model;
                 _MainPageMortar.BindingContext = Model;
                 _MainPageSilo.BindingContext = Model;
                _ActivityPage.BindingContext = Model;
                _DependingNotesPage.BindingContext = Model;
                _DetailPage.BindingContext = Model;
                _SignaturePage.BindingContext = Model;
                
                
                // Raised from the view model. It moves to the signature tab, but only on iOS.
                Model.SignatureTabbed += (s, e) =>
                {
                    if (DeviceInfo.Platform != DevicePlatform.iOS)
                        return;
                    CurrentPage = _SignaturePage;
                };

                // A signature request overrides the type-based starting page, and the caller's
                // index is used as the view model's tab index.
                if (signatureClicked)
                {
                    CurrentPage = _SignaturePage;
                    Model.CurrentTabIndex = index;
                }
                else
                {
                    if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Concrete)
                    {
                        CurrentPage = _MainPage;

                    }
                    else if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery)
                    {
                        CurrentPage = _MainPageDirections;

                    }
                    else if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Gravel &&
                             Model.SelectedLocalNote.DeliveryDirection == (int)DeliveryDirection.Out)
                    {
                        CurrentPage = _MainPageBulk;

                    }
                    else if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Gravel &&
                             Model.SelectedLocalNote.DeliveryDirection == (int)DeliveryDirection.Incoming)
                    {
                        CurrentPage = _MainPageBulkIncoming;

                    }
                    else if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Skip)
                    {
                        CurrentPage = _MainPageSkip;

                    }
                    else if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Mortar)
                    {
                        CurrentPage = _MainPageMortar;

                    }
                    else if (Model.SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                    {
                        CurrentPage = _MainPageSilo;

                    }
                    else
                    {
                        // Fallback for any note type without its own main tab, for example a type
                        // not listed above.
                        CurrentPage = _ActivityPage;

                    }
                    
                    //set current tab index
                    if (argSelectedItemDriverSignatureStatus >= SignatureStatus.Signed)
                    {
                        // The driver check comes first. If both driver and customer are Signed or
                        // higher, the index is 1, not 2. If neither is, CurrentTabIndex keeps the
                        // value the view model set.
                        Model.CurrentTabIndex = 1;
                    }
                    else  if (argSelectedItemCustomerSignatureStatus>= SignatureStatus.Signed)
                    {
                        Model.CurrentTabIndex = 2;
                    }
                    
                }

                    
                // Forwards the view model's alert request to the page's dialog, using the title,
                // message and button caption from the event args.
                Model.OnDisplayAlert += async (s, e) => { await DisplayAlert(e.Title, e.Message, e.ButtonCaption); };

                // Set only at the end, so if any earlier step throws, DetailPageModel keeps its
                // previous value while Model may already hold the new one.
                DetailPageModel = Model;
            }
            catch (Exception ex)
            {
                // Logs the failure, then rethrows with the original stack so the caller still sees
                // the exception.
                await ex.LogError();
                throw;
            }
        }

       
        /// <summary>
        /// After a successful SetData it holds the same instance as Model.
        /// </summary>
        public DetailPageViewModel DetailPageModel { get; set; }
        public DetailPageViewModel Model { get; set; }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            // Copies the selected tab's title to the page. If no page is selected, the title
            // becomes null.
            Title = CurrentPage?.Title;
           
        }
        
        protected override bool OnBackButtonPressed()
        {
            // Turns both header images back on before the default back navigation runs.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

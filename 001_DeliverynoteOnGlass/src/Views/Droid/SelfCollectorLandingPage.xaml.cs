/*
 * Android landing page for self-collector delivery notes, built on the shared landing page base.
 * The full constructor starts on the first signature tab and drops the second tab when collective
 * self-collector signing is inactive for the note type. It marks signatures as initialized, gives
 * operator and driver signatures loaders that yield nothing, and forwards tab changes to the data
 * model. Pressing back re-enables two shared image flags before the default back handling runs.
 */
using System;
using System.Collections.Generic;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfCollectorLandingPage : LandingPageBase
    {
        /// <summary>
        /// Builds the XAML only; none of the tab or signature setup from the other constructor
        /// runs.
        /// </summary>
        public SelfCollectorLandingPage()
        {
            this.InitializeComponent();
        }

        public SelfCollectorLandingPage(LocalNote localNote, DeliveryNoteWebService.Common.Enums.SignatureStatus argSelectedItemOperatorSignatureStatus, DeliveryNoteWebService.Common.Enums.SignatureStatus argSelectedItemDriverSignatureStatus, DeliveryNoteWebService.Common.Enums.SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0) : base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
        {
            this.InitializeComponent();
            this.Model.DataModel.SignatureTabIndex = 0;

            if (!this.Model.DataModel.CollectiveSignatureSelfCollector.TypeIsActive(localNote.NoteType))
            {                
                // Assumes the XAML declares at least two tab items, otherwise indexing [1] throws.
                _LazyTabView.TabItems.Remove(_LazyTabView.TabItems[1]);
            }
            this.Model.DataModel.AreSignaturesInitialized = true;
            // Each loader completes with a null byte array, so no operator or driver signature
            // image is loaded here.
            this.Model.DataModel.OperatorSignatureFromStream = async () => { return await System.Threading.Tasks.Task.Run<byte[]>(() => { return (byte[])null; }); };
            this.Model.DataModel.DriverSignatureFromStream = async () => { return await System.Threading.Tasks.Task.Run<byte[]>(() => { return (byte[])null; }); };

            // Passes every selection change's event args to the data model.
            _LazyTabView.SelectionChanged += (s, e) => { this.Model.DataModel.RaiseMainTabChange(e); };

        }

        protected override bool OnBackButtonPressed()
        {
            // Both flags are set before the base call decides the back-press result.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

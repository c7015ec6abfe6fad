/*
 * Builds the Android landing page for an incoming bulk delivery note on the tab view supplied by
 * LandingPageBase. The full constructor passes the note and three signature statuses to the base
 * and picks the signature tab. It may also flag the depending-notes tab as wrong for the note
 * type. It then links tab selection, signature-tab requests and alert requests to the shared
 * DataModel, and limits which swipes may change tabs.
 */
using System.Linq;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BulkDeliveryIncoming : LandingPageBase
    {
        public BulkDeliveryIncoming()
        {
            InitializeComponent();
        }

        public BulkDeliveryIncoming(LocalNote localNote,
            SignatureStatus argSelectedItemOperatorSignatureStatus,
            SignatureStatus argSelectedItemDriverSignatureStatus,
            SignatureStatus argSelectedItemCustomerSignatureStatus,
            bool signatureClicked = false,
            int index = 0)
            : base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
        {
            InitializeComponent();
            SetRightSignatureTabIndex(localNote, signatureClicked, index);
            // Records the last tab as the signature tab; with five tabs the stored index is 4.
            Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

            // The depending-notes tab is flagged and the tab list refreshed only when collective
            // signatures are off and the note type is the enum's default value.
            if (!Model.DataModel.CollectiveSignature.AllowCollectiveSignatures
                && LandingPageBase.DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == default(DeliveryNoteType))
            {
                var dependingNotesTab = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);
                if (dependingNotesTab != null)
                {
                    int tabIndex = _LazyTabView.TabItems.IndexOf(dependingNotesTab);
                    _LazyTabView.TabItems[tabIndex].IsNoteTypeRight = false;
                    _LazyTabView.TabItemsChanged();
                }
                _LazyTabView.SelectedIndex = _LazyTabView.SelectedIndex;
            }

            _LazyTabView.SelectionChanged += (sender, i) =>
            {
                Model.DataModel.RaiseMainTabChange(i);
            };

            Model.DataModel.SignatureTabbed += (s, e) =>
            {
                // Re-runs signature tab selection with signatureClicked set to true and the index
                // carried by the event.
                SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
            };

            Model.DataModel.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };

            // A swipe may switch tabs only when it is over none of a signature pad, popup or swipe
            // view, so gestures inside those controls do not change tabs.
            _LazyTabView.SwipeAllowedFunc = swipeArgs =>
            {
                if (TextToPictureExtension.IsSwipedOverSignaturePad(_LazyTabView, swipeArgs))
                {
                    return false;
                }
                if (TextToPictureExtension.IsSwipedOverPopup(_LazyTabView, swipeArgs))
                {
                    return false;
                }
                if (TextToPictureExtension.IsSwipedOverSwipeView(_LazyTabView, swipeArgs))
                {
                    return false;
                }
                return true;
            };
        }

        protected override bool OnBackButtonPressed()
        {
            // Both image flags on the shared AvailabilityHelper are turned back on before the base
            // handles the back press.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

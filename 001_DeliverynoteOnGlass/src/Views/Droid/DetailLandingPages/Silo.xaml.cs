/*
 * Builds a tabbed detail page for a local delivery note on top of LandingPageBase, choosing the
 * signature tab and hiding the depending-notes tab for silo notes when collective signatures are
 * turned off. It then links the tab view and the shared data model both ways: tab changes are
 * passed to the model, and the model's signature-tab and alert events drive the page. Swiping
 * between tabs is allowed only when the gesture is not over a signature pad, popup or swipe view.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using DeliveryNoteWebService.Common.Enums;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Silo : LandingPageBase
    {
        public Silo()
        {
            InitializeComponent();
        }

        public Silo(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0)
            : base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
        {
            this.InitializeComponent();
            this.SetRightSignatureTabIndex(localNote, signatureClicked, index);
            // Takes the last tab as the signature tab, e.g. five tabs give index 4. This runs
            // after SetRightSignatureTabIndex, so the order of tabs must already be final here.
            Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

            if (Model.DataModel.CollectiveSignature.AllowCollectiveSignatures == false
           && DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Silo)
            {
                var item = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);
                if (item != null)
                {
                    // Despite its name, this holds the tab's position. The tab is not removed; it
                    // is only flagged, and TabItemsChanged lets the view react to the flag.
                    int deletedItemsCount = _LazyTabView.TabItems.IndexOf(item);
                    _LazyTabView.TabItems[deletedItemsCount].IsNoteTypeRight = false;
                    _LazyTabView.TabItemsChanged();
                }

                _LazyTabView.SelectedIndex = _LazyTabView.SelectedIndex;
            }

            _LazyTabView.SelectionChanged +=
                (sender, i) =>
                {
                    Model.DataModel.RaiseMainTabChange(i);
                };

            Model.DataModel.SignatureTabbed += (s, e) =>
            {
                // The event argument is used as the tab index, and signatureClicked is passed as
                // true.
                this.SetRightSignatureTabIndex(this.Model.DataModel.SelectedLocalNote, true, e);
            };

            Model.DataModel.OnDisplayAlert +=

            async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };

            _LazyTabView.SwipeAllowedFunc = swipeArgs =>
            {
                // The checks run in order and the first match rejects the swipe.
                var isSwipedOverSignaturePad = this._LazyTabView.IsSwipedOverSignaturePad(swipeArgs);
                if (isSwipedOverSignaturePad)
                {
                    return false;
                }

                var isSwipedOverPopup = this._LazyTabView.IsSwipedOverPopup(swipeArgs);
                if (isSwipedOverPopup)
                {
                    return false;
                }

                var isSwipedOverSwipeViews = this._LazyTabView.IsSwipedOverSwipeView(swipeArgs);
                if (isSwipedOverSwipeViews)
                {
                    return false;
                }

                return true;
            };
        }

        protected override bool OnBackButtonPressed()
        {
            // Both header images are shown again before the base back handling runs.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

/*
 * Android landing page for a delivery note, built on LandingPageBase, that ties a lazy tab view to
 * the shared data model. The full constructor picks the signature tab, records the last tab as the
 * signature tab, and for concrete notes without collective signatures flags the dependent-notes
 * details tab as not matching the note type. It then forwards tab selections to the model, reacts
 * to the model's signature-tab and alert requests, and blocks swipes over signature pads, popups
 * or swipe views. Back navigation sets two image flags on a shared helper before the base handles
 * it.
 */
using DeliverynoteOnGlass.Args;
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
    public partial class Concrete : LandingPageBase
    {
        /// <summary>
        /// Builds only the XAML; none of the model events or swipe rules are wired here.
        /// </summary>
        public Concrete()
        {
            InitializeComponent();
        }

        public Concrete(LocalNote localNote,
            SignatureStatus argSelectedItemOperatorSignatureStatus,
            SignatureStatus argSelectedItemDriverSignatureStatus,
            SignatureStatus argSelectedItemCustomerSignatureStatus,
            bool signatureClicked = false,
            int index = 0)
            : base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
        {
            InitializeComponent();

            SetRightSignatureTabIndex(localNote, signatureClicked, index);

            // Count minus one takes the last tab as the signature tab, so with five tabs this
            // stores index 4.
            this.Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

            if (!this.Model.DataModel.CollectiveSignature.AllowCollectiveSignatures && DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Concrete)
            {
                var detailsTab = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);
                if (detailsTab != null)
                {
                    var detailIndex = _LazyTabView.TabItems.IndexOf(detailsTab);
                    _LazyTabView.TabItems[detailIndex].IsNoteTypeRight = false;
                    _LazyTabView.TabItemsChanged();
                }
                _LazyTabView.SelectedIndex = _LazyTabView.SelectedIndex;
            }

            _LazyTabView.SelectionChanged += (sender, i) =>
            {
                Model.DataModel.RaiseMainTabChange(i);
            };

            // The event argument is the tab index to use, and it is always treated as a signature
            // click.
            Model.DataModel.SignatureTabbed += (s, e) =>
            {
                SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
            };

            Model.DataModel.OnDisplayAlert += async (s, e) => {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption); }
            ;

            // Checks run in order and the first match returns false, so a swipe is allowed only
            // when none of the three apply.
            _LazyTabView.SwipeAllowedFunc = (SwipeArgs swipeArgs) =>
            {
                if (_LazyTabView.IsSwipedOverSignaturePad(swipeArgs))
                {
                    return false;
                }
                if (_LazyTabView.IsSwipedOverPopup(swipeArgs))
                {
                    return false;
                }
                if (_LazyTabView.IsSwipedOverSwipeView(swipeArgs))
                {
                    return false;
                }
                return true;
            };
        }
        protected override bool OnBackButtonPressed()
        {
            // Both flags are set before the base call, whose return value is passed through
            // unchanged.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

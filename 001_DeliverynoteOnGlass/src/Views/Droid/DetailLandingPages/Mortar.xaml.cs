/*
 * Shows a mortar delivery note as a tabbed landing page built on LandingPageBase. The note-taking
 * constructor picks the signature tab and, for a mortar note when collective signatures are off,
 * marks the dependent-notes tab as not matching the note type. It links the tab view and the
 * shared DataModel both ways: tab changes are raised on the model, and model signature and alert
 * events drive the page. Swipes between tabs are blocked over signature pads, popups and swipe
 * views.
 */
using System;
using System.Linq;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using DeliveryNoteWebService.Common.Enums;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;


namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Mortar : LandingPageBase
    {
        /// <summary>
        /// Only loads the XAML; none of the tab, event or swipe setup below runs for this
        /// constructor.
        /// </summary>
        public Mortar()
        {
            InitializeComponent();
        }

        public Mortar(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0) : base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
        {
            InitializeComponent();

            SetRightSignatureTabIndex(localNote, signatureClicked, index);

            // The last tab is taken as the signature tab, so with five tabs SignatureTabIndex
            // becomes 4.
            Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

            if (!Model.DataModel.CollectiveSignature.AllowCollectiveSignatures && DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Mortar)
            {
                // Only the first lazy DetailDependingNotesPage tab is changed; if there is none,
                // only the selection reassignment below runs.
                var item = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);
                if (item != null)
                {
                    var index2 = _LazyTabView.TabItems.IndexOf(item);
                    _LazyTabView.TabItems[index2].IsNoteTypeRight = false;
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
                // The event argument is used as the tab index, and the call is treated as
                // signature-clicked.
                SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
            };

            Model.DataModel.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };

            // Returns false as soon as any of the three checks matches, so a swipe is allowed only
            // over none of them.
            _LazyTabView.SwipeAllowedFunc = (SwipeArgs swipeArgs) =>
            {
                var swipeOverSignaturePad = _LazyTabView.IsSwipedOverSignaturePad(swipeArgs);

                if (swipeOverSignaturePad)
                {
                    return false;
                }
                var swipeOverPopup = _LazyTabView.IsSwipedOverPopup(swipeArgs);

                if (swipeOverPopup)
                {
                    return false;
                }
                var swipeOverSwipeView = _LazyTabView.IsSwipedOverSwipeView(swipeArgs);
                return swipeOverSwipeView ? false : true;
            };
        }

        protected override bool OnBackButtonPressed()
        {
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;

            return base.OnBackButtonPressed();
        }
    }
}

/*
 * Builds a tabbed landing page for a local note on top of LandingPageBase, handing the note, three
 * signature statuses, a signature-clicked flag and an index to the base. After loading the XAML it
 * picks the signature tab and records the last tab's index as the signature tab. When collective
 * signatures are off for a Skip note, it flags the depending-notes tab as not matching the note
 * type. It then links the tab view and the shared data model: tab changes go to the model, the
 * model's signature-tab and alert events drive this page, and a swipe predicate decides when
 * swiping between tabs is allowed.
 */
using DeliverynoteOnGlass.Helpers;
using System;
using System.Linq;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Extensions;
using Xamarin.Forms;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Views.Shared;
using DeliverynoteOnGlass.Model;

namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SkipNote : DeliverynoteOnGlass.Views.Shared.LandingPageBase
    {
        #region Constructor

        /// <summary>
        /// Loads only the XAML; none of the note-dependent setup in the other constructor runs
        /// here.
        /// </summary>
        public SkipNote()
        {
            InitializeComponent();
        }

        public SkipNote(LocalNote localNote,
                            SignatureStatus argSelectedItemOperatorSignatureStatus,
                            SignatureStatus argSelectedItemDriverSignatureStatus,
                            SignatureStatus argSelectedItemCustomerSignatureStatus,
                            bool signatureClicked = false,
                            int index = 0)
          : base(localNote,
                  argSelectedItemOperatorSignatureStatus,
                  argSelectedItemDriverSignatureStatus,
                  argSelectedItemCustomerSignatureStatus,
                  signatureClicked,
                  index)
        {
            InitializeComponent();

            SetRightSignatureTabIndex(localNote, signatureClicked, index);

            // Treats the last tab as the signature tab, so with four tabs this stores 3.
            Model.DataModel.SignatureTabIndex = this._LazyTabView.TabItems.Count - 1;

            if (!Model.DataModel.CollectiveSignature.AllowCollectiveSignatures && DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Skip)
            {
                //user removed collectivsignature      
                //remove item direcions (since user changed to pickup)

                var detailDependingNotes = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);

                // Null when no tab holds a depending-notes lazy view, in which case no tab is
                // flagged.
                if (detailDependingNotes != null)
                {
                    var removeIndex = _LazyTabView.TabItems.IndexOf(detailDependingNotes);

                    // The tab stays in the list and is only marked as not matching the note type;
                    // TabItemsChanged then notifies the tab view of the change.
                    _LazyTabView.TabItems[removeIndex].IsNoteTypeRight = false; 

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
                // The event argument is the requested index, and the call always passes true as
                // the signature-clicked flag.
                SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
            };

            Model.DataModel.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };

            // The checks run in order and the first match blocks the swipe; only when none match
            // is the swipe allowed.
            _LazyTabView.SwipeAllowedFunc = (SwipeArgs swipeArgs) =>
            {
                //is swipe over SignaturePad ??  -> dont swipe 
                //is swipe over Popupview?? dont swipe
                //is swipe over swipe view? dont swipe
                //is swipe over list?? -> swipe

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

        #endregion

        protected override bool OnBackButtonPressed()
        {
            // Both image flags on the shared helper are switched back on before the base back
            // handling runs.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;

            return base.OnBackButtonPressed();
        }
    }
}

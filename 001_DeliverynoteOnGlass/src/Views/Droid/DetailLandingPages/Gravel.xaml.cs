/*
 * Android landing page for a gravel delivery note, built on LandingPageBase. The detailed
 * constructor builds the tab view and points the signature tab at the right item. It turns off the
 * depending-notes tab when collective signatures are not allowed, then links the tab view and the
 * shared data model through event handlers. Tab selection is reported to the model, while model
 * events move to the signature tab or show alerts. Swipes between tabs are refused over certain
 * controls.
 */
using System;
using System.Linq;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Gravel : LandingPageBase
    {
        /// <summary>
        /// Parameterless constructor: only loads the XAML, with no tab setup or event wiring.
        /// </summary>
        public Gravel() : base()
        {
            InitializeComponent();
        }

        public Gravel(LocalNote localNote, 
            SignatureStatus argSelectedItemOperatorSignatureStatus,
            SignatureStatus argSelectedItemDriverSignatureStatus,
            SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0) : 
            base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
        {
            InitializeComponent();
            SetRightSignatureTabIndex(localNote, signatureClicked, index);
            // Stores the index of the last tab item, so with five tabs this is 4.
            Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;
            
            // Applies only when collective signatures are disallowed and the selected note is of
            // type Gravel.
            if (!Model.DataModel.CollectiveSignature.AllowCollectiveSignatures && LandingPageBase.DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Gravel)
            {
                var dependingNotesTabItem = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);

                if (dependingNotesTabItem != null)
                {
                    var dependingNotesTabItemIndex = _LazyTabView.TabItems.IndexOf(dependingNotesTabItem);
                    // Marks the depending-notes tab as not matching the note type, then calls
                    // TabItemsChanged after the flag changes.
                    _LazyTabView.TabItems[dependingNotesTabItemIndex].IsNoteTypeRight = false;
                    _LazyTabView.TabItemsChanged();
                }

                _LazyTabView.SelectedIndex = _LazyTabView.SelectedIndex;
            }
            
            // Each tab selection change is passed to the data model with the new index.
            _LazyTabView.SelectionChanged += (sender, i) =>
            {
                Model.DataModel.RaiseMainTabChange(i);
            };

            Model.DataModel.SignatureTabbed += (s, e) =>
            {
                // The event argument is used as the tab index, with signatureClicked forced to
                // true.
                SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
            };

            Model.DataModel.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };

            // Checks run in order, and the first match refuses the swipe; a swipe is allowed only
            // when it is over none of the signature pad, a popup or a swipe view.
            _LazyTabView.SwipeAllowedFunc = swipeArgs =>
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
            // Both image flags are set to true before base back-button handling runs.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;

            return base.OnBackButtonPressed();
        }
    }
}

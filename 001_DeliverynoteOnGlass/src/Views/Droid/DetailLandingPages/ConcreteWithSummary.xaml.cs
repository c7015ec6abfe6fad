/*
 * Builds the Android detail page for a concrete delivery note around a tab view whose tabs load
 * lazily. The constructor passes the note, three signature statuses and the click and index
 * arguments to the base. It then picks the signature tab, and hides the dependent-notes tab when
 * collective signatures are off for concrete notes. It also links tab selection, signature-tab
 * requests and alerts to the shared data model, and blocks tab swipes over certain controls.
 */
using System;
using System.Linq;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConcreteWithSummary
    {
        /// <summary>
        /// Only builds the XAML, with no note, tab or event setup.
        /// </summary>
        public ConcreteWithSummary()
        {
            InitializeComponent();
        }

        public ConcreteWithSummary(LocalNote localNote,
                                   SignatureStatus argSelectedItemOperatorSignatureStatus,
                                   SignatureStatus argSelectedItemDriverSignatureStatus,
                                   SignatureStatus argSelectedItemCustomerSignatureStatus,bool signatureClicked=false,int index=0)
                                   : base(localNote,
                                        argSelectedItemOperatorSignatureStatus,
                                        argSelectedItemDriverSignatureStatus,
                                        argSelectedItemCustomerSignatureStatus,signatureClicked,index)
        {
            InitializeComponent();
            SetRightSignatureTabIndex(localNote,signatureClicked,index);
            // Stores the last tab's position as the signature tab index, so five tabs give 4.
            Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

            if (!Model.DataModel.CollectiveSignature.AllowCollectiveSignatures && DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.Concrete)
            {
                var item = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);
                if(item!=null)
                {
                    var index2 = this._LazyTabView.TabItems.IndexOf(item);
                    // Marks the dependent-notes tab as not matching this note type, and the next
                    // call makes the view apply the change.
                    _LazyTabView.TabItems[index2].IsNoteTypeRight = false;
                    _LazyTabView.TabItemsChanged();
                }
                _LazyTabView.SelectedIndex = _LazyTabView.SelectedIndex;
            }
            _LazyTabView.SelectionChanged += (sender, i) =>
            {
                // Passes the new tab index to the model, which raises its main-tab-change notice.
                Model.DataModel.RaiseMainTabChange(i);
            };
            Model.DataModel.SignatureTabbed += (s, e) =>
            {
                // Model requests carry a tab index and are handled as a signature click.
                SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
            };
            Model.DataModel.OnDisplayAlert += async (s, e) =>
            {
                await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
            };
            // Refuses swipes over the signature pad, a popup or a swipe view, so gestures inside
            // them do not switch tabs.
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
            // Both image flags are set on the shared helper before the base handles the back
            // press.
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            AvailabilityHelper.Instance.ShowProfileImage = true;
            return base.OnBackButtonPressed();
        }
    }
}

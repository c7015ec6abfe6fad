/*
 * Android detail page for a summary note that wires a lazily loaded tab view to the page's data
 * model. The full constructor passes the note and signature statuses to the base, points the
 * signature tab at the last tab, relays tab changes between view and model, shows model alerts as
 * dialogs, and blocks swipes over certain controls. Back navigation sets two images visible on the
 * shared availability helper.
 */
using System;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Droid;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DetailLandingPageForSummaryNote : LandingPageBase
{
    public DetailLandingPageForSummaryNote()
    {
        InitializeComponent();
    }

    public DetailLandingPageForSummaryNote(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus,
        SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus,
        bool signatureClicked = false, int index = 0) : base(localNote, argSelectedItemOperatorSignatureStatus,
        argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
    {
        InitializeComponent();

        SetRightSignatureTabIndex(localNote, signatureClicked, index);

        // The signature tab is taken to be the last tab, e.g. with 4 tabs the index is 3; this
        // needs InitializeComponent to have built TabItems first.
        Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

        _LazyTabView.SelectionChanged += (sender, i) => { Model.DataModel.RaiseMainTabChange(i); };

        Model.DataModel.SignatureTabbed += (s, e) =>
        {
            // Moves both the model and the tab view to tab 3, then stores the event value as the
            // data model's current index.
            Model.CurrentTabIndex = 3;
            _LazyTabView.RaiseTabChangedFromOutside(3);
            Model.DataModel.CurrentTabIndex = e;
        };
        
        Model.DataModel.OnDisplayAlert += async (s, e) => await DisplayAlert(e.Title, e.Message, e.ButtonCaption);

        // Refuses a swipe that starts over a signature pad, popup or swipe view, so those controls
        // keep their own gestures.
        _LazyTabView.SwipeAllowedFunc = swipeArgs =>
        {
            if (_LazyTabView.IsSwipedOverSignaturePad(swipeArgs))
                return false;
            if (_LazyTabView.IsSwipedOverPopup(swipeArgs))
                return false;
            if (_LazyTabView.IsSwipedOverSwipeView(swipeArgs))
                return false;
            return true;
        };
    }

    protected override bool OnBackButtonPressed()
    {
        // Sets both images visible before the base handles back navigation.
        AvailabilityHelper.Instance.ShowFenronixImage = true;
        AvailabilityHelper.Instance.ShowProfileImage = true;
        return base.OnBackButtonPressed();
    }
}

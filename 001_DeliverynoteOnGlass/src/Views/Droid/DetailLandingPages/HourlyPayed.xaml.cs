/*
 * Android landing page that shows a delivery note of the hourly-paid kind in a tab view built on
 * LandingPageBase. The constructor picks the signature tab and records its position in the shared
 * DataModel. Tab changes flow out to the model, and model events for signature taps and alerts
 * flow back into this page. Swipes that start on signature pads, popups or swipe views do not
 * switch tabs. Pressing back sets both availability image flags before the base handling runs.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared;

namespace DeliverynoteOnGlass.Views.Droid.DetailLandingPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HourlyPayed : LandingPageBase
	{
		public HourlyPayed()
		{
			InitializeComponent();
		}

		public HourlyPayed(LocalNote localNote, SignatureStatus argSelectedItemOperatorSignatureStatus, SignatureStatus argSelectedItemDriverSignatureStatus, SignatureStatus argSelectedItemCustomerSignatureStatus, bool signatureClicked = false, int index = 0) : base(localNote, argSelectedItemOperatorSignatureStatus, argSelectedItemDriverSignatureStatus, argSelectedItemCustomerSignatureStatus, signatureClicked, index)
		{
			InitializeComponent();
			SetRightSignatureTabIndex(localNote, signatureClicked, index);
			// get index of signature tab...
			Model.DataModel.SignatureTabIndex = _LazyTabView.TabItems.Count - 1;

			if (!Model.DataModel.CollectiveSignature.AllowCollectiveSignatures && DataModel.SelectedLocalNote.DeliveryNote.DeliveryNoteType == DeliveryNoteType.HourlyPaidTaskDelivery) {
				CustomTabViewItem detailDependingNotesTabItem = _LazyTabView.TabItems.FirstOrDefault(x => x.Content is LazyView<DetailDependingNotesPage>);
				if (detailDependingNotesTabItem != null) {
					var detailDependingNotesTabItemIndex = _LazyTabView.TabItems.IndexOf(detailDependingNotesTabItem);
					// Marks the dependent-notes tab as not fitting this note; TabItemsChanged then
					// lets the tab view pick up the flag.
					_LazyTabView.TabItems[detailDependingNotesTabItemIndex].IsNoteTypeRight = false;
					_LazyTabView.TabItemsChanged();
				}
				_LazyTabView.SelectedIndex = _LazyTabView.SelectedIndex;
			}

			_LazyTabView.SelectionChanged += (sender, i) =>  {
				Model.DataModel.RaiseMainTabChange(i);
			};

			Model.DataModel.SignatureTabbed += (s, e) => {
				// Reuses the constructor's tab selection with signatureClicked forced true and the
				// event's value as index.
				SetRightSignatureTabIndex(Model.DataModel.SelectedLocalNote, true, e);
			};

			Model.DataModel.OnDisplayAlert += async (s, e) => {
				await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
			};

            _LazyTabView.SwipeAllowedFunc = swipeArgs =>
            {
                // Each check that matches vetoes the swipe, so a stroke drawn on a signature pad
                // is not taken as a tab change; only when none match is the swipe allowed.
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
		    AvailabilityHelper.Instance.ShowFenronixImage = true; 
		    AvailabilityHelper.Instance.ShowProfileImage = true;
		    return base.OnBackButtonPressed();
		}
	}
}

/*
 * Code-behind for a delivery-note detail tab that turns taps into calls on the bound
 * DetailPageViewModel, which every handler reads from BindingContext at the moment it runs. Three
 * flows run through it: a comment overlay whose template items are selected and then merged into
 * the notice text or reset; a price-supplement list whose entries are added, edited or deleted,
 * each change followed by CheckImmediateSaveNecessary; and photo capture or pick, which stores the
 * picture and opens PhotoGalleryPage. _SwipeView carries the swipe row opened by a tap over to the
 * edit and delete handlers, which close it once their change is applied.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Views.Shared.Attachments;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Extensions;
using Xamarin.Essentials;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Controls;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common;
using Microsoft.AspNetCore.SignalR.Client;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SiloDetailMainPage : BaseDetailTabPage
	{
		/// <summary>
		/// Set by OnSwipeViewTabbed and cleared after an edit or delete closes it, so each opened
		/// row is closed at most once.
		/// </summary>
		private Xamarin.Forms.SwipeView _SwipeView;

	    public SiloDetailMainPage()
		{
			// Must come first, because _priceSupplements and _comments are created by the XAML
			// load and the next two lines assign their item templates.
			InitializeComponent();
			BindableLayout.SetItemTemplate(_priceSupplements, new DataTemplate(new iy { root = this }.LoadDataTemplate));
			_comments.ItemTemplate = new DataTemplate(LoadDataTemplate);

		}

		public string CustomTitle
		{
			get
			{
				// Looks up the "Overview" key in the view model's resources, so reading this
				// throws if BindingContext is null or is not a DetailPageViewModel.
				return ((DetailPageViewModel)BindingContext).Resources["Overview"];
			}
		}

		private void OnNoticeButtonTabbed(object sender, EventArgs e)
		{
			// Swaps the read-only notice display for an empty editor that has focus, so the user
			// starts a new notice text rather than appending to the old one.
			noticeButton.IsVisible = false;
			noticeImage.IsVisible = false;
			var viewModel = (DetailPageViewModel)this.BindingContext;
			if (viewModel != null)
			{
				viewModel.NoticeText = String.Empty;
			}
			oldNotice.IsVisible = false;
			noticeEditor.IsVisible = true;

			noticeEditor.Focus();
		}

		private void OnWaitingForDischargingTabbed(object sender, EventArgs e)
		{
			GetWaitingTimeInput();
		}

		protected void OnOverlayOpen(object sender, EventArgs args)
		{
			var viewModel = (DetailPageViewModel)this.BindingContext;
			// The comment texts are filled before the overlay is shown, so the list is current
			// when it appears; a null view model only skips the fill and the flag.
			viewModel?.FillCommentTexts();

			overlay.IsVisible = true;
			if (viewModel != null)
			{
				viewModel.IsOverlayVisible = true;
			}
		}

		protected void OnOverlayOpenSetEditorFocus(object sender, EventArgs args)
		{
			var viewModel = (DetailPageViewModel)this.BindingContext;
			viewModel?.FillCommentTexts();

			overlay.IsVisible = true;
			if (viewModel != null)
			{
				viewModel.IsOverlayVisible = true;
			}
			// Same as OnOverlayOpen, plus focus on the overlay editor so text can be typed at
			// once.
			_overlayEditor.Focus();
		}

		protected void OnOverlayAccepted(object sender, EventArgs args)
		{
			((DetailPageViewModel)this.BindingContext)?.AddSelectedCommentsToNotice();

			CloseOverlay();
		}

		protected void OnOverlayCanceled(object sender, EventArgs args)
		{
			((DetailPageViewModel)this.BindingContext)?.ResetCommentItems();

			CloseOverlay();
		}

		private void OnCommentTemplateCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			// The checkbox's BindingContext is the template item it is bound to, so the change is
			// applied to that row's item.
			var item = (DeliveryNoteCommentTemplateItem)((CheckBox)sender).BindingContext;

			var viewModel = (DetailPageViewModel)this.BindingContext;
			item.IsSelected = e.Value;
			// A newly checked item takes the current counter and the counter drops on every
			// change, checked or not. Example: counter 10, check A gives A 10, check B gives B 9,
			// uncheck A sets A to 0 and the counter ends at 7.
			item.SortOrder = e.Value ? viewModel.SortOrderCounter : 0;
			viewModel.SortOrderCounter--;
		}

		private void CloseOverlay()
		{
			overlay.IsVisible = false;
		}

		void OnCommentSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Diffs the two selection lists so only items that changed state are touched. Example:
			// previous {A,B}, current {B,C} sets C selected and A unselected, and B is left alone.
			var added = e.CurrentSelection.Where(x => !e.PreviousSelection.Contains(x));
			var removed = e.PreviousSelection.Where(x => !e.CurrentSelection.Contains(x));

			foreach (DeliveryNoteCommentTemplateItem templateItem in added)
			{
				templateItem.IsSelected = true;
			}

			foreach (DeliveryNoteCommentTemplateItem templateItem in removed)
			{
				templateItem.IsSelected = false;
			}
		}

		private void OnCollectionViewTabbedDoNothing(object sender, EventArgs e)
		{
			//do nothing
		}

		private void OnCommentItemTabbed(object sender, EventArgs e)
		{
			var tagableStackeLayout = (TagAbleStackLayout)sender;
			var item = (DeliveryNoteCommentTemplateItem)tagableStackeLayout.BindingContext;
			// Toggles on each tap on the row's layout, independent of any collection selection.
			item.IsSelected = !item.IsSelected;
		}

		private void OnSignatureDriverTapped(object sender, EventArgs e)
		{
			SelectTab("d");
		}

		private void OnSignatureRecipientTapped(object sender, EventArgs e)
		{
			SelectTab("r");
		}

		private void OnSignatureFactoryTapped(object sender, EventArgs e)
		{
			SelectTab("f");
		}

		private void SelectTab(string parameter)
		{
			var viewMoel = (DetailPageViewModel)this.BindingContext;

			if (viewMoel == null)
			{
				return;
			}

			// The one-letter parameter is mapped by HelperExtension.GetSignedIndex, and the
			// resulting index is passed to RaiseSignatureTabbed; nothing happens without a view
			// model.
			var signedIndex = HelperExtension.GetSignedIndex(parameter);
			viewMoel.RaiseSignatureTabbed(signedIndex);
		}

		public void HangOnFocusedEventFromOverlay()
		{
			// Pair each call with HangOffFocusedEventFromOverlay: calling this twice subscribes
			// the handlers twice, and the page moves twice per focus change.
			_overlayEditor.Focused += InputFocused;
			_overlayEditor.Unfocused += InputUnfocused;
		}

		public void HangOffFocusedEventFromOverlay()
		{
			_overlayEditor.Focused -= InputFocused;
			_overlayEditor.Unfocused -= InputUnfocused;
		}

		void InputFocused(object sender, EventArgs args)
		{
			// Slides the page content up by 150 units over 250 ms while the overlay editor has
			// focus; InputUnfocused slides it back to 0.
			Content.LayoutTo(new Rectangle(0, -150, Content.Bounds.Width, Content.Bounds.Height), 250, null);
		}

		void InputUnfocused(object sender, EventArgs args)
		{
			Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250, null);
		}

		private void OnPriceSupplementsAddClicked(object sender, EventArgs e)
		{
		    // The flag blocks a second push while the first navigation is still running; it is
		    // cleared only after PushAsync completes.
		    if (!_DisplayPriceSupplementFlag)
		    {
				_DisplayPriceSupplementFlag = true;

				var model = (DetailPageViewModel)this.BindingContext;

				var page = new PriceSupplementListPage(model.SelectedLocalNote, model.PriceSupplements, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges)
				{
					ParentPage = this
				};
				page.PriceSupplementChanged += (s, arg) =>
				{
					// Each chosen supplement becomes a model tied to the selected note, gets its
					// display information, and is added to the original list when immediate save
					// is on before it is added to the displayed list, after which the save check
					// runs.
					var item = arg.PriceSupplement.ToModel(model.SelectedLocalNote.Id, arg.Quantity, model.AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges);
					item.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);
					model.AddToOriginalListWhenImmediateSaveIsActivated(item);
					model.PriceSupplements.Add(item);
				    model.CheckImmediateSaveNecessary();
				};
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushAsync(page);
					_DisplayPriceSupplementFlag = false;
				});
			}
		}

		private void OnSwipeViewEditItem(object sender, EventArgs e)
		{
			var selectedItem = (LocalNotePriceSupplement)((Xamarin.Forms.TappedEventArgs)e).Parameter;
			if (selectedItem == null)
			{
				return;
			}

			var model = (DetailPageViewModel)this.BindingContext;

			// Hidden text blocks open no editor here, and OnSwipeViewDeleteItem skips them as
			// well.
			if (selectedItem.Type != ArticleType.HiddenTextBlock)
			{
				//bestehender Eintrag
				var page = new PriceSupplementEntryPage(selectedItem, model.SelectedLocalNote.DeliveryNoteDetail.DeliveryQuantity, model.SelectedLocalNote.DeliveryNoteDetail.QuantityUnit);
				page.PriceSupplementChanged += (s, arg) =>
				{
					// BindingContext is read again when the entry page reports back, so the update
					// goes to the view model bound at that moment.
					model = (DetailPageViewModel)this.BindingContext;

					// Matches by article number among visible entries only, so rows hidden by a
					// delete are never updated; if no row matches, the change is dropped.
					var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == arg.PriceSupplement.ArticleNo);
					if (item != null)
					{
						item.Quantity = arg.Quantity;
						item.DeliveryNoteId = model.SelectedLocalNote.DeliveryNoteDetail.Id;
						item.AddPriceSupplementDisplayInformation(model.SelectedLocalNote);

						model.IsBusy = false;
						if (_SwipeView != null)
						{
							_SwipeView.Close(true);

							_SwipeView = null;
						}

						model.CheckImmediateSaveNecessary();
						OnPropertyChanged("PriceSupplements");
					}
				};

				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushModalAsync(page);
				});
			}
		}

		private async void OnSwipeViewDeleteItem(object sender, EventArgs e)
		{
			var selectedItem = (LocalNotePriceSupplement)((Xamarin.Forms.TappedEventArgs)e).Parameter;
			if (selectedItem == null)
			{
				return;
			}
			
			if (selectedItem.Type != ArticleType.HiddenTextBlock)
			{
				var model = (DetailPageViewModel)this.BindingContext;
				var item = model.PriceSupplements.FirstOrDefault(x => x.IsVisible && x.ArticleNo == selectedItem.ArticleNo);

				var executeDelete = false;
				// DisplayAlert runs on the main thread, and executeDelete is set inside that
				// awaited call, so it holds the user's answer before the check below.
				await Device.InvokeOnMainThreadAsync(async () =>
				{
					var text = string.Format(model.LocalizationManager.GetTranslation("SurchargeDeleteDialogText"), selectedItem.PriceSupplementDescription);
					executeDelete = await Application.Current.MainPage.DisplayAlert(model.LocalizationManager.GetTranslation("Information"), text, model.LocalizationManager.GetTranslation("SurchargeDeleteDialogConfirmation"), model.LocalizationManager.GetTranslation("Cancel"));
				});

				if (executeDelete)
				{
					MagicLogger.Instance.LogInfo($"Delete Surcharge {selectedItem.ArticleNo} from note with id {model.SelectedLocalNote.DeliveryNoteDetail.Id}", "OnSwipeViewDeleteItem").SafeFireAndForget();

					//Handle Original List is not handled here because it sets an invalid delivery quantity and will be removed in any case afterwards.
					selectedItem.Quantity = -1d;
					if (item != null)
					{
						item.Quantity = selectedItem.Quantity;
						item.IsVisible = false;

						model.IsBusy = false;

						if (_SwipeView != null)
						{
							_SwipeView.Close(true);

							_SwipeView = null;
						}
					}

					// Runs even when no visible row matched the article number, so the save check
					// follows every confirmed delete.
					model.CheckImmediateSaveNecessary();
					OnPropertyChanged("PriceSupplements");
				}
			}
		}

		private void OnSwipeViewTabbed(object sender, EventArgs e)
		{
			if (sender is Xamarin.Forms.SwipeView swipeView)
			{
				_SwipeView = swipeView;
				// Opens the right-side swipe items on a plain tap and remembers the view so the
				// edit or delete handler can close it.
				swipeView.Open(Xamarin.Forms.OpenSwipeItem.RightItems);
			}
		}

		private void OnCancelTabbed(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PopAsync();
			});
		}

		private async void OnPickFromDeviceGalleryButtonClicked(object sender, EventArgs e)
		{
			try
			{
				// PickPhotoAsync returns null when the user cancels, and then nothing is stored
				// and no page is opened.
				var userPick = await MediaPicker.PickPhotoAsync();

				if (userPick != null)
				{
					var viewModel = (DetailPageViewModel)this.BindingContext;

					if (viewModel == null)
					{
						return;
					}

					// The picture is stored before the gallery is pushed, so the gallery already
					// shows it.
					await viewModel.AddPictureAsync(userPick, false);
					Device.BeginInvokeOnMainThread(async () =>
					{
						var photoGalleryPage = new PhotoGalleryPage();
						photoGalleryPage.SetData(viewModel);
						await Navigation.PushAsync(photoGalleryPage);
					});
				}
			}
			catch (FeatureNotSupportedException fnsEx)
			{
				// Feature is not supported on the device
				MagicLogger.Instance.LogWarn($"PickPhotoAsync FeatureNotSupportedException: {fnsEx.Message}", "OnPickFromDeviceGalleryButtonClicked").SafeFireAndForget();
			}
			catch (PermissionException pEx)
			{
				// Permissions not enabled
				MagicLogger.Instance.LogWarn($"PickPhotoAsync PermissionException: {pEx.Message}", "OnPickFromDeviceGalleryButtonClicked").SafeFireAndForget();
			}
			catch (Exception ex)
			{
				// Other error has occurred.
				ex.LogError(nameof(OnPickFromDeviceGalleryButtonClicked));
			}
		}

		private async void OnCameraButtonClicked(object sender, EventArgs e)
		{
			var isCaptureSupportedByDevice = MediaPicker.IsCaptureSupported;

			try
			{
				// On a device without capture support the tap does nothing and nothing is logged.
				if (isCaptureSupportedByDevice)
				{
					var userPick = await MediaPicker.CapturePhotoAsync();

					if (userPick != null)
					{
						var viewModel = (DetailPageViewModel)this.BindingContext;

						if (viewModel == null)
						{
							return;
						}

						await viewModel.AddPictureAsync(userPick, false);
						Device.BeginInvokeOnMainThread(async () =>
						{
							var photoGalleryPage = new PhotoGalleryPage();
							photoGalleryPage.SetData(viewModel);
							await Navigation.PushAsync(photoGalleryPage);
						});
					}
				}
			}
			catch (FeatureNotSupportedException fnsEx)
			{
				// Feature is not supported on the device
				MagicLogger.Instance.LogWarn($"CapturePhotoAsync FeatureNotSupportedException: {fnsEx.Message}", "OnCameraButtonClicked").SafeFireAndForget();
			}
			catch (PermissionException pEx)
			{
				// Permissions not enabled
				MagicLogger.Instance.LogWarn($"CapturePhotoAsync PermissionException: {pEx.Message}", "OnCameraButtonClicked").SafeFireAndForget();
			}
			catch (Exception ex)
			{
				// Other error has occurred.
				ex.LogError(nameof(OnCameraButtonClicked));
			}
		}

		private void OnAttachmentTapped(object sender, EventArgs e)
		{

			// The view model is read on the main thread just before navigation, and a null view
			// model opens nothing.
			Device.BeginInvokeOnMainThread(async () =>
			{
				var viewModel = (DetailPageViewModel)this.BindingContext;

				if (viewModel == null)
				{
					return;
				}

				var photoGalleryPage = new PhotoGalleryPage();
				photoGalleryPage.SetData(viewModel);
				await Navigation.PushAsync(photoGalleryPage);
			});
		}

	}
}

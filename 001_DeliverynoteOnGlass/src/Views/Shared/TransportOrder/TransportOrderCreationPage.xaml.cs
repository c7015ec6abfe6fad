/*
 * Code-behind for a page where the user picks a transport order from a list and triggers creation
 * of a transport order material order for it. The constructor builds the view model from the
 * selected order and the full list, binds it, and routes the model's alert events to the page's
 * DisplayAlert. Selecting a collection item sets IsChoosen on that one order. The add button reads
 * that flag, calls the content manager and, on success, increments the chosen order's ordered
 * count. Header and row taps push or pop pages on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.TransportOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransportOrderCreationPage : ContentPage
	{
		/// <summary>
		/// The full list is kept so that an overview page opened from a row gets the same list.
		/// </summary>
		List<TransportOrderModel> _orders;

		public TransportOrderCreationPage(TransportOrderModel selectedOrderModel, List<TransportOrderModel> orders)
		{
			_orders = orders;
			Model = new TransportOrderCreationViewModel(selectedOrderModel, orders, ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance);
			BindingContext = Model;
			// Alerts raised by the view model, including those from RaiseDisplayAlert below, are
			// shown by this page.
			Model.OnDisplayAlert += async (s, e) => await DisplayAlert(e.Title, e.Message, e.ButtonCaption);
			LayoutChanged += OnLayoutChanged;
			InitializeComponent();
		}

		void OnLayoutChanged(object sender, EventArgs e)
		{
			// ContentPage is not part of the LayoutCycle, so we need to hook these pages manually 
			OnPropertyChanged("IsSmallDevice");
		}

		internal TransportOrderCreationViewModel Model { get; set; }

		void OnHeaderGoBackTabbed(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PopAsync();
			});
		}

		internal void TransportOrderOverViewTabbed(object sender, EventArgs e)
		{
			// The tapped element's binding context is cast with as, so a context that is not a
			// TransportOrderModel passes null to the overview page.
			var bindingContext = ((BindableObject)sender).BindingContext;

			var transportOrder = bindingContext as TransportOrderModel;
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new TransportOrderOverViewPage(transportOrder, _orders);
				await Navigation.PushAsync(page);
			});
		}

		internal async void OnNavigateToClicked(object sender, EventArgs e)
		{
			var contextToLocation = ((StackLayout)sender).BindingContext as TransportOrderModel;
			if (contextToLocation == null)
			{
				Model.RaiseDisplayAlert(AppResources.Attention, AppResources.Error_NoNavigationAppFound, AppResources.OK);
			}

			try
			{
				// A DisplayAlertException supplies its own title, message and caption; any other
				// failure shows the generic no-navigation-app message.
				await contextToLocation.ToLocationItem(true).NavigateToLocation();
			}
			catch (DisplayAlertException dae)
			{
				Model.RaiseDisplayAlert(dae.Title, dae.Message, dae.ButtonCaption);
			}
			catch (Exception)
			{
				Model.RaiseDisplayAlert(AppResources.Attention, AppResources.Error_NoNavigationAppFound, AppResources.OK);
			}
		}

		async void OnAddButtonClicked(object sender, EventArgs e)
		{
			try
			{
				if (!Model.HaveMaterialSelected)
				{
					// This call is not awaited, so the method returns at once, but the finally
					// block still runs and resets the selection.
					DisplayAlert(AppResources.Information, AppResources.TransportOrders_CreateNotWorking, AppResources.Ok_Clear);
					return;
				}

				// SingleOrDefault throws if more than one order is chosen; the catch then logs the
				// error and shows its message.
				var selectedOrder = Model.TransportOrders.SingleOrDefault(x => x.IsChoosen);
				Model.IsBusy = true;
				var transportOrderResponse = await ContentManager.Instance.TriggerTransportOrderCreationAsync(selectedOrder);
				// A null response and an IsError response are both failures. A non-empty Message
				// is treated as a key for the localization manager.
				if (transportOrderResponse == null || transportOrderResponse.IsError)
				{
					if (transportOrderResponse == null || String.IsNullOrEmpty(transportOrderResponse.Message))
					{
						await DisplayAlert(AppResources.Information, "Undefined error occurred.", AppResources.Ok_Clear);
						return;
					}

					var message = Model.LocalizationManager.GetTranslation(transportOrderResponse.Message);
					await DisplayAlert(AppResources.Information, message, AppResources.Ok_Clear);
					return;
				}

				var orderToAddMaterial = Model.TransportOrders.FirstOrDefault(x => x.IsChoosen);
				// On success, the chosen order's counter goes up by one, e.g. from 2 to 3.
				if (orderToAddMaterial != null) orderToAddMaterial.OrderedTransportOrderMaterialOrders++;
			}
			catch (Exception ex)
			{
				ex.LogError("OnAddButtonClicked");
				await DisplayAlert(AppResources.Information, ex.Message, AppResources.Ok_Clear);
			}
			finally
			{
				// Runs on every path, including early returns, so each add attempt starts from an
				// unchosen, idle state.
				Model.TransportOrders.ForEach(x => x.IsChoosen = false);
				Model.IsBusy = false;
				galleryCollection.SelectedItem = null;
			}
		}

		void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Setting SelectedItem to null in the add handler raises this event again; that null
			// selection is ignored here.
			if (sender is CollectionView collection && collection.SelectedItem == null) return;

			Model.TransportOrders.ForEach(x => x.IsChoosen = false);
			var selectedOrder = (TransportOrderModel)e.CurrentSelection[0];
			if (selectedOrder != null) selectedOrder.IsChoosen = true;
		}
	}
}

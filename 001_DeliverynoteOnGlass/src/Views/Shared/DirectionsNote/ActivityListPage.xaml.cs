/*
 * Shows a searchable activity list, sends search text to the page model and opens a modal entry
 * page for a tapped template. The entry page's ActivityChanged and ActivityAddAbort events are
 * passed on through this page's handlers of the same names. A change also selects the item by its
 * original id and pops this page. A flag blocks further taps while an entry page is open.
 */
using System;
using System.Collections.Generic;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels.Activities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActivityListPage : ContentPage
	{
		public EventHandler<ActivityChangedEventArgs> ActivityChanged;
		public EventHandler ActivityAddAbort;

		public ActivityListPage(List<int> selectedList, string tenant, string companyNo)
		{
			InitializeComponent();
			_selectedList = selectedList;

			Model = new ActivityListPageModel(ConnectionManager.Instance, App.LocalizationManager, ContentManager.Instance, _selectedList, tenant, companyNo);
			BindingContext = Model;
		}

		public ActivityListPageModel Model { get; }

		void OnSearchTextChanged(object sender, TextChangedEventArgs e)
		{
			Model.SearchCommand.Execute(e.NewTextValue);
		}

		/// <summary>
		/// Set by the first accepted tap and cleared by the entry page's events or its
		/// Disappearing, so repeated taps in between do nothing.
		/// </summary>
		private bool IsTabbed;
		public List<int> _selectedList;

		private async void OnActivityTabbed(object sender, EventArgs e)
		{
			// The tapped template comes in as the gesture's parameter; a null one is ignored.
			var item = (ActivityTemplate) ((TappedEventArgs) e).Parameter;
			if (item == null || IsTabbed)
			{
				return;
			}
			IsTabbed = true;
			Model.SelectedItem = item;

			var page = new ActivityEntryPage(Model.SelectedItem);
			// The flag is cleared by these handlers, and also when the entry page disappears without
			// raising either, so taps are not left blocked.
			page.ActivityChanged += async (s, arg) =>
			{
				Model.SelectItemCommand.Execute(arg.ActivityTemplate.OriginalId);
				IsTabbed = false;
				ActivityChanged?.Invoke(s, arg);
				// The pop happens after the selection and the outward event.
				Device.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
			};
			page.ActivityAddAbort += (s, args) =>
			{
				IsTabbed = false;
				ActivityAddAbort?.Invoke(s, args);
			};
			page.Disappearing += (s, args) => IsTabbed = false;
			Device.BeginInvokeOnMainThread(async () => await Navigation.PushModalAsync(page));
		}
	}
}

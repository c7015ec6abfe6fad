
/*
 * Builds the row view for comment items on the silo detail page: a horizontal layout holding a
 * checkbox bound to the item's IsSelected and a label bound to its Message, with taps and checkbox
 * changes routed to page handlers.
 */
using DeliveryNoteWebService.Common.Models;

using Xamarin.Forms;

using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Views.Shared.Controls;

namespace DeliverynoteOnGlass.Views.Shared
{
	public partial class SiloDetailMainPage : BaseDetailTabPage
	{
		private object LoadDataTemplate()
		{
			// Binding Tag to "." stores the whole bound item on the layout.
			var mainGrid = new TagAbleStackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Tag = new Binding("."),
				Margin = new Thickness(0, 0, 0, 10),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += OnCommentItemTabbed;
			mainGrid.GestureRecognizers.Add(tapGestureRecognizer);

			//CheckBox
			var checkBox = new CheckBox
			{
				VerticalOptions = LayoutOptions.Center
			};
			checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
			checkBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
			mainGrid.Children.Add(checkBox);

			//Label
			var label = new Label { VerticalOptions = LayoutOptions.Center, FontSize = Device.RuntimePlatform == Device.UWP ? 22 : 17 };
			label.SetBinding(Label.TextProperty, new Binding("Message"));
			mainGrid.Children.Add(label);
			return mainGrid;
		}
	}
}

/*
 * Builds the row template for the comment list: each item becomes a horizontal row with a check
 * box bound to its IsSelected value and a label bound to its Message. Taps on the row and check
 * changes go to the page's handlers.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
	public partial class DirectionsNoteDetailMainPage : BaseDetailTabPage, Interfaces.ILayoutChange
	{
		#region Methods

		/// <summary>
		/// Creates the template of a single comment entry.
		/// </summary>
		private DataTemplate CreateCommentItemTemplate()
		{
			return new DataTemplate(() =>
			{
				// Tag is bound to the item itself, so each row carries the comment it shows.
				var layout = new TagAbleStackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Tag = new Binding("."),
					Margin = new Thickness(0, 0, 0, 10),
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += OnCommentItemTabbed;
				layout.GestureRecognizers.Add(tapGesture);

				var checkBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
				checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
				checkBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
				layout.Children.Add(checkBox);

				var label = new Label();
				label.SetBinding(Label.TextProperty, "Message");
				// UWP gets 22 and iOS and Android get 17; any other platform keeps the label's
				// default size.
				if (Device.RuntimePlatform == Device.UWP)
				{
					label.FontSize = 22;
				}
				else if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
				{
					label.FontSize = 17;
				}
				label.VerticalOptions = LayoutOptions.Center;
				layout.Children.Add(label);

				return layout;
			});
		}

		#endregion
	}
}

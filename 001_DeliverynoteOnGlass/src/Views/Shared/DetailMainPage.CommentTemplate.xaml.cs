/*
 * Builds the item template for the page's comment list: each item becomes a horizontal row with a
 * check box bound to IsSelected and a label bound to Message, with taps routed to
 * OnCommentItemTabbed and check changes to OnCommentTemplateCheckBoxCheckedChanged.
 */
using DeliverynoteOnGlass;
using DeliverynoteOnGlass.Controls;
using System.IdentityModel.Tokens.Jwt;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace DeliverynoteOnGlass.Views.Shared
{
	public partial class DetailMainPage : BaseDetailTabPage
	{
        private DataTemplate CreateCommentItemTemplate()
        {
            // The factory runs once per rendered item, so every row gets its own layout, gesture
            // recognizer and handler subscriptions.
            return new DataTemplate(() =>
            {
                // Binding Tag to "." stores the row's whole binding context, the comment item
                // itself.
                var itemLayout = new TagAbleStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Tag = new Binding("."),
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnCommentItemTabbed;
                itemLayout.GestureRecognizers.Add(tapGesture);

                var selectCheckBox = new CheckBox();
                selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
                selectCheckBox.VerticalOptions = LayoutOptions.Center;
                // CheckedChanged fires whenever IsChecked changes, including when the binding sets
                // it, not only on user clicks.
                selectCheckBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
                itemLayout.Children.Add(selectCheckBox);

                var messageLabel = new Label();
                messageLabel.SetBinding(Label.TextProperty, "Message");
                // UWP uses 22, all other platforms 17.
                messageLabel.FontSize = Device.RuntimePlatform == Device.UWP ? 22d : 17d;
                messageLabel.VerticalOptions = LayoutOptions.Center;
                itemLayout.Children.Add(messageLabel);

                return itemLayout;
            });
        }
    }
}

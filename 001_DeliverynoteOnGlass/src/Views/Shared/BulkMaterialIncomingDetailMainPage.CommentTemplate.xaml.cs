/*
 * Builds the item template for the comment list: each row is a horizontal stack with a checkbox
 * bound to the item's IsSelected and a label bound to its Message. Tapping the row or toggling the
 * checkbox calls the page's own handlers, and the platform sets the label's font size.
 */
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class BulkMaterialIncomingDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        private DataTemplate CreateCommentTemplate()
        {
            // The factory runs once for each row it creates, so every row gets its own tap
            // recognizer and handler subscriptions.
            return new DataTemplate(() =>
            {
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

                var checkBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center
                };
                checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
                // CheckedChanged fires on any change to IsChecked, so it also fires when the
                // binding sets IsSelected, not only when the user taps.
                checkBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
                itemLayout.Children.Add(checkBox);

                var messageLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                messageLabel.SetBinding(Label.TextProperty, new Binding("Message"));
                // Platforms other than iOS, Android and UWP keep the label's default font size.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                    case Device.Android:
                        messageLabel.FontSize = 17;
                        break;
                    case Device.UWP:
                        messageLabel.FontSize = 22;
                        break;
                }
                itemLayout.Children.Add(messageLabel);

                return itemLayout;
            });
        }
    }
}

/*
 * Builds the data template for one comment row on the mortar detail page. Each row is a horizontal
 * stack with a checkbox bound to IsSelected and a label bound to Message. Row taps go to
 * OnCommentItemTabbed, and checkbox changes go to OnCommentTemplateCheckBoxCheckedChanged.
 */
using DeliverynoteOnGlass.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class MortarDetailMainPage : BaseDetailTabPage
    {
        private DataTemplate CreateCommentItemTemplate()
        {
            // The factory lambda runs for each rendered row, so every row gets its own gesture
            // recognizer, controls and event subscriptions.
            return new DataTemplate(() =>
            {
                var commentTapGesture = new TapGestureRecognizer();
                commentTapGesture.Tapped += OnCommentItemTabbed;

                var commentCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center
                };
                commentCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
                // This handler runs whenever IsChecked changes, including when the IsSelected
                // binding sets it, not only on user clicks.
                commentCheckBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;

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

                var commentItemLayout = new TagAbleStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Tag = new Binding("."),
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The recognizer sits on the stack, so a tap anywhere in the row raises
                // OnCommentItemTabbed.
                commentItemLayout.GestureRecognizers.Add(commentTapGesture);
                commentItemLayout.Children.Add(commentCheckBox);
                commentItemLayout.Children.Add(messageLabel);

                return commentItemLayout;
            });
        }
    }
}

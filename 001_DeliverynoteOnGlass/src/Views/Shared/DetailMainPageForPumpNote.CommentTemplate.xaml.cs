/*
 * Builds the row template for comment items on the pump note detail page. Each row is a horizontal
 * layout holding a check box bound to IsSelected and a label bound to Message. Tapping the row
 * raises OnCommentItemTabbed, and toggling the box raises OnCommentTemplateCheckBoxCheckedChanged.
 */
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class DetailMainPageForPumpNote : BaseDetailTabPage
    {
        private DataTemplate CreateCommentTemplate()
        {
            // The factory runs once per displayed item, so each row gets its own gesture
            // recognizer and event subscriptions.
            return new DataTemplate(() =>
            {
                var layout = new TagAbleStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Path "." refers to the whole bound item rather than one of its properties.
                layout.Tag = new Binding(".");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnCommentItemTabbed;
                layout.GestureRecognizers.Add(tapGesture);

                var checkBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center
                };
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
                checkBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
                layout.Children.Add(checkBox);

                // UWP gets 22-point text and every other platform gets 17.
                var messageLabel = new Label
                {
                    FontSize = Device.RuntimePlatform == Device.UWP ? 22d : 17d,
                    VerticalOptions = LayoutOptions.Center
                };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                layout.Children.Add(messageLabel);

                return layout;
            });
        }
    }
}

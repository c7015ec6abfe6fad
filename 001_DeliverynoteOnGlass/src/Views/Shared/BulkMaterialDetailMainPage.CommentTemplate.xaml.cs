/*
 * Builds the row template for the page's comment list in code. Each row is a horizontal stack
 * holding a check box bound to the item's IsSelected and a label bound to its Message. Tapping the
 * row raises OnCommentItemTabbed, and toggling the box raises
 * OnCommentTemplateCheckBoxCheckedChanged.
 */
using DeliveryNoteWebService.Common;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class BulkMaterialDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        private DataTemplate CreateCommentItemTemplate()
        {
            // The factory overload calls CreateCommentItemView for each row it builds, so every
            // row gets its own controls and handler subscriptions.
            return new DataTemplate(CreateCommentItemView);
        }

        private object CreateCommentItemView()
        {
            var itemLayout = new TagAbleStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0d, 0d, 0d, 10d),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The "." path binds to the whole item rather than to one of its properties.
            itemLayout.Tag = new Binding(".");

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += OnCommentItemTabbed;
            itemLayout.GestureRecognizers.Add(tapGesture);

            var checkBox = new CheckBox
            {
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
            checkBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
            itemLayout.Children.Add(checkBox);

            var messageLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            messageLabel.SetBinding(Label.TextProperty, new Binding("Message"));
            // Only UWP, iOS and Android set a font size; other platforms keep the label's default.
            if (Device.RuntimePlatform == Device.UWP)
            {
                messageLabel.FontSize = 22d;
            }
            else if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                messageLabel.FontSize = 17d;
            }
            itemLayout.Children.Add(messageLabel);

            return itemLayout;
        }
    }
}

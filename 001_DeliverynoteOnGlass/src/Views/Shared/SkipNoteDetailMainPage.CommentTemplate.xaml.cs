/*
 * Builds the item template for the comment list on the skip note detail page: each row is a
 * horizontal layout holding a check box bound to IsSelected and a label bound to Message. Taps on
 * the row and check changes go to the page's handlers.
 */
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Views.Shared.Controls;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class SkipNoteDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        private DataTemplate CreateCommentItemTemplate()
        {
            // The factory lambda runs once per created row, so each row gets its own gesture
            // recognizer and its own handler subscriptions.
            return new DataTemplate(() =>
            {
                var itemLayout = new TagAbleStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The path "." refers to the row's whole data item rather than one of its
                // properties.
                itemLayout.Tag = new Binding(".");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnCommentItemTabbed;
                itemLayout.GestureRecognizers.Add(tapGesture);

                var checkBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center
                };
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
                // IsChecked is bound, so this handler can also fire when IsSelected changes on the
                // item, not only on user clicks.
                checkBox.CheckedChanged += OnCommentTemplateCheckBoxCheckedChanged;
                itemLayout.Children.Add(checkBox);

                var messageLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                // Platforms other than UWP, iOS and Android keep the label's default font size.
                if (Device.RuntimePlatform == Device.UWP)
                {
                    messageLabel.FontSize = 22;
                }
                else if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    messageLabel.FontSize = 17;
                }
                itemLayout.Children.Add(messageLabel);

                return itemLayout;
            });
        }
    }
}

using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A header with one back button, shown instead of the detail menu when changes are saved immediately.
    /// </summary>
    public class GoBackHeaderControl : ContentView
    {
        public GoBackHeaderControl()
        {
            var button = new Button { Text = "<", FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Start };
            button.SetDynamicResource(Button.BackgroundColorProperty, "SubHeaderBackgroundColor");
            button.SetDynamicResource(Button.TextColorProperty, "SecondaryTextFont");
            button.Clicked += (s, e) => GoBackTabbed?.Invoke(this, EventArgs.Empty);
            HeightRequest = 40;
            SetDynamicResource(BackgroundColorProperty, "SubHeaderBackgroundColor");
            Content = button;
        }

        public event EventHandler GoBackTabbed;
    }
}

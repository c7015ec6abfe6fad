/*
 * Adds a bindable selected-item background color to a list view cell, stored through the bindable
 * property system so XAML styles or bindings can set it.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class CustomViewCell : ViewCell
    { 
        /// <summary>
        /// This constant is also the registered property name, so change notifications for this
        /// property carry this exact string.
        /// </summary>
        public const string SELECTED_ITEM_BACKGROUND_COLOR = "SelectedItemBackgroundColor";

        public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(
            SELECTED_ITEM_BACKGROUND_COLOR,
            typeof(Color),
            typeof(CustomViewCell), 
            null);

        public Color SelectedItemBackgroundColor
        {
            get => (Color)GetValue(SelectedItemBackgroundColorProperty);
            set => SetValue(SelectedItemBackgroundColorProperty, value);
        }
    }
}

/*
 * Extends the platform time picker with three bindable settings: a minute interval, a rounding
 * behavior object and a 24-hour flag. They are stored through the bindable property system, so
 * XAML or bindings can set them. Nothing here reads them to change how the picker acts.
 */
using Xamarin.Forms;
using DeliverynoteOnGlass.AppBehaviors;

namespace DeliverynoteOnGlass.Controls
{
    public class CustomTimePicker : TimePicker
    {
        /// <summary>
        /// When unset, the value is 1.
        /// </summary>
        public static readonly BindableProperty IntervalInMinutesProperty = BindableProperty.Create(
            nameof(IntervalInMinutes), 
            typeof(int), 
            typeof(CustomTimePicker), 
            1);

        /// <summary>
        /// The default instance is built once, when this static field initializes, so every picker
        /// that never sets its own value gets that same object.
        /// </summary>
        public static readonly BindableProperty RoundTimesBehaviorProperty = BindableProperty.Create(
            nameof(RoundTimesBehavior), 
            typeof(RoundTimesBehavior), 
            typeof(CustomTimePicker), 
            new RoundTimesBehavior());

        /// <summary>
        /// Defaults to true, so the flag reads as a 24-hour clock unless set otherwise.
        /// </summary>
        public static readonly BindableProperty Is24HourProperty = BindableProperty.Create(
            nameof(Is24Hour), 
            typeof(bool), 
            typeof(CustomTimePicker), 
            true);

        public int IntervalInMinutes
        {
            get => (int)GetValue(IntervalInMinutesProperty);
            set => SetValue(IntervalInMinutesProperty, value);
        }

        public RoundTimesBehavior RoundTimesBehavior
        {
            get => (RoundTimesBehavior)GetValue(RoundTimesBehaviorProperty);
            set => SetValue(RoundTimesBehaviorProperty, value);
        }

        public bool Is24Hour
        {
            get => (bool)GetValue(Is24HourProperty);
            set => SetValue(Is24HourProperty, value);
        }
    }
}

/*
 * Replaces the time picker's native control with a read-only EditText that opens a
 * TimePickerDialog when clicked. The dialog is rebuilt whenever the element's Time or
 * IntervalInMinutes changes, so it opens at the current time. A picked time goes through the
 * element's RoundTimesBehavior when one is set, is written back to Element.Time, and is shown as
 * 24-hour or 12-hour text depending on Is24Hour.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using DeliverynoteOnGlass.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Text;
using DeliverynoteOnGlass.AppBehaviors;

namespace DeliverynoteOnGlass.Droid.CustomRenderers
{
    public class CustomTimePickerRenderer : TimePickerRenderer
    {
        /// <summary>
        /// The dialog keeps the hour and minute it was created with, so it is replaced rather than
        /// updated when the time changes.
        /// </summary>
        TimePickerDialog _timePickerDialog;
        RoundTimesBehavior _roundTimesBehavior;
        private readonly Context _context;

        public CustomTimePickerRenderer(Context context): base(context)
        {
            _context = context;
        }

        public CustomTimePicker ElementV2 => Element as CustomTimePicker;

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);

            // Initialize the native control and assign it to the Xamarin Forms Control
            if (_timePickerDialog == null)
            {
                UpdateTimePickerDialog();
            }

            // A null input type and no focus in touch mode keep the soft keyboard away, so the
            // time changes only through the dialog.
            var editText = new EditText(_context)
            {
                Focusable = true,
                FocusableInTouchMode = false,
                Clickable = false,
                InputType = InputTypes.Null
            };

            editText.Click += ShowTimePickerDialog;

            // The TimeSpan ticks become a DateTime on the first day, used only for formatting:
            // 14:05 shows as 14:05 in 24-hour mode, or otherwise as 02:05 followed by the
            // culture's PM designator.
            editText.Text = ElementV2.Is24Hour ? new DateTime(Element.Time.Ticks).ToString("HH:mm") : new DateTime(Element.Time.Ticks).ToString("hh:mm tt");
            editText.SetTextColor(ColorExtensions.ToAndroid(ElementV2.TextColor));

            SetNativeControl(editText);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CustomTimePicker.IntervalInMinutesProperty.PropertyName)
            {
                UpdateTimePickerDialog();
            }
            if (e.PropertyName == CustomTimePicker.TimeProperty.PropertyName)
            {
                UpdateTimePickerDialog();
            }
            if (e.PropertyName == CustomTimePicker.RoundTimesBehaviorProperty.PropertyName)
            {
                UpdateRoundTimeBehavior();
            }

            base.OnElementPropertyChanged(sender, e);
        }

        protected void UpdateTimePickerDialog()
        {
            _timePickerDialog = new TimePickerDialog(_context, UpdateDuration, Element.Time.Hours, Element.Time.Minutes, ElementV2.Is24Hour);
        }

        protected void UpdateRoundTimeBehavior()
        {
            _roundTimesBehavior = ElementV2.RoundTimesBehavior;
        }

        private void UpdateDuration(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            var minutes = e.Minute;
            var hours = e.HourOfDay;

            // The behavior is also fetched here because the property-changed notification only
            // arrives when the property changes after the renderer is attached.
            if (_roundTimesBehavior == null)
            {
                UpdateRoundTimeBehavior();
            }

            if (_roundTimesBehavior is not null)
            {
                var behaviorResults = _roundTimesBehavior.Execute(new TimeSpan(hours, minutes, 0));
                minutes = behaviorResults.Minutes;
                hours = behaviorResults.Hours;
            }

            // Assigning Time raises a property change that reaches OnElementPropertyChanged and
            // rebuilds the dialog at the new time.
            Element.Time = new TimeSpan(hours, minutes, 0);
            Control.Text = ElementV2.Is24Hour ? new DateTime(Element.Time.Ticks).ToString("HH:mm") : new DateTime(Element.Time.Ticks).ToString("hh:mm tt");
        }

        private void ShowTimePickerDialog(object sender, EventArgs ea)
        {
            _timePickerDialog.Show();
        }
    }
}

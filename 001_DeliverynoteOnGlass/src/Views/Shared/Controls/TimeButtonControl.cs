/*
 * Backs a XAML-compiled time button by exposing bindable properties that bindings can target: a
 * caption, a value, a command and a behavior value, plus time picker settings for minute interval,
 * rounding behavior and 24-hour mode. The first four default to two-way binding and each has a
 * change callback that writes the incoming value back onto the control. The picker settings are
 * one-way and have no callbacks. TimeFormat chooses a display pattern from the current culture's
 * language.
 */
using DeliverynoteOnGlass.AppBehaviors;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimeButtonControl
	{
		public TimeButtonControl()
		{
			// Loads the compiled XAML layout for this partial class, so it has to run before
			// anything uses elements declared there.
			InitializeComponent();
		}

		public static readonly BindableProperty ButtonCaptionProperty =
			BindableProperty.Create(
				propertyName: "ButtonCaption",
				returnType: typeof(string),
				defaultValue: string.Empty,
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: OnButtonCaptionChanged);

		public string ButtonCaption
		{
			get { return (string)GetValue(ButtonCaptionProperty); }
			set { SetValue(ButtonCaptionProperty, value); }
		}

		public static readonly BindableProperty ButtonValueProperty =
			BindableProperty.Create(
				propertyName: "ButtonValue",
				returnType: typeof(object),
				defaultValue: default(object),
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: OnButtonValueChanged);

		public object ButtonValue
		{
			get { return GetValue(ButtonValueProperty); }
			set { SetValue(ButtonValueProperty, value); }
		}

		public static readonly BindableProperty ButtonCommandProperty =
			BindableProperty.Create(
				propertyName: "ButtonCommand",
				returnType: typeof(Command),
				defaultValue: default(Command),
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: OnButtonCommandChanged);

		public Command ButtonCommand
		{
			get { return (Command)GetValue(ButtonCommandProperty); }
			set { SetValue(ButtonCommandProperty, value); }
		}

		public static readonly BindableProperty ButtonBehaviorValueProperty =
			BindableProperty.Create(
				propertyName: "ButtonBehaviorValue",
				returnType: typeof(object),
				defaultValue: default(object),
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.TwoWay,
				propertyChanged: OnButtonBehaviorValueChanged);

		public object ButtonBehaviorValue
		{
			get { return GetValue(ButtonBehaviorValueProperty); }
			set { SetValue(ButtonBehaviorValueProperty, value); }
		}

		public static readonly BindableProperty TimePickerIntervalInMinutesProperty =
			BindableProperty.Create(
				propertyName: "TimePickerIntervalInMinutes",
				returnType: typeof(int),
				defaultValue: 1,
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.OneWay);

		public int TimePickerIntervalInMinutes
		{
			get { return (int)GetValue(TimePickerIntervalInMinutesProperty); }
			set { SetValue(TimePickerIntervalInMinutesProperty, value); }
		}

		public static readonly BindableProperty TimePickerRoundTimesBehaviorProperty =
			BindableProperty.Create(
				propertyName: "TimePickerRoundTimesBehavior",
				returnType: typeof(RoundTimesBehavior),
				defaultValue: new RoundTimesBehavior(),
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.OneWay);

		public RoundTimesBehavior TimePickerRoundTimesBehavior
		{
			get { return (RoundTimesBehavior)GetValue(TimePickerRoundTimesBehaviorProperty); }
			set { SetValue(TimePickerRoundTimesBehaviorProperty, value); }
		}

		public static readonly BindableProperty TimePickerIs24HourProperty =
			BindableProperty.Create(
				propertyName: "TimePickerIs24Hour",
				returnType: typeof(bool),
				defaultValue: true,
				declaringType: typeof(TimeButtonControl),
				defaultBindingMode: BindingMode.OneWay);

		public bool TimePickerIs24Hour
		{
			get { return (bool)GetValue(TimePickerIs24HourProperty); }
			set { SetValue(TimePickerIs24HourProperty, value); }
		}

		private static void OnButtonCaptionChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// The callback is static and shared, so it first recovers the control instance, and
			// ignores any other bindable type.
			if (!(bindable is TimeButtonControl control))
			{
				return;
			}

			// The parameters are typed object, so this compares references: two separate string
			// instances with equal text still count as a change here.
			if (oldValue != newValue)
			{
				// Only strings are written back, so a null caption is not echoed onto the control.
				if (newValue is string textString)
				{
					control.ButtonCaption = textString;
				}
			}
		}

		private static void OnButtonValueChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is TimeButtonControl control))
			{
				return;
			}

			if (oldValue != newValue)
			{
				// Unlike caption and command, any new value, null included, is written back.
				control.ButtonValue = newValue;
			}
		}

		private static void OnButtonCommandChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is TimeButtonControl control))
			{
				return;
			}

			if (oldValue != newValue)
			{
				// A null or non-Command value is skipped, mirroring the caption callback.
				if (newValue is Command command)
				{
					control.ButtonCommand = command;
				}
			}
		}

		private static void OnButtonBehaviorValueChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is TimeButtonControl control))
			{
				return;
			}

			if (oldValue != newValue)
			{
				// Same unconditional write-back as ButtonValue.
				control.ButtonBehaviorValue = newValue;
			}
		}

		public string TimeFormat
		{
			get
			{
				// English cultures get a 12-hour pattern: with "en-US", 14:05 shows as "02:05 PM",
				// while "de-DE" falls through to "HH:mm" and shows "14:05".
				if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower() == "en")
				{
					return "hh:mm tt";
				}

				return "HH:mm";
			}
		}
	}
}

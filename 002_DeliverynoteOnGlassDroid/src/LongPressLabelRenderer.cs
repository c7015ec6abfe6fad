/*
 * Forwards finger-down on a LongPressLabel's native view to OnPressed and finger-up to OnReleased.
 */
using Android.Runtime;
using Android.Views;
using DeliverynoteOnGlass.Controls;
using Java.Lang;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DeliverynoteOnGlass.Droid
{
    [Obsolete]
    public class LongPressLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            var customLabel = e.NewElement as LongPressLabel;

            // A handler is added on every element change. For a plain Label, customLabel is null
            // and nothing is called, and actions other than down and up are ignored.
            Control.Touch += (sender, args) =>
            {
                if (args.Event.Action == MotionEventActions.Down)
                {
                    customLabel?.OnPressed();
                }
                else if (args.Event.Action == MotionEventActions.Up)
                {
                    customLabel?.OnReleased();
                }
            };
        }
    }
}

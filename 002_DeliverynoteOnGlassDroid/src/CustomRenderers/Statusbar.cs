/*
 * Sets the current activity's status bar color from a Xamarin.Forms color.
 */
using Such = Android.OS;
using Android.Graphics;
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;

namespace DeliverynoteOnGlass.Droid.CustomRenderers
{
    public class Statusbar : IStatusBarPlatformSpecific
    {
        public void SetStatusBarColor(Xamarin.Forms.Color color)
        {
            // Window.SetStatusBarColor exists only from API level 21, so older devices keep their
            // default status bar color.
            if ((int)Such.Build.VERSION.SdkInt >= 21)
            {
                Android.Graphics.Color androidColor = color.ToAndroid();
                CrossCurrentActivity.Current.Activity.Window.SetStatusBarColor(androidColor);
            }
        }
    }
}

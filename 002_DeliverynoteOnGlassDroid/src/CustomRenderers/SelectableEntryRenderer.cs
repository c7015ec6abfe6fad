/*
 * Applies to every Entry in the app. It limits input to digits and the current culture's decimal
 * separator, and selects all text on focus.
 */
using System.Globalization;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using DeliverynoteOnGlass.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(SelectableEntryRenderer))]
namespace DeliverynoteOnGlass.Droid.CustomRenderers
{
    public class SelectableEntryRenderer : EntryRenderer
    {
        public SelectableEntryRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Select-all is set only on the first attach, not when the element is swapped.
            if (e.OldElement == null)
            {
                // When the custom entry control has been attached to the page:
                Control.SetSelectAllOnFocus(true);
            }

            if (Control == null)
            {
                return;
            }

            // With a culture whose separator is a comma, the accepted characters are 1234567890
            // plus the comma, so signs and grouping separators are rejected.
            Control.KeyListener = DigitsKeyListener.GetInstance("1234567890" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            Control.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
        }
    }
}

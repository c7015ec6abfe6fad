/*
 * Shows an EntryPopup as a native alert dialog with a decimal-filtered number box. The button that
 * closed it and the entered text are passed back through the popup's OnPopupClosed.
 */
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Interfaces;
using static Android.Graphics.ImageDecoder;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Droid
{
    public class EntryPopupLoader: IEntryPopupLoader
    {
        public void ShowPopup(EntryPopup popup)
        {
            var alert = new AlertDialog.Builder(Forms.Context);
            var edit = new EditText(Forms.Context);
            edit.Text = popup.Text;
            edit.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned;
            edit.SetFilters(new IInputFilter[] { new DecimalFilter(2) });
            alert.SetView(edit);
            alert.SetTitle(popup.Title);

            // Buttons[0] becomes the positive button and Buttons[1] the negative one, so the popup
            // needs at least two labels. A dismissal without a button calls neither handler.
            alert.SetPositiveButton(popup.Buttons[0], (senderAlert, args) =>
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs() { Button = popup.Buttons[0], Text = edit.Text});
            });

            alert.SetNegativeButton(popup.Buttons[1], (senderAlert, args) =>
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs() { Button = popup.Buttons[1], Text = edit.Text });
            });

            var alertDialog = alert.Show();
            // The keyboard is forced visible only when the text box actually took focus and a
            // dialog was returned.
            if (edit.RequestFocus() && alertDialog != null)
            {
                alertDialog.Window?.SetSoftInputMode(SoftInput.StateAlwaysVisible);
            }
        }
    }
}

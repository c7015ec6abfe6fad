/*
 * A Label with Pressed and Released events that fire only when something calls OnPressed or
 * OnReleased; the label raises neither event itself.
 */
using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class LongPressLabel : Label
    {
        public event EventHandler Pressed;
        public event EventHandler Released;

        public virtual void OnPressed()
        {
            Pressed?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnReleased()
        {
            Released?.Invoke(this, EventArgs.Empty);
        }
    }
}

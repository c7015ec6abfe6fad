// Stand-in for OnScreenSizeMarkup.Forms: Markup.OnScreenSize picks a value by the device's screen size.
using System;
using Xamarin.Forms;

namespace OnScreenSizeMarkup.Forms
{
    public static class Markup
    {
        /// <summary>
        /// The value for the screen's diagonal in inches (160 scaled units an inch): below 4 extra small, below 5 small,
        /// below 7 medium, below 11 large, else extra large; the default when the size is zero.
        /// </summary>
        public static double OnScreenSize(double defaultSize, double extraSmall, double small, double medium, double large, double extraLarge)
        {
            var size = Device.Info.ScaledScreenSize;
            double inches = Math.Sqrt(size.Width * size.Width + size.Height * size.Height) / 160;
            return inches <= 0 ? defaultSize : inches < 4 ? extraSmall : inches < 5 ? small : inches < 7 ? medium : inches < 11 ? large : extraLarge;
        }
    }
}

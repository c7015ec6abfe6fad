/*
 * Event data for a swipe: the touch-down point and a navigation height.
 */
using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Args
{
    public class SwipeArgs : EventArgs
    {
        public Point DownTouchCoordinate { get; set; }
        public double NavigationHeight { get; set; }
    }
}

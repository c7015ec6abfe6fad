/*
 * A ContentView exposing four swipe-direction events. It detects no gestures itself: each public
 * On method raises the matching event with the given SwipeArgs, so recognition is left to whatever
 * calls them.
 */
using DeliverynoteOnGlass.Args;
using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class SwipeContainer : ContentView
    {
        public event EventHandler<SwipeArgs> SwipeDown;
        public event EventHandler<SwipeArgs> SwipeUp;
        public event EventHandler<SwipeArgs> SwipeLeft;
        public event EventHandler<SwipeArgs> SwipeRight;

        public void OnSwipeDown(SwipeArgs args) { SwipeDown?.Invoke(this, args); }
        public void OnSwipeUp(SwipeArgs args) { SwipeUp?.Invoke(this, args); }
        public void OnSwipeRight(SwipeArgs args) { SwipeRight?.Invoke(this, args); }
        public void OnSwipeLeft(SwipeArgs args) { SwipeLeft?.Invoke(this, args); }
    }
}

/*
 * Turns flings on a SwipeContainer into swipe callbacks. Every touch is fed to a GestureDetector
 * backed by CustomGestureListener, which records the last down position and classifies each fling
 * as up, down, left or right. While an element is attached, the renderer subscribes to those four
 * events. It forwards each one to the matching SwipeContainer method, together with the down
 * position and the system navigation bar height.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Content.Res.Resources;

namespace DeliverynoteOnGlass.Droid
{
    public class CustomSwipeRenderer : ViewRenderer
    {
        private readonly CustomGestureListener _listener;
        private readonly Android.Views.GestureDetector _detector;
        private readonly Android.Content.Context _context;

        public CustomSwipeRenderer(Android.Content.Context context) : base(context)
        {
            _listener = new CustomGestureListener();
            _detector = new Android.Views.GestureDetector(context, _listener);
            _context = context;

        }

        ~CustomSwipeRenderer()
        {
            _listener.OnSwipeDown -= HandleOnSwipeDown;
            _listener.OnSwipeUp -= HandleOnSwipeUp;
            _listener.OnSwipeRight -= HandleOnSwipeRight;
            _listener.OnSwipeLeft -= HandleOnSwipeLeft;
        }

        /// <summary>
        /// The detector sees every touch before children can consume it. Normal dispatch still runs
        /// so children keep working, but its result is ignored, and true is returned whenever a
        /// detector exists.
        /// </summary>
        public override bool DispatchTouchEvent(Android.Views.MotionEvent e)
        {

            if (_detector != null)
            {
                _detector.OnTouchEvent(e);

                base.DispatchTouchEvent(e);
                return true;
            }
            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// Base handling runs first, but the detector's result decides whether the touch counts as
        /// consumed.
        /// </summary>
        public override bool OnTouchEvent(Android.Views.MotionEvent ev)
        {
            base.OnTouchEvent(ev);
            if (_detector == null)
            {
                return false;
            }
            var result = _detector.OnTouchEvent(ev);
            return result;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs changedProperty)
        {
            base.OnElementPropertyChanged(sender, changedProperty);
        }

        /// <summary>
        /// A null NewElement means detaching, so the handlers are removed; a null OldElement means
        /// first attachment, so they are added. When one element replaces another, neither branch
        /// runs and the existing subscriptions stay.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<View> elementChangedEvent)

        {
            base.OnElementChanged(elementChangedEvent);

            if (elementChangedEvent.NewElement == null)
            {
                _listener.OnSwipeDown -= HandleOnSwipeDown;
                _listener.OnSwipeUp -= HandleOnSwipeUp;
                _listener.OnSwipeRight -= HandleOnSwipeRight;
                _listener.OnSwipeLeft -= HandleOnSwipeLeft;
            }

            if (elementChangedEvent.OldElement == null)
            {
                _listener.OnSwipeDown += HandleOnSwipeDown;
                _listener.OnSwipeUp += HandleOnSwipeUp;
                _listener.OnSwipeRight += HandleOnSwipeRight;
                _listener.OnSwipeLeft += HandleOnSwipeLeft;
            }
        }
        /// <summary>
        /// Each handler casts Element to SwipeContainer, so this renderer must only serve that
        /// control or the cast throws.
        /// </summary>
        private void HandleOnSwipeDown(object sender, EventArgs e)
        {
            ((SwipeContainer) Element).OnSwipeDown(GetSwipeArgs());
        }
        private void HandleOnSwipeUp(object sender, EventArgs e)
        {
            ((SwipeContainer)Element).OnSwipeUp(GetSwipeArgs());
        }
        private void HandleOnSwipeLeft(object sender, EventArgs e)
        {
            ((SwipeContainer) Element).OnSwipeLeft(GetSwipeArgs());
        }
        private void HandleOnSwipeRight(object sender, EventArgs e)
        {
            ((SwipeContainer) Element).OnSwipeRight(GetSwipeArgs());
        }

        /// <summary>
        /// LastDownPoint is in view pixels, taken from the most recent OnDown.
        /// </summary>
        private SwipeArgs GetSwipeArgs()
        {
            SwipeArgs swipeArgs = new SwipeArgs()
            {
                DownTouchCoordinate = _listener.LastDownPoint,
                NavigationHeight = GetNavBarHeight()
            };
            return swipeArgs;
        }

        /// <summary>
        /// If the platform resource is missing, its identifier is 0 and the height stays 0;
        /// otherwise the height is in pixels.
        /// </summary>
        private double GetNavBarHeight()
        {
            int result = 0;
            var resources = _context.Resources;
            var resourceId = resources?.GetIdentifier("navigation_bar_height", "dimen", "android");
            if (resourceId.HasValue && resourceId.Value > 0)
            {
                result = resources.GetDimensionPixelSize(resourceId.Value);
            }
            return result;
        }
    }

    /// <summary>
    /// OnDown returns true because a GestureDetector only reports a fling when the gesture's down
    /// event was accepted.
    /// </summary>
    public class CustomGestureListener : Android.Views.GestureDetector.SimpleOnGestureListener
    {
        public Android.Views.MotionEvent LastDownEvent { get; private set; }
        public event EventHandler OnSwipeDown;
        public event EventHandler OnSwipeUp;
        public event EventHandler OnSwipeLeft;
        public event EventHandler OnSwipeRight;
        public Point LastDownPoint { get; private set; } = Point.Zero;

        /// <summary>
        /// SWIPE_THRESHOLD is the minimum vertical travel and SWIPE_THRESHOLD_LEFT_RIGHT the
        /// minimum horizontal travel, both in pixels. SWIPE_VELOCITY_THRESHOLD is pixels per second
        /// on the relevant axis.
        /// </summary>
        private static readonly int SWIPE_THRESHOLD = 100;
        private static readonly double SWIPE_THRESHOLD_LEFT_RIGHT = 0.1;
        private static readonly int SWIPE_VELOCITY_THRESHOLD = 50;

        public override bool OnDown(Android.Views.MotionEvent e)
        {
            LastDownEvent = e;
            LastDownPoint = new Point(e.GetX(), e.GetY());
            return true;
        }

        public override bool OnFling(Android.Views.MotionEvent e1, Android.Views.MotionEvent e2, float velocityX, float velocityY)
        {
            // The start event can arrive null, so the stored down event stands in for it.
            if (e1 == null)
            {
                e1 = LastDownEvent;
            }

            var yDifference = e2.GetY() - e1.GetY();
            var xDifference = e2.GetX() - e1.GetX();
            // A fling counts as vertical when its sideways drift is under 100 pixels, and as
            // horizontal when its vertical drift is under 100 pixels. A short diagonal can pass
            // both tests and raise two events.
            bool isVerticalSwipe = Math.Abs(xDifference) < 100;
            bool isHorizontalSwipe = Math.Abs(yDifference) < 100;
            // Screen Y grows downward, so a finger moving down raises OnSwipeUp, and a finger
            // moving right raises OnSwipeLeft. For example, down at (200,300), up at (220,500)
            // with velocityY 800 gives yDifference 200 and xDifference 20. OnSwipeUp fires, and
            // the horizontal test fails because the vertical drift is 200.
            bool isSwipeToUp = yDifference > 0;
            bool isSwipeToRight = xDifference > 0;

            if (isVerticalSwipe && Math.Abs(yDifference) > SWIPE_THRESHOLD && Math.Abs(velocityY) > SWIPE_VELOCITY_THRESHOLD)
            {
                if (isSwipeToUp)
                    OnSwipeUp?.Invoke(this, null);
                else
                    OnSwipeDown?.Invoke(this, null);
            }

            if (isHorizontalSwipe && Math.Abs(xDifference) > SWIPE_THRESHOLD_LEFT_RIGHT && Math.Abs(velocityX) > SWIPE_VELOCITY_THRESHOLD)
            {
                if (isSwipeToRight)
                    OnSwipeLeft?.Invoke(this, null);
                else
                    OnSwipeRight?.Invoke(this, null);
            }

            return base.OnFling(e1, e2, velocityX, velocityY);
        }
    }
}

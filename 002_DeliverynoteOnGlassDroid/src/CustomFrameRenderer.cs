/*
 * Gives a RoundCornerFrame independent corner radii by setting them on its native GradientDrawable
 * background. This happens when the element is attached and again whenever its CornerRadius
 * changes.
 */
using Android.Content;
using Android.Graphics.Drawables;
using DeliverynoteOnGlass.Controls;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using AndroidColor = Android.Graphics.Color;

namespace DeliverynoteOnGlass.Droid
{
    internal class CustomFrameRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
    {
        public CustomFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            // Control must exist before its background can be changed, and a null NewElement means
            // the renderer is being detached.
            if (e.NewElement != null && Control != null)
            {
                UpdateCornerRadius();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == nameof(RoundCornerFrame.CornerRadius) ||
                e.PropertyName == nameof(RoundCornerFrame))
            {
                UpdateCornerRadius();
            }
        }

        private void UpdateCornerRadius()
        {
            // Only a GradientDrawable supports per-corner radii. Any other background, or an
            // element that isn't a RoundCornerFrame, is left unchanged.
            if (Control.Background is GradientDrawable background)
            {
                var roundCornerFrame = Element as RoundCornerFrame;
                var cornerRadius = roundCornerFrame?.CornerRadius;

                if (cornerRadius.HasValue)
                {
                    // Corner values are device-independent units, converted here to pixels for the
                    // screen density.
                    var topLeftCorner = Context.ToPixels(cornerRadius.Value.TopLeft);
                    var topRightCorner = Context.ToPixels(cornerRadius.Value.TopRight);
                    var bottomLeftCorner = Context.ToPixels(cornerRadius.Value.BottomLeft);
                    var bottomRightCorner = Context.ToPixels(cornerRadius.Value.BottomRight);

                    // SetCornerRadii takes x,y pairs in the order top-left, top-right,
                    // bottom-right, bottom-left, so each value is repeated. For example, top-left
                    // 8 and bottom-right 4 at density 2 give {16,16,0,0,8,8,0,0}.
                    var cornerRadii = new float[]
                    {
                        topLeftCorner, topLeftCorner,
                        topRightCorner, topRightCorner,
                        bottomRightCorner, bottomRightCorner,
                        bottomLeftCorner, bottomLeftCorner
                    };

                    background.SetCornerRadii(cornerRadii);
                }
            }
        }
    }
}

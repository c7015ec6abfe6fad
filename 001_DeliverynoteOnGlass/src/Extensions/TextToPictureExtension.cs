/*
 * Supports a tab control's swipe handling and renders signatures as PNG images. The swipe checks
 * look for popups, swipe views or signature pads under the touch-down point. To do this they
 * convert view positions and sizes into display pixels and sum the offsets up the parent chain.
 * The PNG helpers draw either the strokes of a signature pad or centred, word-wrapped text onto a
 * transparent bitmap, optionally hide the text in its pixels through SteganographyHelper, and
 * encode the result.
 */
using Xamarin.Forms;
using SkiaSharp;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using SignaturePad.Forms;
using Xamarin.Essentials;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;

namespace DeliverynoteOnGlass.Extensions
{
    public static class TextToPictureExtension
    {
        /// <summary>
        /// Returns the visibility of the first CustomOverlay child found, or false when there is
        /// none. Later overlays and swipeArgs are not consulted.
        /// </summary>
        public static bool IsSwipedOverPopup(this CustomTabControl tabView, SwipeArgs swipeArgs)
        {
            foreach (var overlay in tabView.GetChildren<CustomOverlay>().ToList())
            {
                return overlay.IsVisible;
            }
            return false;
        }

        public static bool IsSwipedOverSwipeView(this CustomTabControl tabView, SwipeArgs swipeArgs)
        {
            foreach (var view in tabView.GetChildren<SwipeView>().ToList())
            {
                // A null result means the child is not a View, and it is treated as no hit.
                var hit = view.IsSwipeHitsElement(swipeArgs.DownTouchCoordinate, swipeArgs.NavigationHeight);
                if (hit != null && hit.Value)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsSwipedOverSignaturePad(this CustomTabControl tabView, SwipeArgs swipeArgs)
        {
            foreach (var signature in tabView.GetChildren<SignaturePadView>().ToList())
            {
                var hit = signature.IsSwipeHitsElement(swipeArgs.DownTouchCoordinate, swipeArgs.NavigationHeight);
                if (hit != null && hit.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when element is not a View. Otherwise it tests the point against the view's
        /// rectangle in display pixels. The rectangle is shifted up by the scroll offset of the
        /// ScrollView that GetParent returns, and its bottom edge is extended by yCorrection.
        /// </summary>
        public static bool? IsSwipeHitsElement(this Xamarin.Forms.Element element, Point tapDownCoordinate, double yCorrection = 0)
        {
            if (!(element is View view))
            {
                return null;
            }

            double scrollViewOffset = 0;
            var scrollView = element.GetParent<ScrollView>();

            // Subtracting the vertical scroll makes the rectangle match where the view currently
            // appears on screen.
            if (scrollView != null)
            {
                scrollViewOffset = ToDisplayPixel(DeviceDisplay.MainDisplayInfo, scrollView.ScrollY);
            }

            double viewStartX = GetRealXCoordinate(DeviceDisplay.MainDisplayInfo, view);
            double viewStartY = GetRealYCoordinate(DeviceDisplay.MainDisplayInfo, view) - scrollViewOffset;
            int viewWidth = ToDisplayPixel(DeviceDisplay.MainDisplayInfo, view.Width);
            int viewHeight = ToDisplayPixel(DeviceDisplay.MainDisplayInfo, view.Height);
            double viewEndX = viewStartX + viewWidth;
            // yCorrection only lengthens the bottom edge. For example, at density 2 a height of
            // 100 with a correction of 50 gives a 300-pixel tall hit area; all four bounds are
            // inclusive.
            double viewEndY = viewStartY + viewHeight + ToDisplayPixel(DeviceDisplay.MainDisplayInfo, yCorrection);

            if (tapDownCoordinate.X >= viewStartX && tapDownCoordinate.X <= viewEndX &&
                tapDownCoordinate.Y >= viewStartY && tapDownCoordinate.Y <= viewEndY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// pxValue is in device-independent units. It is multiplied by density and rounded half up;
        /// for example, 10.3 at density 2.625 gives (int)(27.0375 + 0.5) = 27.
        /// </summary>
        public static int ToDisplayPixel(DisplayInfo mainDisplayInfo, double pxValue)
        {
            float density = (float)mainDisplayInfo.Density;

            return (int)(pxValue * density + 0.5);
        }

        /// <summary>
        /// Adds X and TranslationX of the view and of each View ancestor, rounding each to pixels
        /// separately, to give the absolute left edge. The walk stops at the first parent that is
        /// not a View, such as a Page.
        /// </summary>
        public static double GetRealXCoordinate(DisplayInfo mainDisplayInfo, View view)
        {
            float density = (float)mainDisplayInfo.Density;
            double realX = ToDisplayPixel(mainDisplayInfo, view.X) + ToDisplayPixel(mainDisplayInfo, view.TranslationX);
            View parent = view.Parent as View;

            while (parent != null)
            {
                realX += ToDisplayPixel(mainDisplayInfo, parent.X) + ToDisplayPixel(mainDisplayInfo, parent.TranslationX);
                parent = parent.Parent as View;
            }
            return realX;
        }

        /// <summary>
        /// Same walk as GetRealXCoordinate, using Y and TranslationY.
        /// </summary>
        public static double GetRealYCoordinate(DisplayInfo mainDisplayInfo, View view)
        {
            float density = (float)mainDisplayInfo.Density;
            double realY = ToDisplayPixel(mainDisplayInfo, view.Y) + ToDisplayPixel(mainDisplayInfo, view.TranslationY);
            View parent = view.Parent as View;

            while (parent != null)
            {
                realY += ToDisplayPixel(mainDisplayInfo, parent.Y) + ToDisplayPixel(mainDisplayInfo, parent.TranslationY);
                parent = parent.Parent as View;
            }
            return realY;
        }

        /// <summary>
        /// Draws the pad's strokes as black 4-pixel lines on a transparent bitmap sized to the pad
        /// in display pixels, and returns PNG bytes, or null if any step throws.
        /// </summary>
        public static byte[] ToPngByteArray(this SignaturePadView signaturePad)
        {
            try
            {
                var width = ToDisplayPixel(DeviceDisplay.MainDisplayInfo, signaturePad.Width);
                var height = ToDisplayPixel(DeviceDisplay.MainDisplayInfo, signaturePad.Height);
                SKImageInfo info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);

                SKBitmap skBitmap = new SKBitmap(width, height, info.ColorType, info.AlphaType);
                using (SKCanvas canvas = new SKCanvas(skBitmap))
                {
                    canvas.Clear(SKColors.Transparent);

                    foreach (var points in signaturePad.Strokes)
                    {
                        var current = points.ToList();
                        SKPoint previous = SKPoint.Empty;
                        SKPoint p = SKPoint.Empty;
                        var paint = new SKPaint
                        {
                            Style = SKPaintStyle.StrokeAndFill,
                            Color = SKColors.Black,
                            StrokeWidth = 4,
                            IsStroke = true
                        };
                        
                        // On iOS the stroke points are multiplied by the screen density to reach
                        // pixel coordinates; other platforms use them unscaled.
                        float DeviceScaling = 1;
                        
                        if(DeviceInfo.Platform.Equals(DevicePlatform.iOS))
                        {
                            DeviceScaling = (float)DeviceDisplay.MainDisplayInfo.Density;
                        }

                        for (int i = 0; i <= current.Count - 1; i++)
                        {
                            float x = (float)current[i].X * DeviceScaling;
                            float y = (float)current[i].Y * DeviceScaling;

                            if (i == 0)
                            {
                                previous = new SKPoint(x, y);
                            }
                            else
                            {
                                if (i % 2 == 0)
                                {
                                    float middlePointX = (float)current[i - 1].X * DeviceScaling;
                                    float middlePointY = (float)current[i - 1].Y * DeviceScaling;
                                    previous = new SKPoint(middlePointX, middlePointY);
                                }
                                p = new SKPoint(x, y);

                                canvas.DrawLine(previous, p, paint);
                            }
                        }
                    }
                }

                using SKImage skImage = SKImage.FromBitmap(skBitmap);
                using SKData skData = skImage.Encode(SKEncodedImageFormat.Png, 100);
                return skData.ToArray();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Null or empty text yields an empty array instead of a blank image. width and height are
        /// used as pixels directly, without the density conversion the signature pad overload
        /// applies.
        /// </summary>
        public static byte[] ToPngByteArray(this string text, float textSize, int width, int height, bool hideTextIntoImage = true)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Array.Empty<byte>();
            }

            SKImageInfo info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);

            SKBitmap skBitmap = new SKBitmap(width, height, info.ColorType, info.AlphaType);

            using (SKPaint textPaint = new SKPaint
            {
                TextSize = textSize,
                Typeface = SKTypeface.FromFamilyName("Segoe UI"),
                Style = SKPaintStyle.StrokeAndFill,
                Color = SKColors.Black,
                IsAntialias = true,
                StrokeWidth = 1,
                IsStroke = false
            })
            {
                var bounds = SKRect.Create(0, 0, width, height);

                using (SKCanvas canvas = new SKCanvas(skBitmap))
                {
                    canvas.Clear(SKColors.Transparent);
                    text.DrawText(canvas, bounds, textPaint);
                }
            }

            // Hiding runs after the text is drawn, so the drawing cannot overwrite the hidden
            // bits.
            if (hideTextIntoImage)
            {
                skBitmap = skBitmap.AddHiddenText(text);
            }
            using SKImage skImage = SKImage.FromBitmap(skBitmap);
            using SKData skData = skImage.Encode(SKEncodedImageFormat.Png, 100);
            return skData.ToArray();
        }

        /// <summary>
        /// Each line is centred horizontally. Vertically, the block starts half its height above
        /// the middle, and yText is advanced before each draw because canvas.DrawText positions
        /// text by its baseline. For example, 3 lines at textSize 20 give a lineHeight of 24 and a
        /// block of 72, so the first baseline is at MidY - 36 + 24.
        /// </summary>
        private static void DrawText(this string text, SKCanvas canvas, SKRect area, SKPaint paint)
        {
            var lineHeight = paint.TextSize * 1.2f;
            var lines = text.SplitLines(paint, area.Width);

            var textBounds = lines.Count() * lineHeight;
            float yText = area.MidY - textBounds / 2;

            foreach (var line in lines)
            {
                yText += lineHeight;
                var xText = area.MidX - line.Width / 2;

                canvas.DrawText(line.Value, xText, yText, paint);
            }
        }

        /// <summary>
        /// Splits the text on newlines first, then wraps each piece by words; the width of a space
        /// is measured once and reused.
        /// </summary>
        private static Line[] SplitLines(this string text, SKPaint paint, float maxWidth)
        {
            var spaceWidth = paint.MeasureText(" ");
            return
                (from substring in text.Split('\n')
                 from line in SplitLines(substring, spaceWidth, paint, maxWidth)
                 select line).ToArray();

            IEnumerable<Line> SplitLines(string line, float spaceWidth, SKPaint paint, float maxWidth)
            {
                var lines = new List<Line>();
                var words = line.Split(new[] { " " }, StringSplitOptions.None);

                var stringBuilder = new StringBuilder();
                float width = 0;

                foreach (var word in words)
                {
                    var textWidth = paint.MeasureText(word);
                    var fullWordWidth = textWidth + spaceWidth;
                    var lineFormat = word + " ";

                    // A word that would overflow starts a new line. The check ignores the word's
                    // trailing space, but the stored width includes it. If the first word alone is
                    // too wide, an empty line is emitted before it. A word wider than maxWidth is
                    // never broken and ends up on its own line.
                    if (width + textWidth > maxWidth)
                    {
                        lines.Add(new Line { Value = stringBuilder.ToString(), Width = width });
                        stringBuilder = new StringBuilder(lineFormat);
                        width = fullWordWidth;
                        continue;
                    }

                    stringBuilder.Append(lineFormat);
                    width += fullWordWidth;
                }
                // The last line is always added, so an empty piece between two newlines still
                // produces a line, holding a single space.
                lines.Add(new Line { Value = stringBuilder.ToString(), Width = width });

                return lines.ToArray();
            }
        }
    }

    /// <summary>
    /// Holds one wrapped line and its measured width, which DrawText uses to centre it.
    /// </summary>
    public class Line
    {
        public string Value { get; set; }

        public float Width { get; set; }
    }

}

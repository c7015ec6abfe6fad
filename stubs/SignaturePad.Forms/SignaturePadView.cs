// Stand-in for Xamarin.Controls.SignaturePad.Forms: SignaturePadView keeps the strokes the host draws and renders them with SkiaSharp;
// like the package's pad it shows a clear link while it has strokes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public class SignaturePadView : Grid
    {
        #region Bindable properties

        /// <summary>
        /// Of these properties only StrokeWidth is read, as the pen width and the padding of the
        /// image; the caption, prompt, signature line and every color are stored but never drawn,
        /// whereas the package's pad shows the caption, prompt and line in these colors.
        /// </summary>
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(SignaturePadView), 2f);
        public static readonly BindableProperty SignatureLineColorProperty = BindableProperty.Create(nameof(SignatureLineColor), typeof(Color), typeof(SignaturePadView), Color.Gray);
        public static readonly BindableProperty CaptionTextProperty = BindableProperty.Create(nameof(CaptionText), typeof(string), typeof(SignaturePadView));
        public static readonly BindableProperty CaptionTextColorProperty = BindableProperty.Create(nameof(CaptionTextColor), typeof(Color), typeof(SignaturePadView), Color.Gray);
        public static readonly BindableProperty PromptTextProperty = BindableProperty.Create(nameof(PromptText), typeof(string), typeof(SignaturePadView));
        public static readonly BindableProperty PromptTextColorProperty = BindableProperty.Create(nameof(PromptTextColor), typeof(Color), typeof(SignaturePadView), Color.Gray);
        public static readonly BindableProperty ClearTextColorProperty = BindableProperty.Create(nameof(ClearTextColor), typeof(Color), typeof(SignaturePadView), Color.Gray);

        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
        public Color SignatureLineColor { get => (Color)GetValue(SignatureLineColorProperty); set => SetValue(SignatureLineColorProperty, value); }
        public string CaptionText { get => (string)GetValue(CaptionTextProperty); set => SetValue(CaptionTextProperty, value); }
        public Color CaptionTextColor { get => (Color)GetValue(CaptionTextColorProperty); set => SetValue(CaptionTextColorProperty, value); }
        public string PromptText { get => (string)GetValue(PromptTextProperty); set => SetValue(PromptTextProperty, value); }
        public Color PromptTextColor { get => (Color)GetValue(PromptTextColorProperty); set => SetValue(PromptTextColorProperty, value); }
        public Color ClearTextColor { get => (Color)GetValue(ClearTextColorProperty); set => SetValue(ClearTextColorProperty, value); }

        #endregion

        private List<IEnumerable<Point>> _strokes = new List<IEnumerable<Point>>();
        /// <summary>
        /// The link's text is fixed, and ClearTextColor is never applied to it, unlike the package,
        /// where the clear label takes the pad's clear text and color.
        /// </summary>
        private readonly Label _clearLink = new Label { Text = "clear", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, IsVisible = false };

        /// <summary>Shows the package's clear link: visible while there are strokes, a tap clears the pad.</summary>
        public SignaturePadView()
        {
            _clearLink.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Clear) });
            Children.Add(_clearLink);
        }

        public event EventHandler Cleared;
        public event EventHandler StrokeCompleted;

        public IEnumerable<IEnumerable<Point>> Strokes
        {
            get => _strokes;
            set
            {
                _strokes = (value ?? Enumerable.Empty<IEnumerable<Point>>()).Select(s => (IEnumerable<Point>)s.ToList()).ToList();
                _clearLink.IsVisible = _strokes.Count > 0;
            }
        }

        /// <summary>All points of all strokes.</summary>
        public IEnumerable<Point> Points => _strokes.SelectMany(s => s);

        /// <summary>Appends a stroke as a finger would draw it.</summary>
        public void AddStroke(IEnumerable<Point> points)
        {
            _strokes.Add(points.ToList());
            _clearLink.IsVisible = true;
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes all strokes as the clear link does.</summary>
        public void Clear()
        {
            _strokes.Clear();
            _clearLink.IsVisible = false;
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, Color strokeColor, Color fillColor)
        {
            return GetImageStreamAsync(format, strokeColor, fillColor, true, true);
        }

        /// <summary>
        /// Null when there are no strokes. Cropped, the image spans the strokes' bounds; otherwise it spans the
        /// pad (or, before layout, the strokes from the origin). Drawn at scale 1, so the aspect ratio is always kept.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, Color strokeColor, Color fillColor, bool shouldCrop, bool keepAspectRatio)
        {
            var points = Points.ToList();
            if (points.Count == 0)
            {
                return Task.FromResult<Stream>(null);
            }

            float pad = StrokeWidth;
            float left = shouldCrop ? (float)points.Min(p => p.X) - pad : 0;
            float top = shouldCrop ? (float)points.Min(p => p.Y) - pad : 0;
            float right = !shouldCrop && Width > 0 ? (float)Width : (float)points.Max(p => p.X) + pad;
            float bottom = !shouldCrop && Height > 0 ? (float)Height : (float)points.Max(p => p.Y) + pad;

            using (var surface = SKSurface.Create(new SKImageInfo((int)Math.Ceiling(right - left), (int)Math.Ceiling(bottom - top))))
            using (var paint = new SKPaint { Color = ToSKColor(strokeColor), StrokeWidth = StrokeWidth, Style = SKPaintStyle.Stroke, StrokeCap = SKStrokeCap.Round, StrokeJoin = SKStrokeJoin.Round, IsAntialias = true })
            {
                var canvas = surface.Canvas;
                canvas.Clear(ToSKColor(fillColor));
                canvas.Translate(-left, -top);
                foreach (var stroke in _strokes)
                {
                    var skPoints = stroke.Select(p => new SKPoint((float)p.X, (float)p.Y)).ToArray();
                    canvas.DrawPoints(skPoints.Length == 1 ? SKPointMode.Points : SKPointMode.Polygon, skPoints, paint);
                }

                using (var image = surface.Snapshot())
                using (var data = image.Encode(format == SignatureImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 100))
                {
                    return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
                }
            }
        }

        private static SKColor ToSKColor(Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}

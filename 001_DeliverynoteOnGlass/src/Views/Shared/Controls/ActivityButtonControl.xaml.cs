/*
 * A reusable Xamarin.Forms button view that shows a caption, an optional value and a path-geometry
 * icon painted with its own brush. Each of these is a bindable property. Its static change
 * callback first checks that the target is this control and that the new value differs from the
 * old one. The value callback then raises a change notice for the derived HaveValue flag, so
 * bindings to that flag update along with the value. Taps are passed on to subscribers through the
 * ActivityTabbed event.
 */
using DeliverynoteOnGlass.Converters;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityButtonControl : ContentView
    {
        public static readonly BindableProperty ActivityButtonCaptionProperty =
            BindableProperty.Create(
                propertyName: "ActivityButtonCaption",
                returnType: typeof(string),
                declaringType: typeof(ActivityButtonControl),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnButtonCaptionChanged);

        public string ActivityButtonCaption
        {
            get { return (string)GetValue(ActivityButtonCaptionProperty); }
            set { SetValue(ActivityButtonCaptionProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so HaveValue starts out false until a non-empty value is set.
        /// </summary>
        public static readonly BindableProperty ActivityButtonValueProperty =
            BindableProperty.Create(
                    propertyName: "ActivityButtonValue",
                    returnType: typeof(string),
                    declaringType: typeof(ActivityButtonControl),
                    defaultValue: null,
                    defaultBindingMode: BindingMode.OneWay,
                    propertyChanged: OnButtonValueChanged);

        public string ActivityButtonValue
        {
            get { return (string)GetValue(ActivityButtonValueProperty); }
            set { SetValue(ActivityButtonValueProperty, value); }
        }


        /// <summary>
        /// Unlike caption and value, the icon geometry and its brush bind two-way by default.
        /// </summary>
        public static readonly BindableProperty ActivityButtonSvgDataProperty =
            BindableProperty.Create(
                propertyName: "ActivityButtonSvgData",
                returnType: typeof(Geometry),
                declaringType: typeof(ActivityButtonControl),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnButtonSvgDataChanged);

        /// <summary>
        /// The converter lets XAML give the icon as a path-markup string instead of building a
        /// Geometry object.
        /// </summary>
        [TypeConverter(typeof(PathGeometryConverter))]
        public Geometry ActivityButtonSvgData
        {
            get { return (Geometry)GetValue(ActivityButtonSvgDataProperty); }
            set { SetValue(ActivityButtonSvgDataProperty, value); }
        }


        public static readonly BindableProperty ActivityButtonSvgDataColorProperty =
            BindableProperty.Create(
                propertyName: "ActivityButtonSvgDataColor",
                returnType: typeof(Brush),
                declaringType: typeof(ActivityButtonControl),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnButtonSvgDataColorChanged);
        public Brush ActivityButtonSvgDataColor
        {
            get { return (Brush)GetValue(ActivityButtonSvgDataColorProperty); }
            set { SetValue(ActivityButtonSvgDataColorProperty, value); }
        }


        /// <summary>
        /// A plain computed property with no bindable backing; bindings see changes only because
        /// OnButtonValueChanged raises PropertyChanged for it. For example, null or "" gives false
        /// and "3" gives true.
        /// </summary>
        public bool HaveValue => !String.IsNullOrEmpty(ActivityButtonValue);


        public ActivityButtonControl()
        {
            InitializeComponent();
        }

        static void OnButtonCaptionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ActivityButtonControl buttonCtrl = bindable as ActivityButtonControl;
            if (buttonCtrl == null)
            {
                return;
            }

            // Both values are typed object, so this compares references rather than string
            // contents.
            if (oldValue != newValue)
            {
                // A null or non-string new value fails the pattern match and is not written back.
                if (newValue is string caption)
                    buttonCtrl.ActivityButtonCaption = caption;
            }
        }

        static void OnButtonValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ActivityButtonControl buttonCtrl = bindable as ActivityButtonControl;
            if (buttonCtrl == null)
            {
                return;
            }

            if (oldValue != newValue)
            {
                // Raised by name because HaveValue has no BindableProperty of its own to report
                // the change.
                buttonCtrl.OnPropertyChanged("HaveValue");
            }
        }

        static void OnButtonSvgDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ActivityButtonControl buttonCtrl = bindable as ActivityButtonControl;
            if (buttonCtrl == null)
            {
                return;
            }

            if (oldValue != newValue)
            {
                // Clearing the icon to null is not written back, since null fails this type test.
                if (newValue is Geometry svgData)
                    buttonCtrl.ActivityButtonSvgData = svgData;
            }
        }

        static void OnButtonSvgDataColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ActivityButtonControl buttonCtrl = bindable as ActivityButtonControl;
            if (buttonCtrl == null)
            {
                return;
            }

            if (oldValue != newValue)
            {
                // As with the geometry, a null brush is not written back here.
                if (newValue is Brush svgDataColor)
                    buttonCtrl.ActivityButtonSvgDataColor = svgDataColor;
            }
        }

        private void OnActivityTabbed(object sender, EventArgs args)
        {
            // The event is re-raised with this control as sender and empty args, so subscribers
            // never receive the original sender or its arguments. With no subscribers, the
            // null-conditional call does nothing.
            ActivityTabbed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ActivityTabbed;
    }
}

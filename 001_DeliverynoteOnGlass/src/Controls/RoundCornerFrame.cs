/*
 * A Frame whose base corner radius is forced to zero and whose CornerRadius is replaced by a
 * per-corner CornerRadius value stored in its own bindable property.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class RoundCornerFrame : Frame
    {
        public RoundCornerFrame()
        {
            // Zeroes the base Frame's single float radius, which the new property hides.
            base.CornerRadius = 0;
        }

        public new CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        public static new readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            propertyName: "RoundCornerFrame",
            returnType: typeof(CornerRadius),
            declaringType: typeof(DatePicker),
            defaultValue: null);
    }

}

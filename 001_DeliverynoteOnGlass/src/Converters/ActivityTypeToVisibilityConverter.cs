/*
 * Binding converter that returns true only when the bound ActivityTypes value equals the enum
 * member named by the string converter parameter. A non-enum value, or a null, empty or non-string
 * parameter, gives false, and ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using DeliveryNoteWebService.Common.Enums;

namespace DeliverynoteOnGlass.Converters
{
    public class ActivityTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ActivityTypes)
            {
                ActivityTypes activity = (ActivityTypes)value;

                if (parameter == null)
                {
                    return false;
                }
                else
                {
                    var str = parameter as string;
                    if (str != null)
                    {
                        if (string.IsNullOrEmpty(str))
                        {
                            return false;
                        }

                        // Enum.Parse is case-sensitive here and throws ArgumentException for text
                        // that is neither a member name nor a number, such as a misspelled
                        // parameter.
                        var activityType = (ActivityTypes) Enum.Parse(typeof(ActivityTypes), str);

                        return activity == activityType;
                    }
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}

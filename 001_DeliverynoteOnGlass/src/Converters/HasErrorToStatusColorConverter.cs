namespace DeliverynoteOnGlass.Converters
{
    public class HasErrorToStatusColorConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A note with an error is coloured ActionDeleteColor (red), otherwise PrimaryTextColor.
        /// </summary>
        protected override object Convert(bool value)
        {
            return ThemeColor(value ? "ActionDeleteColor" : "PrimaryTextColor");
        }
    }
}

namespace DeliverynoteOnGlass.Converters
{
    public class IsRoutedToStatusColorConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A routed note is coloured ArrivedColor, otherwise PrimaryTextColor.
        /// </summary>
        protected override object Convert(bool value)
        {
            return ThemeColor(value ? "ArrivedColor" : "PrimaryTextColor");
        }
    }
}

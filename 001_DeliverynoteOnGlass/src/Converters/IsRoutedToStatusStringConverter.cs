namespace DeliverynoteOnGlass.Converters
{
    public class IsRoutedToStatusStringConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A routed (sent) note shows the text "Saved", otherwise "Active".
        /// </summary>
        protected override object Convert(bool value)
        {
            return Text(value ? "Saved" : "Active");
        }
    }
}

namespace DeliverynoteOnGlass.Converters
{
    public class HasErrorToStatusStringConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A note with an error shows the text "Error", otherwise "OK".
        /// </summary>
        protected override object Convert(bool value)
        {
            return Text(value ? "Error" : "OK");
        }
    }
}

namespace DeliverynoteOnGlass.Converters
{
    public class SignatureDoneToStatusStringConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A signed note shows the text "Done", otherwise "Please sign".
        /// </summary>
        protected override object Convert(bool value)
        {
            return Text(value ? "Done" : "Pleasesign");
        }
    }
}

namespace DeliverynoteOnGlass.Converters
{
    public class SignatureDoneToStatusColorConverter : BoolToStatusConverterBase
    {
        /// <summary>
        /// A signed note is coloured SignedColor, otherwise NotSignedColor.
        /// </summary>
        protected override object Convert(bool value)
        {
            return ThemeColor(value ? "SignedColor" : "NotSignedColor");
        }
    }
}

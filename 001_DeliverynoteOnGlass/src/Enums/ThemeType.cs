namespace DeliverynoteOnGlass.Enums
{
    public enum ThemeType
    {
        /// <summary>
        /// Fenronix is 0, the default value of the enum.
        /// </summary>
        Fenronix = 0,
        Light = 1
    }
}

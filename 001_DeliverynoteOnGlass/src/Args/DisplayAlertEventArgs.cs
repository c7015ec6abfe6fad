/*
 * Immutable alert data: the constructor sets the title, message and button caption once.
 */
namespace DeliverynoteOnGlass.Args
{
    public class DisplayAlertEventArgs
    {
        /// <summary>
        /// LogOut stays false unless a caller passes true.
        /// </summary>
        public DisplayAlertEventArgs(string title, string message, string buttonCaption, bool logOut = false)
        {
            this.LogOut = logOut;
            this.Title = title;
            this.Message = message;
            this.ButtonCaption = buttonCaption;
        }

        public bool LogOut { get; }

        public string Title { get; }

        public string Message { get; }

        public string ButtonCaption { get; }
    }
}

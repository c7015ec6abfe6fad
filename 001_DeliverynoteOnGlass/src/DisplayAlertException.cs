/*
 * Exception that carries an alert's title and button caption, keeps the message as its Message,
 * and has a LogOut flag that defaults to false.
 */
using System;

namespace DeliverynoteOnGlass
{
    public class DisplayAlertException : Exception
    {
        public DisplayAlertException(string title, string message, string buttonCaption, bool logOut = false)
            : base(message)
        {
            LogOut = logOut;
            Title = title;
            ButtonCaption = buttonCaption;
        }

        public bool LogOut { get; }

        public string Title { get; }

        public string ButtonCaption { get; }
    }
}

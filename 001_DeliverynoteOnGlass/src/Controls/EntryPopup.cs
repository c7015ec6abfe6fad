using System;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// A dialog with one entry field; the platform's IEntryPopupLoader shows it and reports the pressed button.
    /// </summary>
    public class EntryPopup
    {
        public EntryPopup(string title, string text, string[] buttons)
        {
            Title = title;
            Text = text;
            Buttons = buttons;
        }

        public event EventHandler<EntryPopupClosedArgs> PopupClosed;

        public string Title { get; set; }

        public string Text { get; set; }

        public string[] Buttons { get; set; }

        public void OnPopupClosed(EntryPopupClosedArgs args)
        {
            PopupClosed?.Invoke(this, args);
        }

        public void Show()
        {
            DependencyService.Get<IEntryPopupLoader>().ShowPopup(this);
        }
    }
}

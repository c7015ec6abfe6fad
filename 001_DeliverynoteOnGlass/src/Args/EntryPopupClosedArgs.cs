/*
 * Event data pairing an entry's text with a button string, both settable.
 */
using System;

namespace DeliverynoteOnGlass.Args
{
    public class EntryPopupClosedArgs:EventArgs
    {
        public string Text { get; set; }
        public string Button { get; set; }
    }
}

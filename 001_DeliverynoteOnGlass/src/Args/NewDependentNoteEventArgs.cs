/*
 * Event data linking a LocalNote to the integer id of a master note.
 */
using DeliverynoteOnGlass.Model;
using System;

namespace DeliverynoteOnGlass.Args
{
    public class NewDependentNoteEventArgs : EventArgs
    {
        public LocalNote ConcreteNote { get; set; }
        public int MasterNoteId { get; set; }
    }
}

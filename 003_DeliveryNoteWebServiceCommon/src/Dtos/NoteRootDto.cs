/*
 * A minimal note holding only an Id; its Parse<T> always throws NotSupportedException.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;

    using DeliveryNoteWebService.Common.Enums;

    public class NoteRootDto : INoteRootDto
    {
        public int Id { get; set; }

        public T Parse<T>()
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Base for persisted rows: a virtual Id that subclasses override to map their own key column, and
 * created and modified dates that are mirrored into offset properties.
 */
using System;

namespace DeliveryNoteWebService.Common.Entities
{
    public abstract class Entity : BaseEntity, IEntity
    {
        private DateTime? _createdDate;

        private DateTime? _modifiedDate;

        public virtual int Id { get; set; }

        public DateTime? CreatedDate
        {
            get => _createdDate;

            set
            {
                _createdDate = value;
                // Uses the implicit DateTime to DateTimeOffset conversion: a UTC value gets
                // +00:00, a local or unspecified one the machine's local offset; ModifiedDate
                // works the same way, and setting an offset directly leaves the DateTime
                // unchanged.
                CreatedDateOffset = value;
            }
        }

        public DateTime? ModifiedDate
        {
            get => _modifiedDate;

            set
            {
                _modifiedDate = value;
                ModifiedDateOffset = value;
            }
        }

        public DateTimeOffset? CreatedDateOffset { get; set; }

        public DateTimeOffset? ModifiedDateOffset { get; set; }
    }
}

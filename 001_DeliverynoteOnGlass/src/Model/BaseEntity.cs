/*
 * Abstract base that gives derived SQLite entities an overridable, non-incrementing primary key.
 */
namespace DeliverynoteOnGlass.Model
{
    using SQLite;

    public abstract class BaseEntity
    {
        [PrimaryKey]
        public virtual int Id { get; set; }
    }

}

/*
 * Empty abstract root of the entity hierarchy; only subclasses can construct it.
 */
namespace DeliveryNoteWebService.Common.Entities
{
    public abstract class BaseEntity
    {
        protected BaseEntity()
        {
        }
    }
}

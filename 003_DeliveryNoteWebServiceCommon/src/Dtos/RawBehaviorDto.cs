/*
 * A named behavior of a tenant, with its payload kept as a string.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class RawBehaviorDto
    {
        public string Name { get; set; }

        public string TenantName { get; set; }

        public string PayLoad { get; set; }
    }
}

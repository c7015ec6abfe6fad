/*
 * Adds a row id and a tenant name to the raw behaviour data.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class AppBehaviourDto : RawBehaviorDto
    {
        public int Id { get; set; }

        public string TenantName { get; set; }
    }
}

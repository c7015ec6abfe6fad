/*
 * Per-tenant settings: customer system id, plant number, a boolean flag, and a UseStatusEnum (not
 * in use, live or test) for each of four note kinds.
 */
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Dtos {
  public class TenantDto {
    public string CustomerSystemId { get; set; }
    public string PlantNo { get; set; }
    public bool UseFenronixTrucker { get; set; }
    public UseStatusEnum ConcreteDeliveryNotes { get; set; }
    public UseStatusEnum PumpDeliveryNotes { get; set; }
    public UseStatusEnum RegieDeliveryNotes { get; set; }
    public UseStatusEnum GravelDeliveryNotes { get; set; }
  }
}

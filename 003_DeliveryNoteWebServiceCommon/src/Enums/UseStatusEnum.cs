/*
 * Use status: not in use 0, live 1, test 2; TenantDto holds one per note kind.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum UseStatusEnum {
    Not_In_Use = 0, // Value = 0
    Live = 1,       // Value = 1
    Test = 2,       // Value = 2
  }
}

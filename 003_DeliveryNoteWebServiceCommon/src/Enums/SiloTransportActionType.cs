/*
 * Silo transport actions numbered 0 to 7, with None as 0.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum SiloTransportActionType {
    None = 0,
    InstallOnSite = 1,
    PlantTransfer = 2,
    BlowIn = 3,
    Collect = 4,
    ChangeSite = 5,
    Reposition = 6,
    ReturnWeighingByBlowingIn = 7,
  }
}

/*
 * Mutation kinds; there is no zero member, so default(EntityMutation) matches neither.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum EntityMutation {
    Update = 1,
    Delete = 2,
  }
}

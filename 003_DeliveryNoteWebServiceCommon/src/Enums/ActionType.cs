/*
 * Protobuf contract enum of change kinds: Insert 0, Update 1, Delete 2, MarkedPumpingWorkDone 3.
 */
using ProtoBuf;

namespace DeliveryNoteWebService.Common.Enums {
  [ProtoContract]
  public enum ActionType {
    Insert,
    Update,
    Delete,
    MarkedPumpingWorkDone = 3,
  }
}

/*
 * DeliveryNoteType lists numbered note kinds with gaps, such as MarkNoteToDelete = 89.
 * DeliveryNoteTypeFlag gives each of nine kinds its own power-of-two bit, so Concrete | Pump makes
 * 9.
 */
using System;

namespace DeliveryNoteWebService.Common.Enums {
  [Flags]
  public enum DeliveryNoteType {
    Concrete = 0,
    Mortar = 1,
    Gravel = 2,
    Pump = 5,
    HourlyPaidTaskDelivery = 6,
    Silo = 7,
    Skip = 8,
    MarkNoteToDelete = 89,
    Summary = 9,
    Collection = 13,
    ConcretePlantExit = 18,
    DosageMachineService = 22,
    FreeText = 23,
  }

  [Flags]
  public enum DeliveryNoteTypeFlag {
    Concrete = 1,
    Mortar = 2,
    Gravel = 4,
    Pump = 8,
    HourlyPaidTaskDelivery = 16,
    Silo = 32,
    Skip = 64,
    REGIEBON_MATERIAL = 128,
    REGIEBON_VERBUND = 256,
  }
}

using System;

namespace DeliveryNoteWebService.Common.Enums {
  /// <summary>
  /// Marked Flags, yet values are plain codes, not bits: Pump (5) equals Mortar | 4. Do not combine
  /// them.
  /// </summary>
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
    AcceptanceProposal = 10,
    Add = 11,
    AddOnNote = 12,
    Collection = 13,
    CollectionOrder = 14,
    Completion = 15,
    ConcreteClearing = 16,
    ConcretePlantEntry = 17,
    ConcretePlantExit = 18,
    Damage = 19,
    DelayWaitingAndReturnService = 20,
    DeliveryWithInstallation = 21,
    DosageMachineService = 22,
    FreeText = 23,
    Fueling = 24,
    Inventory = 25,
    Maintenance = 26,
    MountingProposalExternal = 27,
    NothingToDeliver = 28,
    Product = 29,
    ProofOfDelivery = 30,
    ProofOfPickUp = 31,
    PumpService = 32,
    RemoveAdditionalWater = 33,
    ReturnDeliveryClean = 34,
    ReturnNote = 35,
    Task = 36,
    TownshipReturns = 37,
    Undelivered = 38,
  }

  /// <summary>
  /// True bit values, one bit per type, so several types can be combined in one mask.
  /// </summary>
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

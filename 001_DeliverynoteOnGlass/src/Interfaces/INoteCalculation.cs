/*
 * Read-only figures for concrete delivery notes: delivered, installed and arrival calculations,
 * plus percent and quantity pairs for installed, arrived, produced and missing. Every figure is a
 * nullable double, so an implementation can report no value.
 */
using DeliverynoteOnGlass.Model;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface INoteCalculation
    {
        double? ConcreteDeliveryNotesDeliveredCalculation { get; }
        double? ConcreteDeliveryNotesInstalledCalculation { get; }
        double? ConcreteDeliveryNotesArrivalCalculation { get; }
        double? ConcreteNotesInstalledPercent { get; }
        double? ConcreteNotesInstalledQuantity{ get; }
        double? ConcreteNotesArrivedPercent { get; }
        double? ConcreteNotesArrivedQuantity{ get; }
        double? ConcreteNotesProducedPercent { get; }
        double? ConcreteNotesProducedQuantity { get; }
        double? ConcreteNotesMissingPercent { get; }
        double? ConcreteNotesMissingQuantity { get; }
    }
}

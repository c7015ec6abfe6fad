/*
 * A summary row for listing delivery notes: identity with customer system and company, quantity,
 * specification, vehicle, addresses, driver, signature states, done flag and raw behaviors. It
 * carries no signature bytes, only one SignatureStatus each for operator, driver and customer.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System.Collections.Generic;
    using DeliveryNoteWebService.Common.Enums;

    public class DeliveryNoteListDto
    {
        public int Id { get; set; }
        public string No { get; set; }
        public string CustomerSystemId { get; set; }
        public string CompanyNo { get; set; }

        /// <summary>
        /// An enum naming the note kind, of the same type as DeliveryNoteRootDto.NoteType.
        /// </summary>
        public DeliveryNoteType DeliveryNoteType { get; set; }
        /// <summary>
        /// Nullable, so a note without a quantity or unit shows null rather than 0.
        /// </summary>
        public double? DeliveryQuantity { get; set; }
        public QuantityUnit? QuantityUnit { get; set; }

        public string ConcreteSpecificationNo { get; set; }
        public string ConcreteSpecificationName { get; set; }
        public string VehicleLicenseNumber { get; set; }
        public string VehicleNo { get; set; }
        public string VehicleTypeNo { get; set; }
        public string VehicleTypeName { get; set; }

        public string ConstructionSiteAddressLine1 { get; set; }
        public string ConstructionSiteAddressLine2 { get; set; }
        public string CustomerAddressLine1 { get; set; }
        public string CustomerAddressLine2 { get; set; }

        public string DriverName { get; set; }

        public SignatureStatus OperatorSignatureStatus { get; set; }

        public SignatureStatus DriverSignatureStatus { get; set; }

        public SignatureStatus CustomerSignatureStatus { get; set; }

        /// <summary>
        /// The roles attached to this note; null unless assigned.
        /// </summary>
        public List<SignatureRole> UserRolesForThisDeliveryNote { get; set; }

        public bool IsMarkedAsDone { get; set; }

        /// <summary>
        /// The count of notes depending on this one, as a plain int, so it is 0 when unset.
        /// </summary>
        public int DependingNoteCount { get; set; }

        public string ProductionOrderDeliveryNoteText { get; set; }

        /// <summary>
        /// The behaviors of the product
        /// </summary>
        public List<RawBehaviorDto> Behaviors { get; set; }
    }
}

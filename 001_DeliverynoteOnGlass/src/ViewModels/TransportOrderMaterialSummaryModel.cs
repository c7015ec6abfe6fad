/*
 * Flat view model holding a transport order's quantities, delivery note, time window and status
 * flags.
 */
using DeliveryNoteWebService.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeliverynoteOnGlass.ViewModels
{
    public class TransportOrderMaterialSummaryModel
    {
        public int TransportOrderQuantity { get; set; }
        public double TransportDeliveryOrderQuantity { get; set; }
        public string DeliveryNoteNumber { get; set; }
        public int DeliveryNoteId { get; set; }
        public DateTime OrderFrom { get; set; }
        public DateTime OrderTil { get; set; }
        public bool HaveInfo { get; set; }
        public bool HavePriceSupplements { get; set; }
        public bool HaveRecipientSignature { get; set; }
        public string SortMaterialName { get; set; }
        public string UnloadingPointText { get; set; }

        public List<string> MandatoryMissingTexts { get; set; }
        /// <summary>
        /// Derived from MandatoryMissingTexts, which must be set before this is read: an empty list
        /// gives false, and one entry gives true.
        /// </summary>
        public bool HaveMissingFields
        {
            get
            {
                return MandatoryMissingTexts.Any();
            }
        }
        /// <summary>
        /// Nullable, so a note may have no unit at all.
        /// </summary>
        public QuantityUnit? NoteQuantityUnit { get; set; }
    }
}

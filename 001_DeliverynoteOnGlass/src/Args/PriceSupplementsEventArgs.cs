/*
 * Event data for a price supplement template and its quantity, with an optional material and
 * foreign delivery note number; instances are built only through the static factories.
 */
using DeliverynoteOnGlass.Model;
using System;

namespace DeliverynoteOnGlass.Args
{
    public class PriceSupplementsEventArgs: EventArgs
    {
        private PriceSupplementsEventArgs() { }

        public PriceSupplementTemplate PriceSupplement { get; private set; }
        public double Quantity { get; private set; }
        public string Material { get; private set; }
        public string ForeignDeliverNoteNumber { get; private set; }

        /// <summary>
        /// This overload leaves Material and ForeignDeliverNoteNumber null.
        /// </summary>
        public static PriceSupplementsEventArgs Create(PriceSupplementTemplate priceSupplement, double quantity)
            => new PriceSupplementsEventArgs() { PriceSupplement = priceSupplement, Quantity = quantity };

        /// <summary>
        /// Sets all four values at once; nothing can change them later.
        /// </summary>
        public static PriceSupplementsEventArgs Create(PriceSupplementTemplate priceSupplement, double quantity, string material, string foreignDeliverNoteNumber)
            => new PriceSupplementsEventArgs() { PriceSupplement = priceSupplement, Quantity = quantity, Material = material, ForeignDeliverNoteNumber = foreignDeliverNoteNumber };
    }
}

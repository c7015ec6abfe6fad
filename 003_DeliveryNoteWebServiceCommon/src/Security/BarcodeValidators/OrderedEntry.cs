/*
 * Pairs a field name with its position; SimpleBarcodeGenerator sorts by OrderNumber to fix segment
 * order.
 */
namespace DeliveryNoteWebService.Common.Security.BarcodeValidators
{
    public class OrderedEntry
    {
        public OrderedEntry(int orderNumber, string fieldName)
        {
            this.OrderNumber = orderNumber;
            this.FieldName = fieldName;
        }

        public int OrderNumber { get; set; }
        public string FieldName { get; set; }
    }
}

/*
 * One material entry in the cement, additive or admixture lists: its type, name, producer and a
 * SetValueRowUnit.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using DeliveryNoteWebService.Common.Enums;

    public class DeliveryNoteMaterialDto
    {
        public MaterialType MaterialType { get; set; }

        public string MaterialName { get; set; }

        public string MaterialProducerName { get; set; }

        public SetValueRowUnit SetValueRowUnit { get; set; }
    }
}

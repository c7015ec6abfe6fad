/*
 * Bulk material delivery note: extends the common note root with net, tare and gross weights,
 * weighing and concrete references, and plant and factory identifiers.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class BulkMaterialNoteDto : DeliveryNoteRootDto, INoteRootDto
    {
        public double Nettoweight { get; set; }

        public double Taraweight { get; set; }

        public double Bruttoweight { get; set; }

        public string WeighingreferenceNo { get; set; }

        public string ConcreteSpecificationNo { get; set; }

        public string CompressionStrengthClass { get; set; }

        /// <summary>Siemens Factory Nr.</summary>
        public string PlantNo { get; set; }

        /// <summary>eBau Factory Nr.</summary>
        public string FactoryNo { get; set; }

        /// <summary>eBau Factory Description, taken from deliverynote xml</summary>
        public string FactoryName { get; set; }

        /// <summary>
        /// Casts this note to T through object; T must be this class, a base class or an
        /// implemented interface, otherwise the cast throws InvalidCastException, e.g.
        /// Parse&lt;string&gt;().
        /// </summary>
        public T Parse<T>()
        {
            return (T) (object) this;
        }
    }
}

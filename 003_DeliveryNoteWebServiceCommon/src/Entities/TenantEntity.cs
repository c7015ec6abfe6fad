/*
 * Stores one tenant's identifiers, a usage status for each delivery note kind, and a JSON column
 * of extra settings. The TenantExpando property parses that JSON on first read and caches the
 * result; assigning it writes the JSON back.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DeliveryNoteWebService.Common.Enums;
using DeliveryNoteWebService.Common.ExpandoObjects;
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.Entities
{
    public class TenantEntity: Entity
    {
        /// <summary>
        /// Cache for the parsed Expando; filled on the first get or by the setter.
        /// </summary>
        private TenantExpando? _tenantExpando;

        [MaxLength(50)]
        public string CustomerSystemId { get; set; }
        
        [MaxLength(50)]
        public string? TruckerUnitNo { get; set; }

        [MaxLength(50)]
        public string? TenantName { get; set; }

        [MaxLength(50)]
        public string? FenronixInternalNo { get; set; }
        
        [MaxLength(256)]
        public string? Description { get; set; }

        public bool UseFenronixTrucker { get; set; }

        public UseStatusEnum ConcreteDeliveryNotes { get; set; }

        public UseStatusEnum PumpDeliveryNotes { get; set; }

        public UseStatusEnum RegieDeliveryNotes { get; set; }

        public UseStatusEnum GravelDeliveryNotes { get; set; }

        public UseStatusEnum SiloDeliveryNotes { get; set; }

        public string Expando { get; set; }

        [NotMapped]
        public TenantExpando TenantExpando
        {
            get
            {
                // An empty column is filled with the JSON of a default TenantExpando, so merely
                // reading the property changes the persisted Expando value.
                if (string.IsNullOrEmpty(Expando))
                {
                    Expando = JsonConvert.SerializeObject(new TenantExpando());
                }

                // Parsed only once; a later direct change to Expando does not refresh this cached
                // object, and edits to the returned object reach Expando only when it is assigned
                // back.
                if (_tenantExpando == null)
                {
                    _tenantExpando = JsonConvert.DeserializeObject(Expando, typeof(TenantExpando)) as TenantExpando;
                }

                return _tenantExpando;
            }

            set
            {
                Expando = JsonConvert.SerializeObject(value);
                _tenantExpando = value;
            }
        }
    }
}

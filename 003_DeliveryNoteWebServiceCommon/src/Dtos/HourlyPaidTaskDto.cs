/*
 * An hourly-paid task note built on DeliveryNoteRootDto, adding vehicle type and working time.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;

    public class HourlyPaidTaskDto : DeliveryNoteRootDto, INoteRootDto
    {
        /// <summary>
        /// Hides the inherited OrderConstructionSiteTime pair, so a base-typed reference sees
        /// separate values.
        /// </summary>
        public DateTime OrderConstructionSiteTime { get; set; }

        public DateTime OrderConstructionSiteTimeEnd { get; set; }

        public string VehicleTypeNo { get; set; }

        public string VehicleTypeName { get; set; }

        public DateTime WorkingTime { get; set; }

        public T Parse<T>()
        {
            return (T)(object)this;
        }
    }
}

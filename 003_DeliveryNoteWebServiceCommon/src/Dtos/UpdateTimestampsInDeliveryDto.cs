/*
 * Has the same twelve properties as UpdateDateTimesInDeliveryNoteDto, but every time field,
 * arrival and discharge included, is a TimeSpan instead of a DateTimeOffset. Values therefore
 * carry a span of time rather than an absolute moment with an offset.
 */
using System;

namespace DeliveryNoteWebService.Common.Dtos {
  public class UpdateTimestampsInDeliveryDto {
    /// <summary>
    /// Sets seven of the twelve properties from its arguments, in a different order than they are
    /// listed. PumpSetupDateTimeBegin, PumpDismantlinglDateTimeBegin,
    /// ConstructionSiteDepatureDateTime, PumpDuration and DeliveryQuantity keep null until set
    /// separately.
    /// </summary>
    public UpdateTimestampsInDeliveryDto(TimeSpan? argConstructionSiteArrivalDateTime, TimeSpan? argConstructionSiteDischargingDateTimeBegin, TimeSpan? argConstructionSiteDischargingDateTimeEnd, TimeSpan? argConstructionSiteWaitingForDischargingDateTime, TimeSpan? argConstructionSiteIdleTime, int? argAdditionalWaterOnSite, double? returnConcreteQuantity) {
      this.ConstructionSiteArrivalDateTime = argConstructionSiteArrivalDateTime;
      this.ConstructionSiteDischargingDateTimeBegin = argConstructionSiteDischargingDateTimeBegin;
      this.ConstructionSiteDischargingDateTimeEnd = argConstructionSiteDischargingDateTimeEnd;
      this.ConstructionSiteWaitingForDischargingDateTime = argConstructionSiteWaitingForDischargingDateTime;
      this.AdditionalWaterOnSite = argAdditionalWaterOnSite;
      this.ReturnConcreteQuantity = returnConcreteQuantity;
      this.ConstructionSiteIdleTime = argConstructionSiteIdleTime;
    }
    /// <summary>
    /// Leaves every property null, for callers that set values one by one.
    /// </summary>
    public UpdateTimestampsInDeliveryDto() {
    }
    public TimeSpan? ConstructionSiteArrivalDateTime { get; set; }
    public TimeSpan? PumpSetupDateTimeBegin { get; set; }
    public TimeSpan? ConstructionSiteDischargingDateTimeBegin { get; set; }
    public TimeSpan? ConstructionSiteDischargingDateTimeEnd { get; set; }
    public TimeSpan? PumpDismantlinglDateTimeBegin { get; set; }
    public TimeSpan? ConstructionSiteDepatureDateTime { get; set; }
    public TimeSpan? ConstructionSiteIdleTime { get; set; }
    public TimeSpan? ConstructionSiteWaitingForDischargingDateTime { get; set; }
    public int? AdditionalWaterOnSite { get; set; }
    public TimeSpan? PumpDuration { get; set; }
    public double? DeliveryQuantity { get; set; }
    public double? ReturnConcreteQuantity { get; set; }
  }
}

/*
 * Carries on-site times and quantities for a delivery note as nullable values, each of which may
 * be left null. Timestamps are DateTimeOffset, durations are TimeSpan, additional water is an int
 * and quantities are doubles.
 */
using System;

namespace DeliveryNoteWebService.Common.Dtos {
  public class UpdateDateTimesInDeliveryNoteDto {
    /// <summary>
    /// Fills seven of the twelve properties; PumpSetupDateTimeBegin, PumpDismantlinglDateTimeBegin,
    /// ConstructionSiteDepatureDateTime, PumpDuration and DeliveryQuantity stay null and must be
    /// set afterwards. The idle-time argument comes fifth but is assigned last, which changes
    /// nothing because the assignments are independent.
    /// </summary>
    public UpdateDateTimesInDeliveryNoteDto(DateTimeOffset? argConstructionSiteArrivalDateTime, DateTimeOffset? argConstructionSiteDischargingDateTimeBegin, DateTimeOffset? argConstructionSiteDischargingDateTimeEnd, TimeSpan? argConstructionSiteWaitingForDischargingDateTime, TimeSpan? argConstructionSiteIdleTime, int? argAdditionalWaterOnSite, double? returnConcreteQuantity) {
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
    public UpdateDateTimesInDeliveryNoteDto() {
    }
    public DateTimeOffset? ConstructionSiteArrivalDateTime { get; set; }
    public DateTimeOffset? PumpSetupDateTimeBegin { get; set; }
    public DateTimeOffset? ConstructionSiteDischargingDateTimeBegin { get; set; }
    public DateTimeOffset? ConstructionSiteDischargingDateTimeEnd { get; set; }
    public DateTimeOffset? PumpDismantlinglDateTimeBegin { get; set; }
    public DateTimeOffset? ConstructionSiteDepatureDateTime { get; set; }
    public TimeSpan? ConstructionSiteIdleTime { get; set; }
    public TimeSpan? ConstructionSiteWaitingForDischargingDateTime { get; set; }
    public int? AdditionalWaterOnSite { get; set; }
    public TimeSpan? PumpDuration { get; set; }
    public double? DeliveryQuantity { get; set; }
    public double? ReturnConcreteQuantity { get; set; }
  }
}

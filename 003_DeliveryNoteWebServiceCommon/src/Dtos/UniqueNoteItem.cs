/*
 * Holds a note's number, plant, type, production date, company and customer system id; the type is
 * a plain int, not the enum.
 */
using System;

namespace DeliveryNoteWebService.Common.Dtos {
  public class UniqueNoteItem {
    public string No { get; set; }
    public string PlantNo { get; set; }
    public int DeliveryNoteType { get; set; }
    public DateTime ProductionDate { get; set; }
    public string CompanyNo { get; set; }
    public string CustomerSystemId { get; set; }
  }
}

/*
 * Pairs a note's app and backend database ids with its data and PDF modification times.
 */
using System;

namespace DeliveryNoteWebService.Common.Dtos {
  public class SmallNoteDto {
    public int AppDatabaseId { get; set; }
    public int BackendDatabaseId { get; set; }
    public DateTime ModificationDateTime { get; set; }
    public DateTime PdfModificationDateTime { get; set; }
  }
}

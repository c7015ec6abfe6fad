namespace DeliveryNoteWebService.Common.Enums {
  /// <summary>
  /// Values of a note's DeliveryDirection, which the notes carry as a plain int; kept as int
  /// constants so they compare with it directly. Incoming is 1, as the checks on
  /// DeliveryDirection == 1 read.
  /// </summary>
  public static class DeliveryDirection {
    public const int Out = 0;
    public const int Incoming = 1;
  }
}

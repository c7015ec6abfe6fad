namespace DeliveryNoteWebService.Common.Enums {
  /// <summary>
  /// Values are explicit from Kilometer on; stored numbers must not shift, and the gaps are unused.
  /// </summary>
  public enum ArticleUnit {
    Piece, //Stk
    Kilogram, //kg
    Hours, //h
    Cubicmeter, //m3
    Liter, //l
    Meter,
    Percent, //%
    Tons, //t
    Days, //d
    Minutes, //Min
    Kilometer = 13, //Km
    AllIncl = 60,
    Unit = 61, //E
    Week = 62, //WE
    Month = 63, //MON
    Year = 64, //J
    Squaremeter = 65, //Quadratmeter
    NoUnit = 99,//-
  }
}

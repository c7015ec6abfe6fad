/*
 * Carries a transport order: tenant, customer contact, order number and validity window, material,
 * construction site and vehicle. It also holds the loading and unloading points with text and
 * coordinates, and the ordered quantity with its unit. The constructor replaces the C# defaults
 * with explicit starting values, so a fresh instance is mostly free of nulls.
 */
using DeliveryNoteWebService.Common.Enums;
using System;

namespace DeliveryNoteWebService.Common.Dtos {
  public class TransportOrderDto {
    public string TenantId { get; set; }
    public string CustomerNo { get; set; }
    public string CustomerAddressLine1 { get; set; }
    public string CustomerAddressLine2 { get; set; }
    public string CustomerStreet { get; set; }
    public string CustomerPostalCode { get; set; }
    public string CustomerLocation { get; set; }
    public string CustomerPhone { get; set; }
    public string OrderNumber { get; set; }
    public DateTime? OrderFrom { get; set; }
    public DateTime? OrderTil { get; set; }
    public string SortMaterialName { get; set; }
    public string ConstructionSiteNo { get; set; }
    public string ConstructionSiteAddressLine1 { get; set; }
    public string ConstructionSiteStreet { get; set; }
    public string ConstructionSitePostalCode { get; set; }
    public string ConstructionSiteLocation { get; set; }
    public string ConstructionSitePhone { get; set; }
    public string VehicleNo { get; set; }
    public string VehicleSignPlate { get; set; }
    public string VehicleBody { get; set; }
    public string VehicleType { get; set; }
    public string OrderVehicleType { get; set; }
    public string UnloadingPointText { get; set; }
    public double UnloadingPointLatitude { get; set; }
    public double UnloadingPointLongitude { get; set; }
    public string LoadingPointText { get; set; }
    public double LoadingPointLatitude { get; set; }
    public double LoadingPointLongitude { get; set; }
    public QuantityUnit OrderQuantityUnit { get; set; }
    public double OrderQuantity { get; set; }

    /// <summary>
    /// Most text properties start as empty strings. ConstructionSiteStreet,
    /// ConstructionSitePostalCode and ConstructionSiteLocation are not assigned here and so start
    /// as null, so code reading a fresh instance must handle both.
    /// </summary>
    public TransportOrderDto() {
      this.TenantId = string.Empty;
      this.CustomerNo = string.Empty;
      this.CustomerAddressLine1 = string.Empty;
      this.CustomerAddressLine2 = string.Empty;
      this.CustomerStreet = string.Empty;
      this.CustomerPostalCode = string.Empty;
      this.CustomerLocation = string.Empty;
      this.CustomerPhone = string.Empty;
      this.OrderNumber = string.Empty;
      // OrderFrom and OrderTil are nullable, yet they start as DateTime.MinValue rather than null,
      // so an absent date can show up as either value.
      this.OrderFrom = DateTime.MinValue;
      this.OrderTil = DateTime.MinValue;
      this.SortMaterialName = string.Empty;
      this.ConstructionSiteNo = string.Empty;
      this.ConstructionSiteAddressLine1 = string.Empty;
      this.ConstructionSitePhone = string.Empty;
      this.VehicleNo = string.Empty;
      this.VehicleSignPlate = string.Empty;
      this.VehicleBody = string.Empty;
      this.VehicleType = string.Empty;
      this.OrderVehicleType = string.Empty;
      this.UnloadingPointText = string.Empty;
      this.UnloadingPointLatitude = 0.0;
      this.UnloadingPointLongitude = 0.0;
      this.LoadingPointText = string.Empty;
      this.LoadingPointLatitude = 0.0;
      this.LoadingPointLongitude = 0.0;
      this.OrderQuantity = 0;
      // The unit must be set explicitly because default(QuantityUnit) would be 0, which names no
      // member since the enum starts at Kilogram = 3; Cubicmeter is 7.
      this.OrderQuantityUnit = QuantityUnit.Cubicmeter;
    }
  }
}

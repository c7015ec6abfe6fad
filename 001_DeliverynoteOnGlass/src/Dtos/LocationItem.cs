/*
 * Plain address record whose nullable Latitude and Longitude stay null when no position is set.
 */
namespace DeliverynoteOnGlass.Dtos
{
    public class LocationItem
    {
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}

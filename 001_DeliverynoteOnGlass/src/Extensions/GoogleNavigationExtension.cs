/*
 * Builds map locations from delivery-note, silo-note and transport-order data and opens the
 * device's navigation app on them through Xamarin.Essentials. NavigateToLocation uses stored
 * coordinates when they are in range and not both zero. Otherwise it geocodes the street, postal
 * code and city, writes the coordinates it finds back onto the LocationItem, and then launches the
 * map. Each failure along the way is raised as a DisplayAlertException with localized alert texts,
 * whether it is a missing address part, a geocoding error, an unknown address or a map-launch
 * error.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Extensions
{
	public static class GoogleNavigationExtension
	{
		/// <summary>
		/// Both range checks use inclusive bounds, so -180 and 180 (or -90 and 90) pass, while null
		/// fails.
		/// </summary>
		public static bool IsLongitudeValid(double? longitude) => longitude != null && longitude >= -180 && longitude <= 180;

		public static bool IsLatitudeValid(double? latitude) => latitude != null && latitude >= -90 && latitude <= 90;

		public static LocationItem ToLocationItem(this DeliveryNoteDetailDto dto)
		{
			return new LocationItem
			{
				Longitude = dto.ConstructionSiteUnloadingpointLongitude,
				Latitude = dto.ConstructionSiteUnloadingpointLatitude,
				Address = dto.ConstructionSiteStreet,
				PostalCode = dto.ConstructionSitePostalCode,
				City = dto.ConstructionSiteLocation
			};
		}

		/// <summary>
		/// No coordinates are taken from the silo note, so NavigateToLocation geocodes this item's
		/// address when the item holds no valid coordinates.
		/// </summary>
		public static LocationItem ToLocationItem(this SiloNoteDto dto)
		{
			return new LocationItem
			{
				Address = dto.SiloSourceConstructionSiteStreet,
				PostalCode = dto.SiloSourceConstructionSitePostalCode,
				City = dto.SiloSourceConstructionSiteLocation
			};
		}

		/// <summary>
		/// Both branches use the customer's address and differ only in the coordinates, so an
		/// address fallback during navigation targets the customer address for loading and
		/// unloading points alike.
		/// </summary>
		public static LocationItem ToLocationItem(this TransportOrderModel dto, bool isUnloadingPoint = true)
		{
			if (isUnloadingPoint)
			{
				return new LocationItem
				{
					Longitude = dto.UnloadingPointLongitude,
					Latitude = dto.UnloadingPointLatitude,
					Address = dto.CustomerStreet,
					PostalCode = dto.CustomerPostalCode,
					City = dto.CustomerLocation
				};
			}
			else
			{
				return new LocationItem
				{
					Longitude = dto.LoadingPointLongitude,
					Latitude = dto.LoadingPointLatitude,
					Address = dto.CustomerStreet,
					PostalCode = dto.CustomerPostalCode,
					City = dto.CustomerLocation
				};
			}
		}

		public static async Task NavigateToLocation(this LocationItem dto)
		{
			Location location;

			// Valid stored coordinates win over the address, and the empty block keeps them as
			// they are; coordinates 0,0 count as not set and fall through to geocoding.
			if (IsLatitudeValid(dto.Latitude) && IsLongitudeValid(dto.Longitude) && (dto.Latitude != 0 || dto.Longitude != 0))
			{
			}
			else if (string.IsNullOrEmpty(dto.Address) || string.IsNullOrEmpty(dto.PostalCode) ||
					 string.IsNullOrEmpty(dto.City))
			{
				throw new DisplayAlertException(AppResources.Attention, AppResources.NoFullAddress, AppResources.OK, false);
			}
			else
			{
				Location result;

				try
				{
					// The parts are joined as "street, postal code, city"; any exception from the
					// geocoder, not only a missing connection, is reported with the
					// connection-required alert.
					var locations =
						await Geocoding.GetLocationsAsync(dto.Address + ", " + dto.PostalCode + ", " + dto.City);

					result = locations.FirstOrDefault();
				}
				catch
				{
					throw new DisplayAlertException(AppResources.Attention,
					AppResources.Error_GetLocationRequiresInternetConnection, AppResources.OK, false);
				}

				if (result == null)
				{
					throw new DisplayAlertException(AppResources.Attention,
						AppResources.AddressNotFoundAtLocation, AppResources.OK, false);
				}

				// Writing the result back onto the item means a later call on the same item uses
				// these coordinates and skips geocoding.
				dto.Longitude = result.Longitude;
				dto.Latitude = result.Latitude;
			}

			if (dto.Longitude == null || dto.Latitude == null)
			{
				throw new DisplayAlertException(AppResources.Attention,
										AppResources.AddressNotFoundAtLocation, AppResources.OK, false);
			}

			location = new Location(dto.Latitude.Value, dto.Longitude.Value);

			// Any failure to open the map is reported as no navigation app found.
			try
			{
				var options = new MapLaunchOptions { NavigationMode = NavigationMode.Default };

				await Map.OpenAsync(location, options);
			}
			catch
			{
				throw new DisplayAlertException(AppResources.Attention,
					AppResources.Error_NoNavigationAppFound, AppResources.OK, false);
			}
		}
	}
}

// Stand-in for Xamarin.Essentials Geocoding, Map, PhoneDialer and Vibration: this device has no geocoder; the others print what they were asked to do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NavigationMode
    {
        Default,
        Driving
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
    }

    public static class Geocoding
    {
        /// <summary>
        /// Throws at the call instead of returning a task; Essentials on Android looks the address
        /// up.
        /// </summary>
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address) =>
            throw new FeatureNotSupportedException("Geocoding is not available on this device.");
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options) =>
            OpenAsync(location.Latitude, location.Longitude, options);

        /// <summary>
        /// Only prints the request; Essentials opens the map app.
        /// </summary>
        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Map: open {0},{1} navigation {2}", latitude, longitude, options.NavigationMode));
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.WriteLine($"PhoneDialer: dial {number}");
    }

    public static class Vibration
    {
        public static void Vibrate(double duration) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Vibration: {0} ms", duration));
    }
}

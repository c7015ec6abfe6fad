/*
 * Supplies the app's current version and build strings for IDeviceInfo by reading
 * Xamarin.Essentials VersionTracking on each access.
 */
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class EssentialDeviceInfo : IDeviceInfo
    {
        public string VersionCurrentVersion => VersionTracking.CurrentVersion;

        public string VersionCurrentBuild => VersionTracking.CurrentBuild;
    }
}

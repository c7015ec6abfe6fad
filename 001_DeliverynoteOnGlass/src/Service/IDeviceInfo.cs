/*
 * Exposes the current version and build, both as strings.
 */
namespace DeliverynoteOnGlass.Service
{
    public interface IDeviceInfo
    {
        string VersionCurrentVersion { get; }

        string VersionCurrentBuild { get; }
    }
}

/*
 * Supplies a device identifier string through GetUniqueDeviceId.
 */
namespace DeliverynoteOnGlass.Interfaces
{
    public interface IDevice
    {
        string GetUniqueDeviceId();
    }
}

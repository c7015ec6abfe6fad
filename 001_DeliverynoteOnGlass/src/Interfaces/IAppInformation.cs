/*
 * Supplies the app's package name through a single read-only property.
 */
namespace DeliverynoteOnGlass.Interfaces
{
    public interface IAppInformation
    {
        string PackageName { get; }
    }
}

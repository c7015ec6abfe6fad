/*
 * Compares the installed version with the latest one, reports the outcome, and can open the app in
 * its store.
 */
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface ICheckVersion
    {
        string InstalledVersionNumber { get; }

        string CountryCode { get; set; }

        Task<string> GetLatestVersion();

        Task<bool> IsUsingLatestVersion();

        Task OpenAppInStore();
    }
}

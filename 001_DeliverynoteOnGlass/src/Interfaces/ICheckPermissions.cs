/*
 * Runs an asynchronous permission check and returns the outcome as a bool.
 */
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface ICheckPermissions
    {
        Task<bool> CheckPermission();
    }
}

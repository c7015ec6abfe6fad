/*
 * Saves byte data under a file name and returns a string, deletes and opens stored files, raises
 * and exposes a FileClosed event, and checks permissions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IDeviceStorage : ICheckPermissions
    {
        event EventHandler FileClosed;

        void RaiseFileClosed();

        Task<bool> DeleteFileFromStorageAsync(string fileName);

        Task<string> SaveToStorageAsync(string fileName, byte[] data);

        void OpenFileFromStorage(string fullFilePath);
    }
}

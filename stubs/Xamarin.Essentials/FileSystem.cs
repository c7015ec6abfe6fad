// Stand-in for Xamarin.Essentials FileSystem: the app-data folder is DNOG_APPDATA, else a folder under the temp dir.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>Created on first use.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("DNOG_APPDATA");

                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetTempPath(), "dnog-appdata");

                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}

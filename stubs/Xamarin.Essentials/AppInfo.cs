// Stand-in for Xamarin.Essentials AppInfo and VersionTracking: the version is DNOG_APP_VERSION (default 2.4.17); the history lives in Preferences.
using System;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString
        {
            get
            {
                var version = Environment.GetEnvironmentVariable("DNOG_APP_VERSION");
                return string.IsNullOrEmpty(version) ? "2.4.17" : version;
            }
        }

        /// <summary>The third part of the version.</summary>
        public static string BuildString => Version.Build.ToString();

        public static Version Version => Version.Parse(VersionString);
    }

    public static class VersionTracking
    {
        private const string VersionsKey = "VersionTracking.Versions";
        private const string BuildsKey = "VersionTracking.Builds";

        /// <summary>The first use of this class in a process records the launch.</summary>
        static VersionTracking()
        {
            IsFirstLaunchForCurrentVersion = Record(VersionsKey, CurrentVersion);
            IsFirstLaunchForCurrentBuild = Record(BuildsKey, CurrentBuild);
        }

        public static string CurrentVersion => AppInfo.VersionString;
        public static string CurrentBuild => AppInfo.BuildString;
        public static bool IsFirstLaunchForCurrentVersion { get; }
        public static bool IsFirstLaunchForCurrentBuild { get; }

        public static void Track()
        {
        }

        /// <summary>Adds value to the '|'-separated history under key; true when it was not there yet.</summary>
        private static bool Record(string key, string value)
        {
            var history = Preferences.Get(key, string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            if (history.Contains(value))
                return false;

            Preferences.Set(key, string.Join("|", history.Concat(new[] { value })));
            return true;
        }
    }
}

// Stand-in for Xamarin.Essentials DeviceInfo, DevicePlatform, DeviceType: an Android tablet described by this machine.
using System;
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? string.Empty;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android here; Essentials reports the platform it runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceType DeviceType => DeviceType.Physical;
        public static string VersionString => Environment.OSVersion.Version.ToString();
        /// <summary>
        /// The OS description and architecture stand in for the manufacturer and model that
        /// Essentials reports.
        /// </summary>
        public static string Manufacturer => RuntimeInformation.OSDescription;
        public static string Model => RuntimeInformation.OSArchitecture.ToString();
        public static string Name => Environment.MachineName;
    }
}

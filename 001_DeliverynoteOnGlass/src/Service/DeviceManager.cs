/*
 * Exposes one shared object whose IsSmallDevice reports whether the main display is at most 1200
 * pixels wide, read from Xamarin.Essentials DeviceDisplay on each call.
 */
using Xamarin.Essentials;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass.Service
{
    public class DeviceManager : INotifyPropertyChanged
    {
        private static DeviceManager _instance;
        private const int smallWightResolution = 1200;

        private const int smallHeightResolution = 2400;
        public static DeviceManager Instance => _instance ?? (_instance = new DeviceManager());

        public static bool IsASmallDevice()
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            double widthInDp = displayInfo.Width;

            // Width is that of the current orientation, so the answer can change on rotation; a
            // width of 1080 counts as small, 1440 does not.
            return widthInDp <= smallWightResolution;
        }

        /// <summary>
        /// Recomputed on every read and never announced through PropertyChanged.
        /// </summary>
        public bool IsSmallDevice => IsASmallDevice();

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

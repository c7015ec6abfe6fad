// Stand-in for Xamarin.Essentials DeviceDisplay: the main display of a landscape tablet, 1920x1200 px at density 2.
namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>In pixels.</summary>
        public double Width { get; }

        /// <summary>In pixels.</summary>
        public double Height { get; }

        public double Density { get; }

        public override string ToString() => $"Width: {Width}, Height: {Height}, Density: {Density}";
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1920, 1200, 2);
    }
}

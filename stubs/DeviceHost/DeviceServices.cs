// Stands in for the device services of the Android head (002's AndroidDevice, AndroidDeviceStorage, ImageCompressor,
// EntryPopupLoader, CrossExpectedData, Statusbar, and the ICheckVersion it lacks), doing the work on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Interfaces;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DeviceHost
{
    public static partial class Host
    {
        /// <summary>
        /// The extras the app was started with, as an Android intent carries them.
        /// </summary>
        public static Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The colour the app last gave the status bar.
        /// </summary>
        public static Color StatusBarColor { get; internal set; }

        static partial void RegisterDeviceServices()
        {
            DependencyService.Register<IDevice, LocalDevice>();
            DependencyService.Register<IDeviceStorage, LocalDeviceStorage>();
            DependencyService.Register<IImageCompressor, ImageCompressor>();
            DependencyService.Register<IEntryPopupLoader, EntryPopupLoader>();
            DependencyService.Register<ICrossExpectedData, CrossExpectedData>();
            DependencyService.Register<IStatusBarPlatformSpecific, StatusBar>();
            DependencyService.Register<ICheckVersion, CheckVersion>();
        }
    }

    internal class LocalDevice : IDevice
    {
        public string GetUniqueDeviceId()
        {
            try
            {
                return File.ReadAllText("/etc/machine-id").Trim();
            }
            catch (Exception)
            {
                return "Not able to obtain device id";
            }
        }
    }

    /// <summary>
    /// Keeps the files in the folder "downloads" of the app's data folder; an opened file is shown as a dialog whose
    /// closing raises FileClosed, as the viewer's return does on Android.
    /// </summary>
    internal class LocalDeviceStorage : IDeviceStorage
    {
        public event EventHandler FileClosed;

        public void RaiseFileClosed() => FileClosed?.Invoke(this, EventArgs.Empty);

        public Task<bool> CheckPermission() => Task.FromResult(true);

        public async Task<string> SaveToStorageAsync(string fileName, byte[] data)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            try
            {
                var fullFilePath = GetFullFilePath(fileName);
                await File.WriteAllBytesAsync(fullFilePath, data);
                return fullFilePath;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public Task<bool> DeleteFileFromStorageAsync(string fileName)
        {
            try
            {
                File.Delete(GetFullFilePath(fileName));
                return Task.FromResult(true);
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }

        public void OpenFileFromStorage(string fullFilePath) =>
            Host.Ask(new HostRequest { Title = "PDF viewer", Message = fullFilePath, Buttons = new[] { "Close" } }, (button, text) => RaiseFileClosed());

        private static string GetFullFilePath(string fileName) =>
            Path.Combine(Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "downloads")).FullName, fileName);
    }

    internal class ImageCompressor : IImageCompressor
    {
        public byte[] Compress(byte[] image, int quality)
        {
            using var bitmap = SKBitmap.Decode(image);
            return bitmap.Encode(SKEncodedImageFormat.Jpeg, quality).ToArray();
        }

        /// <summary>
        /// Turns the pixels as the file's EXIF orientation says; on failure the unrotated bytes are returned.
        /// </summary>
        public byte[] RotateImage(Stream imageStream, string filePath)
        {
            var bytes = new byte[imageStream.Length];
            try
            {
                imageStream.ReadExactly(bytes);
                int degrees;
                using (var codec = SKCodec.Create(filePath))
                {
                    degrees = codec?.EncodedOrigin switch
                    {
                        SKEncodedOrigin.RightTop => 90,
                        SKEncodedOrigin.BottomRight => 180,
                        SKEncodedOrigin.LeftBottom => 270,
                        _ => 0,
                    };
                }
                using var bitmap = SKBitmap.Decode(bytes);
                var turned = degrees % 180 != 0;
                using var rotated = new SKBitmap(turned ? bitmap.Height : bitmap.Width, turned ? bitmap.Width : bitmap.Height);
                using (var canvas = new SKCanvas(rotated))
                {
                    canvas.Translate(rotated.Width / 2f, rotated.Height / 2f);
                    canvas.RotateDegrees(degrees);
                    canvas.Translate(-bitmap.Width / 2f, -bitmap.Height / 2f);
                    canvas.DrawBitmap(bitmap, 0, 0);
                }
                return rotated.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
            }
            catch (Exception)
            {
                return bytes;
            }
        }
    }

    internal class EntryPopupLoader : IEntryPopupLoader
    {
        public void ShowPopup(EntryPopup reference) =>
            Host.Ask(new HostRequest { Title = reference.Title, Buttons = reference.Buttons.ToArray(), Text = reference.Text ?? "" },
                (button, text) => reference.OnPopupClosed(new EntryPopupClosedArgs { Button = button, Text = text }));
    }

    internal class CrossExpectedData : ICrossExpectedData
    {
        public Dictionary<string, string> TryGetExpectedData(List<string> expectedValues) =>
            expectedValues.Where(Host.Extras.ContainsKey).ToDictionary(key => key, key => Host.Extras[key]);
    }

    internal class StatusBar : IStatusBarPlatformSpecific
    {
        public void SetStatusBarColor(Color color) => Host.StatusBarColor = color;
    }

    /// <summary>
    /// Knows of no version newer than the installed one.
    /// </summary>
    internal class CheckVersion : ICheckVersion
    {
        public string InstalledVersionNumber => AppInfo.VersionString;

        public string CountryCode { get; set; }

        public Task<string> GetLatestVersion() => Task.FromResult(InstalledVersionNumber);

        public async Task<bool> IsUsingLatestVersion() => await GetLatestVersion() == InstalledVersionNumber;

        public Task OpenAppInStore()
        {
            Console.WriteLine("Open the app's page in the store");
            return Task.CompletedTask;
        }
    }
}

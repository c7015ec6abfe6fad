// Stand-in for Xamarin.Essentials MediaPicker and FileResult: the camera and the gallery hand over the image file the host names.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath)
            : base(fullPath)
        {
        }
    }

    public static class MediaPicker
    {
        /// <summary>The image file the next pick or capture returns, once (set by the host's photo command); null: the user cancels.</summary>
        public static string NextPhotoPath { get; set; }

        public static bool IsCaptureSupported => true;

        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(TakeNext());

        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(TakeNext());

        private static FileResult TakeNext()
        {
            var path = NextPhotoPath;
            NextPhotoPath = null;
            return path == null ? null : new FileResult(path);
        }
    }
}

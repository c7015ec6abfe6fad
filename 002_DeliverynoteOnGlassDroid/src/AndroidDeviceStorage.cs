/*
 * Saves, opens and deletes files in the app's external "downloads" files directory, and checks or
 * requests the permissions this needs. Save and delete take a bare file name and resolve it
 * through GetFullFilePath. Open takes the full path that a save returns and hands the file to
 * another app as a PDF, started for result with DELETE_CODE. Permission handling branches on SDK
 * level: Android 13 (Tiramisu) and later use three custom media permissions, and older versions
 * use storage read and write.
 */
using DeliverynoteOnGlass.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using ANDROID33 = Android;
using ANDROID33_OS = Android.OS;

using Android.App;
using Java.IO;
using Xamarin.Essentials;
using Permissions = Xamarin.Essentials.Permissions;


using Debug = System.Diagnostics.Debug;
using Path = System.IO.Path;
using Android.Content;
using Uri = Android.Net.Uri;
using Android.OS;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Droid
{
    public class AndroidDeviceStorage : IDeviceStorage, ICheckPermissions
    {
        public event EventHandler FileClosed;

        /// <summary>
        /// Request code passed to StartActivityForResult when a file is opened, so an activity
        /// result can be matched to it.
        /// </summary>
        public static int DELETE_CODE = 987654321;

        [Obsolete]
        private ANDROID33.Net.Uri GetUriForRightAndroidVersion(Java.IO.File javaFile)
        {
            if (ANDROID33_OS.Build.VERSION.SdkInt >= ANDROID33_OS.BuildVersionCodes.N)
            {
                return AndroidX.Core.Content.FileProvider.GetUriForFile(Forms.Context, Forms.Context.PackageName + ".provider", javaFile);
            }
            else
            {
                return ANDROID33.Net.Uri.FromFile(javaFile);
            }
        }

        /// <summary>
        /// Raises FileClosed with empty args; nothing in this class calls it.
        /// </summary>
        public void RaiseFileClosed()
        {
            FileClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Read permission is granted on the URI so the viewer can read a provider-backed file.
        /// NoHistory keeps the viewer out of the back stack. Forms.Context must be an Activity for
        /// the cast to succeed.
        /// </summary>
        [Obsolete]
        public void OpenFileFromStorage(string fullFilePath)
        {
            Java.IO.File fileToOpen = new Java.IO.File(fullFilePath);
            
            Uri uri = GetUriForRightAndroidVersion(fileToOpen);
            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/pdf");
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.NoHistory);
            Activity activity = (Activity)Forms.Context;
            activity.StartActivityForResult(intent, DELETE_CODE);
        }
        
        /// <summary>
        /// Any existing file with the same name is replaced. A null or empty name returns null, and
        /// any exception returns an empty string, so callers can tell the two failures apart. For
        /// example, "note.pdf" returns "&lt;external files dir&gt;/downloads/note.pdf".
        /// </summary>
        public async Task<string> SaveToStorageAsync(string fileName, byte[] data)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName) == true)
                {
                    return null;
                }

                string fullFilePath = GetFullFilePath(fileName);

                if (System.IO.File.Exists(fullFilePath) == true)
                {
                    System.IO.File.Delete(fullFilePath);
                }

                await System.IO.File.WriteAllBytesAsync(fullFilePath, data);
                return fullFilePath;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

#region Checking Permissions
        
        #region Custom Permissions
        /// <summary>
        /// Wraps single Android 13 permissions so they can go through Permissions.CheckStatusAsync
        /// and RequestAsync. PostNotification is not used in this class.
        /// </summary>
        public class PostNotification : Permissions.BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new List<(string androidPermission, bool isRuntime)>
            {
                (Android.Manifest.Permission.PostNotifications, false)
            }.ToArray();
        }

        public class MediaImages : Permissions.BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new List<(string androidPermission, bool isRuntime)>
            {
                (Android.Manifest.Permission.ReadMediaImages, false)
            }.ToArray();
        }
        public class MediaVideo : Permissions.BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new List<(string androidPermission, bool isRuntime)>
            {
                (Android.Manifest.Permission.ReadMediaVideo, false)
            }.ToArray();
        }
        public class MediaAudio : Permissions.BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new List<(string androidPermission, bool isRuntime)>
            {
                (Android.Manifest.Permission.ReadMediaAudio, false)
            }.ToArray();
        }
        #endregion

        /// <summary>
        /// Both callers reach this inside their try blocks, so a failure to resolve the directory
        /// becomes their failure result.
        /// </summary>
        private string GetFullFilePath(string fileName)
        {
            String root = Forms.Context.GetExternalFilesDir("downloads").AbsolutePath;
            string fullFilePath = Path.Combine(root, fileName);

            return fullFilePath;
        }

        #region For Android 13 and API level 33
        /// <summary>
        /// Below Android 13, write and then read are each checked or requested in turn, and either
        /// one being granted counts as success.
        /// </summary>
        [Obsolete]
        public async Task<bool> CheckPermission()
        {
            bool isGranted = false;
            if (ANDROID33_OS.Build.VERSION.SdkInt >= ANDROID33_OS.BuildVersionCodes.Tiramisu)
            {
                var result = await RequestMediaPermissions();
                isGranted = result;
            }
            else
            {
                var hasWritePermission = await SetWritePermission();
                var hasReadPermission = await SetReadPermission();
                isGranted = hasWritePermission || hasReadPermission;
            }

            return isGranted;
        }

        /// <summary>
        /// Only checks and never requests. Returns true only when audio, images and video are all
        /// already granted, and false on any version below Android 13.
        /// </summary>
        public async Task<bool> CheckMediaPermissions()
        {
            if (ANDROID33_OS.Build.VERSION.SdkInt >= ANDROID33_OS.BuildVersionCodes.Tiramisu)
            {
                var audioResult = await Permissions.CheckStatusAsync<MediaAudio>();
                var imagesResult = await Permissions.CheckStatusAsync<MediaImages>();
                var videoResult = await Permissions.CheckStatusAsync<MediaVideo>();
                return audioResult == PermissionStatus.Granted && imagesResult == PermissionStatus.Granted && videoResult == PermissionStatus.Granted;
            }
            return false;
        }

        /// <summary>
        /// Requests audio, images and video in that order only when the check fails, and succeeds
        /// only if all three end up granted. Below Android 13 it returns false.
        /// </summary>
        public async Task<bool> RequestMediaPermissions()
        {
            bool isGranted = false;
            if (ANDROID33_OS.Build.VERSION.SdkInt >= ANDROID33_OS.BuildVersionCodes.Tiramisu)
            {
                var result = await CheckMediaPermissions();
                isGranted = result;
            }

            if (!isGranted)
            {
                if (ANDROID33_OS.Build.VERSION.SdkInt >= ANDROID33_OS.BuildVersionCodes.Tiramisu)
                {
                    var audioResult = await Permissions.RequestAsync<MediaAudio>();
                    var imagesResult = await Permissions.RequestAsync<MediaImages>();
                    var videoResult = await Permissions.RequestAsync<MediaVideo>();
                    isGranted = audioResult == PermissionStatus.Granted && imagesResult == PermissionStatus.Granted && videoResult == PermissionStatus.Granted;
                }
            }

            return isGranted;
        }
        #endregion

        #region For old Android API version
        /// <summary>
        /// Returns true at once if already granted. Otherwise it shows the system request and
        /// reports whether it was granted. SetReadPermission follows the same pattern.
        /// </summary>
        public async Task<bool> SetWritePermission()
        {
            var result = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (result == Xamarin.Essentials.PermissionStatus.Granted)
            {
                return true;
            }
            else
            {
                result = await Permissions.RequestAsync<Permissions.StorageWrite>();
                return result == PermissionStatus.Granted;
            }
        }
        public async Task<bool> SetReadPermission()
        {
            var result = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

            if (result == Xamarin.Essentials.PermissionStatus.Granted)
            {
                return true;
            }
            else
            {
                result = await Permissions.RequestAsync<Permissions.StorageRead>();
                return result == PermissionStatus.Granted;
            }
        }
        #endregion

        /// <summary>
        /// A missing file still counts as success; only an exception yields false. The work runs
        /// synchronously, and the result is wrapped in a completed task.
        /// </summary>
        public Task<bool> DeleteFileFromStorageAsync(string fileName)
        {
            try
            {
                string fullFilePath = GetFullFilePath(fileName);

                if (System.IO.File.Exists(fullFilePath) == true)
                {
                    System.IO.File.Delete(fullFilePath); 
                }

                return Task.FromResult(true);
            }
            catch (System.Exception)
            {
                return Task.FromResult(false);
            }
        }
        #endregion
    }
}

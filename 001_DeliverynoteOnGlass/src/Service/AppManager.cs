/*
 * Provides one lazily created app-wide object that holds a page for showing alerts and a few
 * attachment and image-quality settings. Init must be called with a non-null page before
 * CheckForNewVersionInAppStore will work. That method asks a platform ICheckVersion service
 * whether a newer store version exists, asks the user on the stored page, and opens the store if
 * they agree. DeleteLocalDataOnFirstStartAfterUpdate clears six repository tables through
 * DeleteLocalDataStore, but only on the first launch of a new build or version. Every public
 * method logs its errors, and only Init rethrows them.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Repository;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class AppManager : IAppManager
    {
        private static AppManager _instance;

        /// <summary>
        /// You can use this instance variable all over the app to get the AppManager instance
        /// </summary>
        public static AppManager Instance
        {
            // The instance is created on first access with no locking.
            get { return _instance ?? (_instance = new AppManager()); }
        }

        private bool _isInitialized;

        private Xamarin.Forms.Page _alertPage;
        public int MaxNumberOfAttachments { get; set; } = 10;
        public int ReduceThumbnailToQualityOf { get; set; } = 30;
        public int ReducePictureToQualityOf { get; set; } = 80;

        #region Usage, Init, DeInit

        /// <summary>
        /// Returns the initialization flag and writes a trace message whenever the flag is set.
        /// </summary>
        private bool IsInitialized()
        {
            if (!_isInitialized)
                return false;

            Trace.TraceError("AppManager is already initialized!");
            return true;
        }


        /// <summary>
        /// Checks the initialize status, and throws when the AppManager is not initialized 
        /// </summary>
        private void CheckIfIsInitialized()
        {
            if (IsInitialized())
                return;

            Trace.TraceError("AppManager is NOT initialized! Call Init method first;");
            // When this is reached from CheckForNewVersionInAppStore, that method's handler
            // catches and logs the exception, so the version check is skipped.
            throw new ApplicationException();
        }
        #endregion

        /// <summary>
        /// Private constructor so nobody can instantiate the AppManager
        /// </summary>
        private AppManager()
        {
        }

        public void Init(Xamarin.Forms.Page alertPage)
        {
            // A second call returns early and keeps the page stored by the first call.
            if (IsInitialized())
                return;

            try
            {
                // A null page throws here and is logged and rethrown. _isInitialized then stays
                // false, so Init can be called again.
                _alertPage = alertPage ?? throw new System.NullReferenceException("parameter alertPage in AppManager, method Init(Page alertPage) is NULL");

                _isInitialized = true;

            }
            catch (Exception ex)
            {
                ex.LogError("Init");
                Console.WriteLine(ex);
                throw;
            }
        }

        public async Task CheckForNewVersionInAppStore(string title, string message, string yesCaption, string noCaption)
        {
            try
            {
                CheckIfIsInitialized();

                var checkVersion = Xamarin.Forms.DependencyService.Get<ICheckVersion>();

                // With no platform implementation registered, the check ends silently.
                if (checkVersion == null)
                    return;

                var isUsingLatestVersion = await checkVersion.IsUsingLatestVersion();

                if (isUsingLatestVersion)
                    return;

                // DisplayAlert resolves to true when the user picks yesCaption and to false when
                // they pick noCaption.
                var isUserWantToUpdate = await _alertPage.DisplayAlert(title, message, yesCaption, noCaption);

                if (!isUserWantToUpdate)
                    return;

                await checkVersion.OpenAppInStore();
            }
            catch (Exception ex)
            {
                ex.LogError("CheckForNewVersionInAppStore");
                Console.WriteLine($"Not able to check versions because of error : {ex}");
            }
        }

        public async Task DeleteLocalDataStore(NoteRepository noteRepo, NoteFileRepository fileRepo, DeliveryNoteSurchargeRepository surcharge,
         ActivityTemplateRepository activities, LocalNoteAttachmentRepository attachments, SkipTemplateRepository skips)
        {
            try
            {

                // The predicate x => true matches every row, so each table is emptied in this
                // order. An exception stops the remaining deletions, and tables earlier in the
                // list may already be empty.
                await noteRepo.Table.DeleteAsync(x => true);
                await fileRepo.Table.DeleteAsync(x => true);
                await surcharge.Table.DeleteAsync(x => true);
                await activities.Table.DeleteAsync(x => true);
                await attachments.Table.DeleteAsync(x => true);
                await skips.Table.DeleteAsync(x => true);
            }
            catch (Exception ex)
            {
                ex.LogError("DeleteLocalDataStore");
                Console.WriteLine($"Not able to check delete local data after update - because of error : {ex}");
            }
        }


        public async Task DeleteLocalDataOnFirstStartAfterUpdate(NoteRepository noteRepo, NoteFileRepository fileRepo, DeliveryNoteSurchargeRepository surcharge,
            ActivityTemplateRepository activities, LocalNoteAttachmentRepository attachments, SkipTemplateRepository skips)
        {
            try
            {

                // Either VersionTracking flag is enough to continue. DeleteLocalDataStore catches
                // its own errors, so this handler only sees failures that happen outside it.
                if (!(VersionTracking.IsFirstLaunchForCurrentBuild || VersionTracking.IsFirstLaunchForCurrentVersion))
                    return;

                await DeleteLocalDataStore(noteRepo, fileRepo, surcharge, activities, attachments, skips);
            }
            catch (Exception e)
            {
                e.LogError("DeleteLocalDataOnFirstStartAfterUpdate");
                Console.WriteLine($"Not able to check delete local data after update - because of error : {e}");
            }
        }
    }
}

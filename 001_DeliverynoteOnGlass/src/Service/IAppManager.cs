using System.Threading.Tasks;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Service
{
    /// <summary>
    /// Settings and maintenance tasks for the app; Init has to run on startup before the other
    /// members are used.
    /// </summary>
    public interface IAppManager
    {
        /// <summary>
        /// Used for the submit note process.
        /// </summary>
        int MaxNumberOfAttachments { get; }

        /// <summary>
        /// Used for the submit note process.
        /// </summary>
        int ReduceThumbnailToQualityOf { get; }

        /// <summary>
        /// Used for the submit note process.
        /// </summary>
        int ReducePictureToQualityOf { get; }

        /// <summary>
        /// Needs to be called on startup.
        /// </summary>
        void Init(Page alertPage);

        /// <summary>
        /// Calls the version checker and asks for update.
        /// </summary>
        Task CheckForNewVersionInAppStore(string title, string message, string yesCaption, string noCaption);

        /// <summary>
        /// Is needed to delete local data on first start after an update.
        /// </summary>
        Task DeleteLocalDataOnFirstStartAfterUpdate(Repository.NoteRepository noteRepo, Repository.NoteFileRepository fileRepo, Repository.DeliveryNoteSurchargeRepository surcharge, Repository.ActivityTemplateRepository activities, Repository.LocalNoteAttachmentRepository attachments, Repository.SkipTemplateRepository skips);

        /// <summary>
        /// Is used at the end of a week.
        /// </summary>
        Task DeleteLocalDataStore(Repository.NoteRepository noteRepo, Repository.NoteFileRepository fileRepo, Repository.DeliveryNoteSurchargeRepository surcharge, Repository.ActivityTemplateRepository activities, Repository.LocalNoteAttachmentRepository attachments, Repository.SkipTemplateRepository skips);
    }
}

/*
 * Holds the attachment settings: an on/off switch, a maximum attachment count, and two quality
 * values, one for thumbnails and one for attachments. Each setter clamps its input into a fixed
 * range: 1 to 10 for the count and 10 to 100 for the qualities. Each getter falls back to the
 * range maximum while its field still holds the initial zero.
 */
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class AllowAttachmentBehavior : IAppBehaviour<AllowAttachmentBehavior>
    {
        private bool _isDefaultBehavior;

        private int _allowedAttachmentCount;
        private int _maxQualitySizeOfThumbnail;
        private int _maxQualitySizeOfAttachment;
        private const int ABSOLUTE_MAXIMUM_OF_ATTACHMENTS = 10;
        private const int ABSOLUTE_MINIMUM_OF_ATTACHMENTS = 1;

        private const int ABSOLUTE_MAXIMUM_OF_QUALITY = 100;
        private const int ABSOLUTE_MINIMUM_OF_QUALITY = 10;

        public bool AllowAttachments { get; set; }

        public int AllowedAttachmentCount
        {
            get
            {
                // A set always stores at least 1, so the fallback to 10 only shows before the
                // setter has ever run.
                return _allowedAttachmentCount > 0 ? _allowedAttachmentCount : ABSOLUTE_MAXIMUM_OF_ATTACHMENTS;
            }
            set
            {
                int result = value;

                // Example: setting 25 stores 10, and setting 0 or -3 stores 1. An explicit 0
                // therefore reads back as 1, while an untouched count reads as 10.
                if (result > ABSOLUTE_MAXIMUM_OF_ATTACHMENTS)
                    result = ABSOLUTE_MAXIMUM_OF_ATTACHMENTS;
                else if (result < ABSOLUTE_MINIMUM_OF_ATTACHMENTS)
                    result = ABSOLUTE_MINIMUM_OF_ATTACHMENTS;

                _allowedAttachmentCount = result;
            }
        }

        public int MaxQualitySizeOfThumbnail
        {
            get
            {
                return _maxQualitySizeOfThumbnail > 0 ? _maxQualitySizeOfThumbnail : ABSOLUTE_MAXIMUM_OF_QUALITY;
            }
            set
            {
                int result = value;

                // Same clamp as the count, on the 10 to 100 range: 150 stores 100 and 5 stores 10.
                if (result > ABSOLUTE_MAXIMUM_OF_QUALITY)
                    result = ABSOLUTE_MAXIMUM_OF_QUALITY;
                else if (result < ABSOLUTE_MINIMUM_OF_QUALITY)
                    result = ABSOLUTE_MINIMUM_OF_QUALITY;

                _maxQualitySizeOfThumbnail = result;
            }
        }

        public int MaxQualitySizeOfAttachment
        {
            get
            {
                return _maxQualitySizeOfAttachment > 0 ? _maxQualitySizeOfAttachment : ABSOLUTE_MAXIMUM_OF_QUALITY;
            }
            set
            {
                int result = value;

                if (result > ABSOLUTE_MAXIMUM_OF_QUALITY)
                    result = ABSOLUTE_MAXIMUM_OF_QUALITY;
                else if (result < ABSOLUTE_MINIMUM_OF_QUALITY)
                    result = ABSOLUTE_MINIMUM_OF_QUALITY;

                _maxQualitySizeOfAttachment = result;
            }
        }

        public bool IsDefaultBehavior()
        {
            return _isDefaultBehavior;
        }

        /// <summary>
        /// Changes this instance and returns it; the count and the qualities keep whatever they
        /// held.
        /// </summary>
        public AllowAttachmentBehavior CreateDefaultBehavior()
        {
            _isDefaultBehavior = true;
            AllowAttachments = false;
            return this;
        }
    }
}

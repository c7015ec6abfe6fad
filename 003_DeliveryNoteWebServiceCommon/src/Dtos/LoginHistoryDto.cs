/*
 * One login history record: the user, the action, the app version, the operating system and its
 * version, and device information and identifier, keyed by a long Id.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class LoginHistoryDto
    {
        public long Id { get; set; }

        public string User { get; set; }

        public string AppVersion { get; set; }

        public string OperatingSystem { get; set; }

        public string OperatingSystemVersion { get; set; }

        public string DeviceInformation { get; set; }

        public string DeviceId { get; set; }

        public string Action { get; set; }
    }
}

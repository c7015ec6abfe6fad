/*
 * Copies state between the list DTO and the detail DTO of a delivery note, and between a stored
 * local note and an edited one. A signature status becomes Signed when the detail DTO holds
 * signature bytes; otherwise it keeps the list DTO's status, and the detail DTO then mirrors the
 * list DTO. The other methods copy done flags, edited fields and change markers so that the paired
 * records stay in step.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Model;

namespace DeliverynoteOnGlass.Extensions
{
    public static class RepositoryUpdateExtension
    {
        public static void UpdateSignatureStatus(this DeliveryNoteListDto noteDto, DeliveryNoteDetailDto detailDto)
        {
            // The list DTO is updated first, so the detail lines below read its new status. For
            // example, an empty DriverSignature keeps the list's status, and the detail DTO then
            // gets that same value even if its own status differed.
            noteDto.DriverSignatureStatus = UpdateSignatureStatus(detailDto.DriverSignature, noteDto.DriverSignatureStatus);
            noteDto.CustomerSignatureStatus = UpdateSignatureStatus(detailDto.RecipientSignature, noteDto.CustomerSignatureStatus);
            noteDto.OperatorSignatureStatus = UpdateSignatureStatus(detailDto.OperatorSignature, noteDto.OperatorSignatureStatus);

            detailDto.DriverSignatureStatus = UpdateSignatureStatus(detailDto.DriverSignature, noteDto.DriverSignatureStatus);
            detailDto.CustomerSignatureStatus = UpdateSignatureStatus(detailDto.RecipientSignature, noteDto.CustomerSignatureStatus);
            detailDto.OperatorSignatureStatus = UpdateSignatureStatus(detailDto.OperatorSignature, noteDto.OperatorSignatureStatus);
        }

        /// <summary>
        /// Both DTOs receive the same flag, so the list view and the detail view agree.
        /// </summary>
        public static void UpdateMarkAsDoneFlag(this DeliveryNoteListDto noteDto,
                                                DeliveryNoteDetailDto detailDto,
                                                bool isMarkedAsDone)
        {
            noteDto.IsMarkedAsDone = isMarkedAsDone;

            detailDto.IsMarkedAsDone = isMarkedAsDone;
        }

        /// <summary>
        /// Copies only the listed edit fields from the edited note onto the record loaded from the
        /// database, and leaves the record's other fields as they were.
        /// </summary>
        public static void UpdateLocalNoteProperties(this LocalNote existingFromDatabase,
                                               LocalNote localNote)
        {
            existingFromDatabase.SummaryNoteAsJson = localNote.SummaryNoteAsJson;
            // Set to true whatever localNote.IsChangedLocally holds, so a record updated here
            // always carries the local-change marker.
            existingFromDatabase.IsChangedLocally = true;
            existingFromDatabase.IsFactorySignatureChanged = localNote.IsFactorySignatureChanged;
            existingFromDatabase.IsDriverSignatureChanged = localNote.IsDriverSignatureChanged;
            existingFromDatabase.IsRecipientSignatureChanged = localNote.IsRecipientSignatureChanged;
            existingFromDatabase.IsNoticeChanged = localNote.IsNoticeChanged;

            // ein paar Felder müssen hier gezielt neu gesetzt werden um diese speichern zu können
            existingFromDatabase.PumpDismantlingDateTimeOffsetBegin = localNote.PumpDismantlingDateTimeOffsetBegin;
            existingFromDatabase.PumpSetupDateTimeOffsetBegin = localNote.PumpSetupDateTimeOffsetBegin;
            existingFromDatabase.ConstructionSiteArrivalDateTimeOffset = localNote.ConstructionSiteArrivalDateTimeOffset;
            existingFromDatabase.ConstructionSiteDepartureDateTimeOffset = localNote.ConstructionSiteDepartureDateTimeOffset;
            existingFromDatabase.ConstructionSiteDischargingDateTimeOffsetBegin = localNote.ConstructionSiteDischargingDateTimeOffsetBegin;
            existingFromDatabase.ConstructionSiteDischargingDateTimeOffsetEnd = localNote.ConstructionSiteDischargingDateTimeOffsetEnd;
            existingFromDatabase.ConstructionSiteIdleTime = localNote.ConstructionSiteIdleTime;
            existingFromDatabase.IsActualPumpedQuantityPressed = localNote.IsActualPumpedQuantityPressed;
            // This line reaches into the nested DeliveryNote, so both notes need a non-null
            // DeliveryNote here.
            existingFromDatabase.DeliveryNote.DeliveryQuantity = localNote.DeliveryNote.DeliveryQuantity;
            existingFromDatabase.LocalTemplateSortOrderAsJson = localNote.LocalTemplateSortOrderAsJson;
            existingFromDatabase.HavePictures = localNote.HavePictures;
            existingFromDatabase.SiloNoteAsJson = localNote.SiloNoteAsJson;
        }

        /// <summary>
        /// Takes the recipient signature, its timestamp, the done flag and the customer signature
        /// status from selectedDto. The list DTO receives only the status and the done flag.
        /// </summary>
        public static void UpdateProperties(this DeliveryNoteDetailDto detailDto, DeliveryNoteListDto listDto, DeliveryNoteDetailDto selectedDto)
        {
            detailDto.RecipientSignature = selectedDto.RecipientSignature;
            detailDto.RecipientSignatureTimestamp = selectedDto.RecipientSignatureTimestamp;
            detailDto.IsMarkedAsDone = selectedDto.IsMarkedAsDone;
            detailDto.CustomerSignatureStatus = selectedDto.CustomerSignatureStatus;

            listDto.CustomerSignatureStatus = selectedDto.CustomerSignatureStatus;
            listDto.IsMarkedAsDone = selectedDto.IsMarkedAsDone;
        }

        /// <summary>
        /// Sets the general change flag and the four per-part change flags together to the same
        /// value.
        /// </summary>
        public static void SetAllLocalNoteInfosTo(this LocalNote localNote, bool value)
        {
            localNote.IsChangedLocally = value;
            localNote.IsFactorySignatureChanged = value;
            localNote.IsRecipientSignatureChanged = value;
            localNote.IsDriverSignatureChanged = value;
            localNote.IsNoticeChanged = value;
        }

        private static SignatureStatus UpdateSignatureStatus(byte[] signature, SignatureStatus existingStatus)
        {
            // A null array and a zero-length array both keep existingStatus, and any signature
            // byte gives Signed, so this helper never moves a status away from Signed.
            return signature?.Length > 0
                ? SignatureStatus.Signed
                : existingStatus;
        }
    }
}

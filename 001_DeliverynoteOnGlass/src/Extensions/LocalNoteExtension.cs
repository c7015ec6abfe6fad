/*
 * Converts delivery notes between the web service DTOs and the app's LocalNote model, and turns
 * LocalNotes back into the update, signature, notice and attachment DTOs sent out again. An
 * incoming DTO first has its null signature and notice byte arrays replaced by empty ones. For
 * pump and concrete notes, the DTO is then serialized to JSON once and that text is deserialized
 * into the list, detail and summary shapes that LocalNote.Create combines; nested notes go through
 * the same path. EqualsInternally decides whether two LocalNotes differ by comparing shared fields
 * through InternalEqual and ArticleListsAreEqual, then fields specific to pump, gravel, summary or
 * silo notes. On the way out, a time that is null, zero or DateTimeOffset.MinValue is sent as
 * null, so only recorded times are carried. The class holds no state, but several methods change
 * the objects passed to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Localization.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using Newtonsoft.Json;
using static DeliverynoteOnGlass.Extensions.LogExtension;

namespace DeliverynoteOnGlass.Extensions
{
    /// <summary>
    /// Stateless extension methods. Callers should expect the InitializeNullProperties calls to
    /// fill in the DTOs they pass, and GetOptimizeSetPriceSupplements to append to the name list it
    /// is given.
    /// </summary>
    public static class LocalNoteExtension
    {
        /// <summary>
        /// A deep copy through the note's JSON, the form it is stored in, so the copy can be
        /// edited without touching the original. What the JSON leaves out is carried over: the
        /// PDF and the stored times.
        /// </summary>
        public static LocalNote Copy(this LocalNote note)
        {
            var copy = JsonConvert.DeserializeObject<LocalNote>(JsonConvert.SerializeObject(note));
            copy.Pdf = note.Pdf;
            copy.ConstructionSiteArrivalDateTimeOffset = note.ConstructionSiteArrivalDateTimeOffset;
            copy.PumpSetupDateTimeOffsetBegin = note.PumpSetupDateTimeOffsetBegin;
            copy.ConstructionSiteDischargingDateTimeOffsetBegin = note.ConstructionSiteDischargingDateTimeOffsetBegin;
            copy.ConstructionSiteDischargingDateTimeOffsetEnd = note.ConstructionSiteDischargingDateTimeOffsetEnd;
            copy.PumpDismantlingDateTimeOffsetBegin = note.PumpDismantlingDateTimeOffsetBegin;
            copy.ConstructionSiteDepartureDateTimeOffset = note.ConstructionSiteDepartureDateTimeOffset;
            copy.ConstructionSiteIdleTime = note.ConstructionSiteIdleTime;
            return copy;
        }

        /// <summary>
        /// Deep copy of an attachment list through a JSON round trip, so the entries share no
        /// references with the source. A null list serializes to "null" and comes back as null.
        /// </summary>
        public static List<LocalNoteAttachment> Copy(this List<LocalNoteAttachment> attachments)
        {
            return JsonConvert.DeserializeObject<List<LocalNoteAttachment>>(JsonConvert.SerializeObject(attachments));
        }

        /// <summary>
        /// Typed entry point that limits which DTOs can reach the dynamic helper below.
        /// DeliveryNoteDetailDto instances are passed here from InternalEqual, so that type must be
        /// usable through one of these two overloads.
        /// </summary>
        private static void InitializeNullProperties(this DeliveryNoteBaseDto note)
        {
            InitializeNullPropertiesOnDynamic(note);
        }

        private static void InitializeNullProperties(this DeliveryNoteRootDto note)
        {
            InitializeNullPropertiesOnDynamic(note);
        }

        /// <summary>
        /// Replaces the four signature and notice arrays with empty arrays when they are null.
        /// After this, later code can compare them with SequenceEqual or check Length without a
        /// null check. The properties are bound at run time through dynamic, so an object without
        /// one of these members makes the call fail at run time instead of at compile time.
        /// </summary>
        private static void InitializeNullPropertiesOnDynamic(dynamic note)
        {
            if (note.RecipientSignature == null)
            {
                note.RecipientSignature = new byte[0];
            }

            if (note.DriverSignature == null)
            {
                note.DriverSignature = new byte[0];
            }

            if (note.OperatorSignature == null)
            {
                note.OperatorSignature = new byte[0];
            }

            if (note.HandwrittenNotice == null)
            {
                note.HandwrittenNotice = new byte[0];
            }
        }

        /// <summary>
        /// Builds the short per-note summary for the list. A null or empty collection gives an
        /// empty array rather than null. A note without a PDF reports DateTime.MinValue as its PDF
        /// modification time.
        /// </summary>
        public static SmallNoteDto[] ToSmallNotes(this SortableObservableCollection<LocalNote> localNotes)
        {
            if (localNotes == null || localNotes.Count <= 0)
            {
                return new SmallNoteDto[] { };
            }

            return localNotes.Select(x => new SmallNoteDto
            {
                AppDatabaseId = x.Id,
                BackendDatabaseId = x.BackendId,
                ModificationDateTime = x.ModifiedDate,
                PdfModificationDateTime = x.Pdf?.ModifiedDate ?? DateTime.MinValue
            }).ToArray();
        }

        /// <summary>
        /// Converts a pump note. The DTO is serialized once, and that same JSON is read back as
        /// list, summary and detail DTOs; each target type takes the members it declares and skips
        /// the rest. Null signatures and notices are filled in before serializing, so the JSON
        /// already carries empty arrays.
        /// </summary>
        public static LocalNote ToLocalNote(this PumpNoteDto pumpNoteDto, string mailAddress, ActionType actionType)
        {
            pumpNoteDto.InitializeNullProperties();

            var json = JsonConvert.SerializeObject(pumpNoteDto);

            var deliveryNote = JsonConvert.DeserializeObject<DeliveryNoteListDto>(json);
            var summary = JsonConvert.DeserializeObject<PumpDeliveryNoteDto>(json);

            // When the work is being marked done and no positive delivered quantity is present,
            // the total delivery quantity is used instead. For example, delivered null and total
            // 12 gives delivered 12. Delivered 0 and total 12 also gives 12, while delivered 5
            // stays 5.
            if (actionType == ActionType.MarkedPumpingWorkDone)
            {
                if (!summary.TotalDeliveredQuantity.HasValue || summary.TotalDeliveredQuantity.Value <= 0)
                {
                    summary.TotalDeliveredQuantity = summary.TotalDeliveryQuantity;
                }
            }

            var detail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(json);

            // Starts as an empty list so LocalNote.Create receives a list even when the DTO has no
            // nested notes.
            var nestedNotes = new List<LocalNote>();
            if (pumpNoteDto.NestedNotes != null)
            {
                nestedNotes = pumpNoteDto.NestedNotes.Select(x => x.ToLocalNote(mailAddress)).ToList();
            }

            var localNote = LocalNote.Create(mailAddress, deliveryNote, summary, detail, nestedNotes);

            localNote.DeliveryDirection = pumpNoteDto.DeliveryDirection;
            // An Id of zero or below makes both BackendId and Id fall back to AppDatabaseId. For
            // example, Id 0 and AppDatabaseId 57 gives 57 for both, while Id 900 gives 900 for
            // both. The same rule appears in every converter below.
            localNote.BackendId = pumpNoteDto.Id <= 0 ? pumpNoteDto.AppDatabaseId : pumpNoteDto.Id;
            localNote.Id = pumpNoteDto.Id <= 0 ? pumpNoteDto.AppDatabaseId : pumpNoteDto.Id;
            localNote.Pdf = pumpNoteDto.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Converts a nested note without filling in null arrays and without a summary. A null list
        /// is passed for its own nested notes. Ids and the PDF are not set here. The four flags are
        /// copied directly from the DTO after Create.
        /// </summary>
        public static LocalNote ToLocalNote(this NestedNoteDto nestedNote, string mailAddress)
        {
            var json = JsonConvert.SerializeObject(nestedNote);

            var deliveryNote = JsonConvert.DeserializeObject<DeliveryNoteListDto>(json);
            var detail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(json);

            // The cast selects the Create overload that takes a list of nested notes, because a
            // bare null would not pick one overload.
            var localNote = LocalNote.Create(mailAddress, deliveryNote, detail, (List<LocalNote>)null);

            localNote.HaveInfoText = nestedNote.HaveInfoText;
            localNote.HasCustomerSigned = nestedNote.HasCustomerSigned;
            localNote.PdfId = nestedNote.PdfId;
            localNote.HavePriceSupplements = nestedNote.HavePriceSupplements;

            return localNote;
        }

        /// <summary>
        /// Converts a concrete note through the same JSON round trip as the pump path, without a
        /// summary DTO.
        /// </summary>
        public static LocalNote ToLocalNote(this ConcreteNoteDto concreteNote, string mailAddress)
        {
            concreteNote.InitializeNullProperties();

            var json = JsonConvert.SerializeObject(concreteNote);

            var deliveryNote = JsonConvert.DeserializeObject<DeliveryNoteListDto>(json);
            var detail = JsonConvert.DeserializeObject<DeliveryNoteDetailDto>(json);

            LocalNote localNote;
            // A missing nested list becomes an empty list here, while NestedNoteDto passes null.
            if (concreteNote.NestedNotes != null)
            {
                var nestedNotes = concreteNote.NestedNotes.Select(x => x.ToLocalNote(mailAddress)).ToList();
                localNote = LocalNote.Create(mailAddress, deliveryNote, detail, nestedNotes);
            }
            else
            {
                localNote = LocalNote.Create(mailAddress, deliveryNote, detail, new List<LocalNote>());
            }

            localNote.DeliveryDirection = concreteNote.DeliveryDirection;
            // DeliveryType is copied only in this converter.
            localNote.DeliveryType = concreteNote.DeliveryType;

            localNote.BackendId = concreteNote.Id <= 0 ? concreteNote.AppDatabaseId : concreteNote.Id;
            localNote.Id = concreteNote.Id <= 0 ? concreteNote.AppDatabaseId : concreteNote.Id;
            localNote.Pdf = concreteNote.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Hourly paid tasks are given whole to LocalNote.Create with no JSON split. Only the
        /// direction, the Ids and the PDF are set afterwards.
        /// </summary>
        public static LocalNote ToLocalNote(this HourlyPaidTaskDto hourlyPaidTask, string mailAddress)
        {
            hourlyPaidTask.InitializeNullProperties();

            var localNote = LocalNote.Create(mailAddress, hourlyPaidTask);

            localNote.DeliveryDirection = hourlyPaidTask.DeliveryDirection;

            localNote.BackendId = hourlyPaidTask.Id <= 0 ? hourlyPaidTask.AppDatabaseId : hourlyPaidTask.Id;
            localNote.Id = hourlyPaidTask.Id <= 0 ? hourlyPaidTask.AppDatabaseId : hourlyPaidTask.Id;
            localNote.Pdf = hourlyPaidTask.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Takes the same DTO type as the hourly paid converter but builds the note through
        /// LocalNote.CreateSkip.
        /// </summary>
        public static LocalNote ToLocalNoteSkip(this HourlyPaidTaskDto skipNote, string mailAddress)
        {
            skipNote.InitializeNullProperties();

            var localNote = LocalNote.CreateSkip(mailAddress, skipNote);

            localNote.DeliveryDirection = skipNote.DeliveryDirection;

            localNote.BackendId = skipNote.Id <= 0 ? skipNote.AppDatabaseId : skipNote.Id;
            localNote.Id = skipNote.Id <= 0 ? skipNote.AppDatabaseId : skipNote.Id;
            localNote.Pdf = skipNote.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Bulk material notes follow the same pattern: fill in null arrays, create, then copy the
        /// direction, Ids and PDF.
        /// </summary>
        public static LocalNote ToLocalNote(this BulkMaterialNoteDto bulkMaterialNote, string mailAddress)
        {
            bulkMaterialNote.InitializeNullProperties();

            var localNote = LocalNote.Create(mailAddress, bulkMaterialNote);

            localNote.DeliveryDirection = bulkMaterialNote.DeliveryDirection;

            localNote.BackendId = bulkMaterialNote.Id <= 0 ? bulkMaterialNote.AppDatabaseId : bulkMaterialNote.Id;
            localNote.Id = bulkMaterialNote.Id <= 0 ? bulkMaterialNote.AppDatabaseId : bulkMaterialNote.Id;
            localNote.Pdf = bulkMaterialNote.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Takes the root DTO type directly, so the DeliveryNoteRootDto overload of
        /// InitializeNullProperties is used.
        /// </summary>
        public static LocalNote ToLocalNote(this DeliveryNoteRootDto mortar, string mailAddress)
        {
            mortar.InitializeNullProperties();

            var localNote = LocalNote.Create(mailAddress, mortar);

            localNote.DeliveryDirection = mortar.DeliveryDirection;

            localNote.BackendId = mortar.Id <= 0 ? mortar.AppDatabaseId : mortar.Id;
            localNote.Id = mortar.Id <= 0 ? mortar.AppDatabaseId : mortar.Id;
            localNote.Pdf = mortar.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Silo notes follow the same pattern as the other direct converters.
        /// </summary>
        public static LocalNote ToLocalNote(this SiloNoteDto siloNote, string mailAddress)
        {
            siloNote.InitializeNullProperties();

            var localNote = LocalNote.Create(mailAddress, siloNote);

            localNote.DeliveryDirection = siloNote.DeliveryDirection;

            localNote.BackendId = siloNote.Id <= 0 ? siloNote.AppDatabaseId : siloNote.Id;
            localNote.Id = siloNote.Id <= 0 ? siloNote.AppDatabaseId : siloNote.Id;
            localNote.Pdf = siloNote.PdfFile;

            return localNote;
        }

        /// <summary>
        /// Returns the note's articles as price supplement models. The entry named
        /// AppResources.NoRecordsFoundForToday is always left out, and so is any article whose name
        /// appears in appSetArticleNames.
        /// </summary>
        public static List<LocalNotePriceSupplement> GetOptimizeSetPriceSupplements(this LocalNote localNote, List<string> appSetArticleNames = null)
        {
            if (appSetArticleNames == null || appSetArticleNames.Count <= 0)
            {
                return localNote.DeliveryNoteDetail.Articles.Where(x => !x.Name.Equals(AppResources.NoRecordsFoundForToday))
                    .Select(x => x.ToModel()).ToList();
            }

            // Appends the placeholder name to the caller's list, so the list passed in grows by
            // one entry on each call.
            appSetArticleNames.Add(AppResources.NoRecordsFoundForToday);

            return localNote.DeliveryNoteDetail.Articles.Where(x => !appSetArticleNames.Contains(x.Name)).Select(x => x.ToModel()).ToList();
        }

        /// <summary>
        /// Turns an activity template into an activity for one delivery note. The quantity,
        /// activity text and foreign note number come from the caller. Timestamp is the local time
        /// at which the mapping runs.
        /// </summary>
        public static LocalNoteActivity ToModel(this ActivityTemplate template, int deliveryNoteId, double quantity, string activity,
            string foreignDeliveryNoteNumber)
        {
            return new LocalNoteActivity
            {
                DeliveryNoteId = deliveryNoteId,
                OriginalId = template.OriginalId,
                ArticleNo = template.ArticleNo,
                ArticleDescription = template.ArticleDescription,
                Type = template.Type,
                Unit = template.Unit,
                Quantity = quantity,
                Activity = activity,
                ActivityType = template.ActivityType,
                ForeignDeliveryNoteNumber = foreignDeliveryNoteNumber,
                Timestamp = DateTime.Now
            };
        }

        /// <summary>
        /// Reverse of the mapping above. It keeps only the template fields and drops the note Id,
        /// quantity, activity text, foreign number and timestamp.
        /// </summary>
        public static ActivityTemplate ToTemplateModel(this LocalNoteActivity template)
        {
            return new ActivityTemplate
            {
                OriginalId = template.OriginalId,
                ArticleNo = template.ArticleNo,
                ArticleDescription = template.ArticleDescription,
                Type = template.Type,
                Unit = template.Unit,
                ActivityType = template.ActivityType
            };
        }

        /// <summary>
        /// IsVisible is true for a positive quantity, or for any quantity when
        /// allowZeroQuantitySurcharge is set. For example, quantity 0 with the flag false gives a
        /// hidden supplement, and quantity 0 with the flag true gives a visible one.
        /// </summary>
        public static LocalNotePriceSupplement ToModel(this PriceSupplementTemplate template, int deliveryNoteId, double quantity,
            bool allowZeroQuantitySurcharge)
        {
            return new LocalNotePriceSupplement
            {
                DeliveryNoteId = deliveryNoteId,
                OriginalId = template.OriginalId,
                ArticleNo = template.ArticleNo,
                ArticleDescription = template.ArticleDescription,
                Quantity = quantity,
                Type = template.Type,
                Unit = template.Unit,
                ChargeType = template.ChargeType,
                IsVisible = quantity > 0 || allowZeroQuantitySurcharge
            };
        }

        /// <summary>
        /// Same as ToModel, and also stores the material and the foreign delivery note number, with
        /// the same visibility rule.
        /// </summary>
        public static LocalNotePriceSupplement ToExtendedModel(this PriceSupplementTemplate template, int deliveryNoteId, double quantity,
            string material, string foreignDeliveryNoteNumber, bool allowZeroQuantitySurcharge)
        {
            return new LocalNotePriceSupplement
            {
                DeliveryNoteId = deliveryNoteId,
                OriginalId = template.OriginalId,
                ArticleNo = template.ArticleNo,
                ArticleDescription = template.ArticleDescription,
                Quantity = quantity,
                Type = template.Type,
                Unit = template.Unit,
                ChargeType = template.ChargeType,
                Material = material,
                ForeignDeliveryNoteNumber = foreignDeliveryNoteNumber,
                IsVisible = quantity > 0 || allowZeroQuantitySurcharge
            };
        }

        /// <summary>
        /// Reverse of the price supplement mappings, keeping only the template fields.
        /// </summary>
        public static PriceSupplementTemplate ToTemplateModel(this LocalNotePriceSupplement template)
        {
            return new PriceSupplementTemplate
            {
                OriginalId = template.OriginalId,
                ArticleNo = template.ArticleNo,
                ArticleDescription = template.ArticleDescription,
                Type = template.Type,
                Unit = template.Unit,
                ChargeType = template.ChargeType
            };
        }

        /// <summary>
        /// Decides whether two LocalNotes carry the same content. Shared fields are compared first,
        /// then sub-notes, and then fields that depend on the note type. Any exception during the
        /// comparison is logged and gives false.
        /// </summary>
        public static bool EqualsInternally(this LocalNote localNote, object obj)
        {
            try
            {
                // Any argument that is not a LocalNote, including null, is unequal.
                if (!(obj is LocalNote note))
                {
                    return false;
                }

                var equal = InternalEqual(localNote, note);
                if (!equal)
                {
                    return false;
                }

                // Pump and concrete notes also compare their concrete sub-notes one by one. By
                // this point InternalEqual has already required both notes to report the same
                // ConcreteDeliveryNotesCount, so the same index is used on both lists.
                if (localNote.IsPumpNote || localNote.NoteType == DeliveryNoteType.Concrete)
                {
                    for (var i = 0; i < localNote.ConcreteDeliveryNotesCount; i++)
                    {
                        var localSubNote = localNote.ConcreteDeliveryNotes[i];
                        var subNote = note.ConcreteDeliveryNotes[i];

                        if (localSubNote == null || subNote == null)
                        {
                            equal = false;
                        }

                        if (!InternalEqual(localSubNote, subNote))
                        {
                            equal = false;
                        }
                    }
                }

                // Pump-specific summary fields are checked only while the notes still match. If
                // either side has no summary, the result so far is returned as is.
                if (localNote.IsPumpNote && equal)
                {
                    if (localNote.SummaryDeliveryNote == null || note.SummaryDeliveryNote == null)
                    {
                        return equal;
                    }

                    equal &= localNote.SummaryDeliveryNote.DeliveryQuantity.Equals(note.SummaryDeliveryNote.DeliveryQuantity);
                    equal &= localNote.SummaryDeliveryNote.PumpBegin.Equals(note.SummaryDeliveryNote.PumpBegin);
                    equal &= localNote.SummaryDeliveryNote.PumpEnd.Equals(note.SummaryDeliveryNote.PumpEnd);
                    equal &= localNote.SummaryDeliveryNote.PumpDurationTime.Equals(note.SummaryDeliveryNote.PumpDurationTime);
                    equal &= localNote.SummaryDeliveryNote.ConstructionSiteDepartureDateTime
                        .Equals(note.SummaryDeliveryNote.ConstructionSiteDepartureDateTime);
                }

                // && binds tighter than ||, so this branch applies to every gravel note, and to
                // summary notes only when DeliveryDirection is 1.
                if (localNote.NoteType == DeliveryNoteType.Gravel ||
                    localNote?.NoteType == DeliveryNoteType.Summary && localNote?.DeliveryDirection == 1)
                {
                    equal &= localNote.DeliveryNote.DeliveryQuantity.Equals(note.DeliveryNote.DeliveryQuantity);

                    equal &= localNote.IsActualPumpedQuantityPressed.Equals(note.IsActualPumpedQuantityPressed);
                }

                // Silo fields are compared with Equals on the left-hand value. If either note has
                // no SiloNote, the result so far is returned.
                if (localNote.NoteType == DeliveryNoteType.Silo)
                {
                    if (localNote.SiloNote == null || note.SiloNote == null)
                    {
                        return equal;
                    }

                    equal &= localNote.SiloNote.ConstructionSiteArrivalDateTime.Equals(note.SiloNote.ConstructionSiteArrivalDateTime);
                    equal &= localNote.SiloNote.ConstructionSiteDepartureDateTime.Equals(note.SiloNote.ConstructionSiteDepartureDateTime);
                    equal &= localNote.SiloNote.ConstructionSiteWaitingForDischargingDateTime
                        .Equals(note.SiloNote.ConstructionSiteWaitingForDischargingDateTime);

                    equal &= localNote.SiloNote.WeighingreferenceNo.Equals(note.SiloNote.WeighingreferenceNo);
                    equal &= localNote.SiloNote.WeighingReferenceNoSecondWeighing.Equals(note.SiloNote.WeighingReferenceNoSecondWeighing);
                    equal &= localNote.SiloNote.ForeignWeighingReferenceNo.Equals(note.SiloNote.ForeignWeighingReferenceNo);
                    equal &= localNote.SiloNote.SiloNo.Equals(note.SiloNote.SiloNo);
                    equal &= localNote.SiloNote.SiloName.Equals(note.SiloNote.SiloName);
                    equal &= localNote.SiloNote.SiloTypeNo.Equals(note.SiloNote.SiloTypeNo);
                    equal &= localNote.SiloNote.SiloTypeName.Equals(note.SiloNote.SiloTypeName);
                    equal &= localNote.SiloNote.SiloTransportActionType.Equals(note.SiloNote.SiloTransportActionType);
                }

                return equal;
            }
            catch (Exception ex)
            {
                ex.LogError();
                return false;
            }
        }

        /// <summary>
        /// Compares the fields shared by all note types. The result is built up with &amp;=, so
        /// once any check fails it stays false.
        /// </summary>
        private static bool InternalEqual(LocalNote other, LocalNote note)
        {
            // A behavior counts as new only when note has behaviors and other either has none, has
            // a name that note lacks, has a differing PayLoad for the same name, or has a
            // different number of behaviors. When note has no behaviors, this check never flags a
            // difference.
            var haveNewBehavior = false;
            if (note.DeliveryNote?.Behaviors != null && note.DeliveryNote.Behaviors.Count > 0)
            {
                if (other.DeliveryNote.Behaviors == null)
                {
                    haveNewBehavior = true;
                }
                else
                {
                    other.DeliveryNote.Behaviors.ForEach(y =>
                    {
                        var deliveryNoteBehavior = note.DeliveryNote
                            .Behaviors.FirstOrDefault(z => z.Name == y.Name);

                        if (deliveryNoteBehavior == null)
                        {
                            haveNewBehavior = true;
                        }
                        else
                        {
                            if (deliveryNoteBehavior.PayLoad != y.PayLoad)
                            {
                                haveNewBehavior = true;
                            }
                        }
                    });

                    // The count check covers behaviors present only in note, which the loop over
                    // other's behaviors cannot see.
                    if (!haveNewBehavior)
                    {
                        haveNewBehavior = other.DeliveryNote.Behaviors.Count != note.DeliveryNote.Behaviors.Count;
                    }
                }
            }

            if (other.DeliveryNote == null && note.DeliveryNote != null)
            {
                return false;
            }

            var left = other.DeliveryNote?.ProductionOrderDeliveryNoteText ?? string.Empty;
            var right = note.DeliveryNote?.ProductionOrderDeliveryNoteText ?? string.Empty;

            // Fills in null signature and notice arrays on both details, which changes the notes
            // being compared. This keeps the SequenceEqual checks further down from receiving
            // null.
            other.DeliveryNoteDetail?.InitializeNullProperties();
            note.DeliveryNoteDetail?.InitializeNullProperties();

            var articleListsAreEqual = ArticleListsAreEqual(other, note);

            // A missing production order text on either side counts as an empty string, so null
            // and "" compare equal.
            var result = !haveNewBehavior && left.Equals(right) && articleListsAreEqual;

            result &= other.IsMarkedAsDone == note.IsMarkedAsDone && other.IsPumpNote == note.IsPumpNote &&
                      other.HaveInfoText == note.HaveInfoText &&
                      other.HavePriceSupplements == note.HavePriceSupplements && other.HasCustomerSigned == note.HasCustomerSigned &&
                      other.PdfId == note.PdfId && other.Pdf?.ModifiedDate == note.Pdf?.ModifiedDate &&
                      other.ConcreteDeliveryNotesCount == note.ConcreteDeliveryNotesCount;

            result &= other.ConstructionSiteArrivalDateTimeOffset == note.ConstructionSiteArrivalDateTimeOffset &&
                      other.ConstructionSiteDischargingDateTimeOffsetBegin == note.ConstructionSiteDischargingDateTimeOffsetBegin &&
                      other.ConstructionSiteDischargingDateTimeOffsetEnd == note.ConstructionSiteDischargingDateTimeOffsetEnd &&
                      other.ConstructionSiteDepartureDateTimeOffset == note.ConstructionSiteDepartureDateTimeOffset &&
                      other.PumpDismantlingDateTimeOffsetBegin == note.PumpDismantlingDateTimeOffsetBegin &&
                      other.PumpSetupDateTimeOffsetBegin == note.PumpSetupDateTimeOffsetBegin &&
                      other.ConstructionSiteIdleTime == note.ConstructionSiteIdleTime &&
                      other.LocalTemplateSortOrderAsJson == note.LocalTemplateSortOrderAsJson && other.HavePictures == note.HavePictures;

            result &= other.DeliveryNote?.IsMarkedAsDone == note.DeliveryNote?.IsMarkedAsDone &&
                      other.DeliveryNote?.OperatorSignatureStatus == note.DeliveryNote?.OperatorSignatureStatus &&
                      other.DeliveryNote?.DriverSignatureStatus == note.DeliveryNote?.DriverSignatureStatus &&
                      other.DeliveryNote?.CustomerSignatureStatus == note.DeliveryNote?.CustomerSignatureStatus &&
                      other.DeliveryNote?.DeliveryQuantity == note.DeliveryNote?.DeliveryQuantity &&
                      Equals(other.DeliveryNote.CustomerAddressLine1, note.DeliveryNote.CustomerAddressLine1);

            // Detail fields are compared only when both notes have a detail. If either detail is
            // null, this whole block is skipped rather than counted as a difference.
            if (other.DeliveryNoteDetail != null && note.DeliveryNoteDetail != null)
            {
                result &= other.DeliveryNoteDetail.DeliveryQuantity.Equals(note.DeliveryNoteDetail.DeliveryQuantity) &&
                          other.DeliveryNoteDetail.IsMarkedAsDone.Equals(note.DeliveryNoteDetail.IsMarkedAsDone) &&
                          other.DeliveryNoteDetail.AdditionalWaterOnSite.Equals(note.DeliveryNoteDetail.AdditionalWaterOnSite) &&
                          other.DeliveryNoteDetail.ReturnConcreteQuantity.Equals(note.DeliveryNoteDetail.ReturnConcreteQuantity) &&
                          other.DeliveryNoteDetail.Admixtures.Count == note.DeliveryNoteDetail.Admixtures.Count &&
                          other.DeliveryNoteDetail.CementAndAdditives.Count == note.DeliveryNoteDetail.CementAndAdditives.Count &&
                          other.DeliveryNoteDetail.Articles.Count == note.DeliveryNoteDetail.Articles.Count &&
                          other.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeEnd ==
                          note.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeEnd &&
                          other.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin ==
                          note.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeBegin &&
                          other.DeliveryNoteDetail.ConstructionSiteArrivalDateTime == note.DeliveryNoteDetail.ConstructionSiteArrivalDateTime &&
                          other.DeliveryNoteDetail.ConstructionSiteWaitingForDischargingDateTime ==
                          note.DeliveryNoteDetail.ConstructionSiteWaitingForDischargingDateTime &&
                          other.DeliveryNoteDetail.WaterAdjustment == note.DeliveryNoteDetail.WaterAdjustment &&
                          other.DeliveryNoteDetail.TotalDeliveredQuantity == note.DeliveryNoteDetail.TotalDeliveredQuantity &&
                          other.DeliveryNoteDetail.CustomerNo == note.DeliveryNoteDetail.CustomerNo &&
                          other.DeliveryNoteDetail.ConstructionSiteNo == note.DeliveryNoteDetail.ConstructionSiteNo &&
                          other.DeliveryNoteDetail.ConcreteSpecificationNo == note.DeliveryNoteDetail.ConcreteSpecificationNo &&
                          other.DeliveryNoteDetail.ProductionDateTime == note.DeliveryNoteDetail.ProductionDateTime &&
                          other.DeliveryNoteDetail.DeliveryDate == note.DeliveryNoteDetail.DeliveryDate &&
                          other.DeliveryNoteDetail.OperatorSignature.SequenceEqual(note.DeliveryNoteDetail.OperatorSignature) &&
                          other.DeliveryNoteDetail.DriverSignature.SequenceEqual(note.DeliveryNoteDetail.DriverSignature) &&
                          other.DeliveryNoteDetail.RecipientSignature.SequenceEqual(note.DeliveryNoteDetail.RecipientSignature) &&
                          other.DeliveryNoteDetail.HandwrittenNotice.SequenceEqual(note.DeliveryNoteDetail.HandwrittenNotice);
            }

            // The ?. operators make a missing summary compare as null, so two notes without a
            // summary match, and a summary on only one side makes the fields differ unless that
            // side's values are null as well.
            result &= other.SummaryDeliveryNote?.TotalDeliveryQuantity == note.SummaryDeliveryNote?.TotalDeliveryQuantity &&
                      other.SummaryDeliveryNote?.PumpConcreteDayOrderNo == note.SummaryDeliveryNote?.PumpConcreteDayOrderNo &&
                      other.SummaryDeliveryNote?.ConstructionSiteDepartureDateTime ==
                      note.SummaryDeliveryNote?.ConstructionSiteDepartureDateTime;

            result &= other.SiloNoteAsJson == note.SiloNoteAsJson;

            // Attachments are compared by count only, with a null list counting as zero.
            var noteAttachments = note.LocalNoteAttachments?.Count() ?? 0;
            var otherAttachments = other.LocalNoteAttachments?.Count() ?? 0;
            result &= noteAttachments == otherAttachments;

            return result;
        }

        /// <summary>
        /// Lists match when the counts are equal and each article in note finds an article in other
        /// with the same name, quantity, unit and charge type. Order is ignored. For example, [A,
        /// B] against [B, A] matches.
        /// </summary>
        private static bool ArticleListsAreEqual(LocalNote other, LocalNote note)
        {
            var articleListsAreEqual = true;
            if (note.DeliveryNoteDetail.Articles.Count.Equals(other.DeliveryNoteDetail.Articles.Count))
            {
                foreach (var article in note.DeliveryNoteDetail.Articles)
                {
                    if (other.DeliveryNoteDetail.Articles.FirstOrDefault(x =>
                            x.Name.Equals(article.Name) && x.Quantity.Equals(article.Quantity) &&
                            x.ArticleUnit.Equals(article.ArticleUnit) &&
                            x.ChargeType.Equals(article.ChargeType)) == null)
                    {
                        articleListsAreEqual = false;
                    }
                }
            }
            else
            {
                articleListsAreEqual = false;
            }

            return articleListsAreEqual;
        }

        /// <summary>
        /// Builds the time update from the detail's TimeSpans. It returns null when arrival,
        /// discharging begin and end, and waiting time are all null or zero.
        /// </summary>
        public static UpdateTimestampsInDeliveryDto ToTimeStampDto(this DeliveryNoteDetailDto detail)
        {
            if (detail.ConstructionSiteArrivalDateTime.IsTimeSpanNullOrZero() &&
                detail.ConstructionSiteDischargingDateTimeBegin.IsTimeSpanNullOrZero() &&
                detail.ConstructionSiteDischargingDateTimeEnd.IsTimeSpanNullOrZero() &&
                detail.ConstructionSiteWaitingForDischargingDateTime.IsTimeSpanNullOrZero())
            {
                return null;
            }

            // Each zero span is sent as null. Waiting time is the exception: a null waiting time
            // becomes TimeSpan.Zero. For example, arrival 07:30 with everything else unset gives
            // arrival 07:30, begin and end null, and waiting 00:00.
            return new UpdateTimestampsInDeliveryDto
            {
                ConstructionSiteArrivalDateTime = !detail.ConstructionSiteArrivalDateTime.IsTimeSpanNullOrZero()
                    ? detail.ConstructionSiteArrivalDateTime
                    : null,
                ConstructionSiteDischargingDateTimeBegin =
                    !detail.ConstructionSiteDischargingDateTimeBegin.IsTimeSpanNullOrZero()
                        ? detail.ConstructionSiteDischargingDateTimeBegin
                        : null,
                ConstructionSiteDischargingDateTimeEnd = !detail.ConstructionSiteDischargingDateTimeEnd.IsTimeSpanNullOrZero()
                    ? detail.ConstructionSiteDischargingDateTimeEnd
                    : null,
                ConstructionSiteWaitingForDischargingDateTime = detail.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero
            };
        }

        /// <summary>
        /// Same rule as the TimeSpan version but for the note's DateTimeOffsets, where
        /// DateTimeOffset.MinValue counts as unset. The departure time is part of the all-unset
        /// check, and the waiting time is still read from the detail as a TimeSpan.
        /// </summary>
        public static UpdateDateTimesInDeliveryNoteDto ToDateTimeOffsetDto(this LocalNote note)
        {
            if (note.ConstructionSiteArrivalDateTimeOffset.IsDateTimeOffsetNullOrZero() &&
                note.ConstructionSiteDischargingDateTimeOffsetBegin.IsDateTimeOffsetNullOrZero() &&
                note.ConstructionSiteDischargingDateTimeOffsetEnd.IsDateTimeOffsetNullOrZero() &&
                note.DeliveryNoteDetail.ConstructionSiteWaitingForDischargingDateTime.IsTimeSpanNullOrZero() &&
                note.ConstructionSiteDepartureDateTimeOffset.IsDateTimeOffsetNullOrZero())
            {
                return null;
            }

            return new UpdateDateTimesInDeliveryNoteDto
            {
                ConstructionSiteArrivalDateTime = !note.ConstructionSiteArrivalDateTimeOffset.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteArrivalDateTimeOffset
                    : null,
                ConstructionSiteDischargingDateTimeBegin = !note.ConstructionSiteDischargingDateTimeOffsetBegin.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteDischargingDateTimeOffsetBegin
                    : null,
                ConstructionSiteDischargingDateTimeEnd =
                    !note.ConstructionSiteDischargingDateTimeOffsetEnd.IsDateTimeOffsetNullOrZero()
                        ? note.ConstructionSiteDischargingDateTimeOffsetEnd
                        : null,
                ConstructionSiteDepatureDateTime = !note.ConstructionSiteDepartureDateTimeOffset.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteDepartureDateTimeOffset
                    : null,
                ConstructionSiteWaitingForDischargingDateTime = note.DeliveryNoteDetail.ConstructionSiteWaitingForDischargingDateTime ??
                                                                TimeSpan.Zero
            };
        }

        public static UpdateDateTimesInDeliveryNoteDto ToDateTimeOffsetDto(this SiloNoteDto summaryNote, LocalNote note)
        {
            // Idle time is the discharging end's time of day minus the arrival's time of day. It
            // is used only when both are present and neither falls exactly at midnight, and
            // otherwise stays zero. For example, arrival 08:15 and end 09:40 gives 01:25. Dates
            // are ignored, so an end earlier in the day than the arrival gives a negative span.
            var constructionSiteIdleTime = TimeSpan.Zero;
            if (note.ConstructionSiteDischargingDateTimeOffsetEnd != null && note.ConstructionSiteDischargingDateTimeOffsetEnd.Value.TimeOfDay != TimeSpan.Zero)
            {
                if (note.ConstructionSiteArrivalDateTimeOffset != null && note.ConstructionSiteArrivalDateTimeOffset.Value.TimeOfDay != TimeSpan.Zero)
                {
                    constructionSiteIdleTime = note.ConstructionSiteDischargingDateTimeOffsetEnd.Value.TimeOfDay -
                            note.ConstructionSiteArrivalDateTimeOffset.Value.TimeOfDay;
                }
            }

            // Unlike the LocalNote overload, this one never returns null and sends no discharging
            // begin or end.
            return new UpdateDateTimesInDeliveryNoteDto
            {
                ConstructionSiteArrivalDateTime = !note.ConstructionSiteArrivalDateTimeOffset.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteArrivalDateTimeOffset
                    : null,
                ConstructionSiteDepatureDateTime = !note.ConstructionSiteDepartureDateTimeOffset.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteDepartureDateTimeOffset
                    : null,
                ConstructionSiteWaitingForDischargingDateTime = note.DeliveryNoteDetail.ConstructionSiteWaitingForDischargingDateTime ??
                                                                TimeSpan.Zero,
                ConstructionSiteIdleTime = constructionSiteIdleTime
            };
        }

        /// <summary>
        /// Pump variant that never returns null. It adds pump setup and dismantling times from the
        /// note, and takes pump duration and delivery quantity from the summary DTO.
        /// </summary>
        public static UpdateDateTimesInDeliveryNoteDto ToDateTimeOffsetDto(this PumpDeliveryNoteDto summaryNote, LocalNote note)
        {
            return new UpdateDateTimesInDeliveryNoteDto
            {
                ConstructionSiteArrivalDateTime = !note.ConstructionSiteArrivalDateTimeOffset.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteArrivalDateTimeOffset
                    : null,
                ConstructionSiteDischargingDateTimeBegin = !note.ConstructionSiteDischargingDateTimeOffsetBegin.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteDischargingDateTimeOffsetBegin
                    : null,
                ConstructionSiteDischargingDateTimeEnd =
                    !note.ConstructionSiteDischargingDateTimeOffsetEnd.IsDateTimeOffsetNullOrZero()
                        ? note.ConstructionSiteDischargingDateTimeOffsetEnd
                        : null,
                PumpSetupDateTimeBegin = !note.PumpSetupDateTimeOffsetBegin.IsDateTimeOffsetNullOrZero()
                    ? note.PumpSetupDateTimeOffsetBegin
                    : null,
                PumpDismantlinglDateTimeBegin = !note.PumpDismantlingDateTimeOffsetBegin.IsDateTimeOffsetNullOrZero()
                    ? note.PumpDismantlingDateTimeOffsetBegin
                    : null,
                ConstructionSiteDepatureDateTime = !note.ConstructionSiteDepartureDateTimeOffset.IsDateTimeOffsetNullOrZero()
                    ? note.ConstructionSiteDepartureDateTimeOffset
                    : null,
                ConstructionSiteWaitingForDischargingDateTime = note.DeliveryNoteDetail.ConstructionSiteWaitingForDischargingDateTime ??
                                                                TimeSpan.Zero,
                PumpDuration = summaryNote.PumpDurationTime,
                DeliveryQuantity = summaryNote.DeliveryQuantity
            };
        }

        /// <summary>
        /// Null or exactly zero counts as unset.
        /// </summary>
        private static bool IsTimeSpanNullOrZero(this TimeSpan? timespan)
        {
            return !timespan.HasValue || timespan.Value == TimeSpan.Zero;
        }

        /// <summary>
        /// Null or DateTimeOffset.MinValue counts as unset. Any other value, including midnight on
        /// a real date, counts as set.
        /// </summary>
        private static bool IsDateTimeOffsetNullOrZero(this DateTimeOffset? dateTimeOffset)
        {
            return !dateTimeOffset.HasValue || dateTimeOffset.Value == DateTimeOffset.MinValue;
        }

        /// <summary>
        /// Null gives DateTimeOffset.MinValue, which IsDateTimeOffsetNullOrZero treats as unset.
        /// Any other span is added to today's local date and takes the local time zone offset. For
        /// example, 07:30 gives today at 07:30 local time, and a span of 25 hours lands on tomorrow
        /// at 01:00.
        /// </summary>
        private static DateTimeOffset GetDateTimeOffset(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
            {
                return DateTimeOffset.MinValue;
            }

            var systemTime = DateTime.Now.Date;
            var dateTime = systemTime.Add(timeSpan.Value);
            return new DateTimeOffset(dateTime);
        }

        /// <summary>
        /// Pump variant of the TimeSpan update, which never returns null. Arrival comes from the
        /// detail, and discharging begin and end come from the summary's PumpBegin and PumpEnd. A
        /// null waiting time is sent as zero.
        /// </summary>
        public static UpdateTimestampsInDeliveryDto ToTimeStampDto(this PumpDeliveryNoteDto summaryNote, DeliveryNoteDetailDto detail)
        {
            return new UpdateTimestampsInDeliveryDto
            {
                ConstructionSiteArrivalDateTime = !detail.ConstructionSiteArrivalDateTime.IsTimeSpanNullOrZero()
                    ? detail.ConstructionSiteArrivalDateTime
                    : null,
                PumpSetupDateTimeBegin = !summaryNote.PumpSetupDateTimeBegin.IsTimeSpanNullOrZero()
                    ? summaryNote.PumpSetupDateTimeBegin
                    : null,
                ConstructionSiteDischargingDateTimeBegin = !summaryNote.PumpBegin.IsTimeSpanNullOrZero()
                    ? summaryNote.PumpBegin
                    : null,
                ConstructionSiteDischargingDateTimeEnd = !summaryNote.PumpEnd.IsTimeSpanNullOrZero()
                    ? summaryNote.PumpEnd
                    : null,
                PumpDismantlinglDateTimeBegin = !summaryNote.PumpDismantlinglDateTimeBegin.IsTimeSpanNullOrZero()
                    ? summaryNote.PumpDismantlinglDateTimeBegin
                    : null,
                ConstructionSiteDepatureDateTime = !summaryNote.ConstructionSiteDepartureDateTime.IsTimeSpanNullOrZero()
                    ? summaryNote.ConstructionSiteDepartureDateTime
                    : null,
                PumpDuration = summaryNote.PumpDurationTime,
                ConstructionSiteWaitingForDischargingDateTime = detail.ConstructionSiteWaitingForDischargingDateTime ?? TimeSpan.Zero,
                DeliveryQuantity = summaryNote.DeliveryQuantity
            };
        }

        /// <summary>
        /// Collects only signatures that are present, not empty, and flagged as changed, in the
        /// order driver, operator, recipient. The empty arrays set by InitializeNullProperties are
        /// therefore never sent. The operator signature is gated by IsFactorySignatureChanged.
        /// </summary>
        public static List<SignatureDto> ToSignatureDto(this LocalNote localNote)
        {
            var detail = localNote.DeliveryNoteDetail;

            var signatures = new List<SignatureDto>();

            if (detail.DriverSignature != null && detail.DriverSignature.Length > 0 &&
                localNote.IsDriverSignatureChanged)
            {
                signatures.Add(new SignatureDto
                {
                    Role = SignatureRole.Driver,
                    Signature = detail.DriverSignature
                });
            }

            if (detail.OperatorSignature != null && detail.OperatorSignature.Length > 0 &&
                localNote.IsFactorySignatureChanged)
            {
                signatures.Add(new SignatureDto
                {
                    Role = SignatureRole.Operator,
                    Signature = detail.OperatorSignature
                });
            }

            if (detail.RecipientSignature != null && detail.RecipientSignature.Length > 0 &&
                localNote.IsRecipientSignatureChanged)
            {
                signatures.Add(new SignatureDto
                {
                    Role = SignatureRole.Recipient,
                    Signature = detail.RecipientSignature
                });
            }

            return signatures;
        }

        /// <summary>
        /// Returns null only for a null notice. An empty array, which InitializeNullProperties
        /// produces, still yields a dto.
        /// </summary>
        public static NoticeDto ToNoticeDto(this DeliveryNoteDetailDto detail)
        {
            if (detail.HandwrittenNotice != null)
            {
                return new NoticeDto
                {
                    HandwrittenNotice = detail.HandwrittenNotice
                };
            }

            return null;
        }

        /// <summary>
        /// Sets the display text and total quantity on the supplement and returns it. Without a
        /// LocalNote, the supplement is returned unchanged.
        /// </summary>
        public static LocalNotePriceSupplement AddPriceSupplementDisplayInformation(this LocalNotePriceSupplement note, LocalNote localNote)
        {
            if (localNote == null)
            {
                return note;
            }

            var result = note;
            // Per-delivery-quantity charges show the rate in the text, and their total is the rate
            // times the note's delivery quantity. For example, quantity 2.5 and delivery quantity
            // 8 gives a total of 20. The "0.##" format prints 2.5 as "2.5", 3 as "3" and 1.256 as
            // "1.26", using the current culture's decimal separator.
            if (note.ChargeType == ChargeType.QuantityXDeliveryQuantity)
            {
                var quantity = $"{note.Quantity:0.##}";

                result.PriceSupplementDescription = note.ArticleDescription + " (" + quantity + " " + note.Unit.ToLocalizedText() + "/" +
                                                    localNote.DeliveryNoteDetail.QuantityUnit.ToLocalizedText() + ")";

                // If either factor is zero or negative, the total falls back to the supplement's
                // own quantity.
                if (note.Quantity > 0 && localNote.DeliveryNoteDetail.DeliveryQuantity > 0)
                {
                    result.PriceSupplementTotalQuantity = note.Quantity * (double)localNote.DeliveryNoteDetail.DeliveryQuantity;
                }
                else
                {
                    result.PriceSupplementTotalQuantity = note.Quantity;
                }
            }
            else
            {
                result.PriceSupplementDescription = note.ArticleDescription;
                result.PriceSupplementTotalQuantity = note.Quantity;
            }

            return result;
        }

        /// <summary>
        /// Builds the upload dto with the image bytes and thumbnail as Base64 strings. The type is
        /// always sent as Image. Convert.ToBase64String throws on a null array.
        /// </summary>
        public static AttachmentDto ToDto(this LocalNoteAttachment attachment, string userMail)
        {
            return new AttachmentDto
            {
                AttachmentType = AttachmentType.Image,
                CustomerSystemId = attachment.CustomerSystemId,
                CompanyNo = attachment.CompanyNo,
                DeliverynoteNo = attachment.DeliveryNoteNo,
                PlantNo = attachment.PlantNo,
                ProductionDateTime = attachment.ProductionDateTime,
                CaptureTimestamp = attachment.CaptureTimeStamp,
                Latitude = attachment.Latitude,
                Longitude = attachment.Longitude,
                AttachmentData = Convert.ToBase64String(attachment.AttachmentData),
                ThumbnailData = Convert.ToBase64String(attachment.Thumbnail),
                UserMail = userMail,
                FileName = attachment.FileName
            };
        }

        /// <summary>
        /// Reverse mapping of a received attachment, marked as synced and linked to the given local
        /// note Id. The type is converted between the two enums by name, so Enum.Parse throws if
        /// the local enum lacks that name. Convert.FromBase64String throws on text that is not
        /// valid Base64.
        /// </summary>
        public static LocalNoteAttachment ToLocalAttachment(this AttachmentDto attachment, int deliveryNoteId)
        {
            return new LocalNoteAttachment
            {
                AttachmentType = (Enums.AttachmentType)Enum.Parse(typeof(Enums.AttachmentType), attachment.AttachmentType.ToString()),
                CustomerSystemId = attachment.CustomerSystemId,
                CompanyNo = attachment.CompanyNo,
                DeliveryNoteNo = attachment.DeliverynoteNo,
                PlantNo = attachment.PlantNo,
                ProductionDateTime = attachment.ProductionDateTime,
                CaptureTimeStamp = attachment.CaptureTimestamp,
                Latitude = attachment.Latitude,
                Longitude = attachment.Longitude,
                AttachmentData = Convert.FromBase64String(attachment.AttachmentData),
                Thumbnail = Convert.FromBase64String(attachment.ThumbnailData),
                BackendId = attachment.BackendId,
                DeliveryNoteId = deliveryNoteId,
                IsSyncedToBackend = true,
                FileName = attachment.FileName
            };
        }
    }
}

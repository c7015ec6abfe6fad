/*
 * Turns a delivery note's detail DTO and its local note into the ordered list of detail groups
 * that the detail view shows. Each private builder makes one group: it asks the invisible-property
 * behaviors for one DetailInfo row per field, may overwrite a row's value, label flags or
 * container, and returns null when nothing worth showing is left. CreateDetailGroupsList is the
 * only public entry point. It calls the builders in a fixed order and keeps the non-null groups.
 * GetFormattedDateTime and GetFactoryDetails format values for the general group.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Extensions;
using DeliverynoteOnGlass.Localization.Models;
using DeliverynoteOnGlass.Model;

using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common.Enums;
using Xamarin.Forms;
using AppResources = DeliverynoteOnGlass.Resources.AppResources;
using DeliveryNoteWebService.Common.Dtos;

namespace DeliverynoteOnGlass.Views.Shared
{
    public static class DetailGroupExtension
    {
        /// <summary>
        /// Builds every group from the same invisible-property set, which is read once from the
        /// note's behaviors and passed to each builder. The order of the AddNotNull calls is the
        /// order of the groups in the result. Builders whose data is absent (no bulk or silo note,
        /// no contact phone, no visible rows) return null, and the call adds nothing for them. The
        /// method does not take a null localNote or DTO into account.
        /// </summary>
        public static List<DetailGroup> CreateDetailGroupsList(
            this DeliveryNoteDetailDto deliveryNoteDetailDto,
            LocalNote localNote,
            LocalizedResources localizedResources,
            CultureInfo cultureInfo)
        {
            var result = new DetailGroupCollection();
            // One try covers all builders. If any builder throws, the later groups are skipped,
            // the groups already added are kept, and the partial list is returned.
            try
            {
                // Every builder checks its rows against this behavior collection, so the same
                // fields are hidden or shown across all groups of one note.
                var invisibleProperties = localNote.DeliveryNote.Behaviors.GetInvisiblePropertyBehavior();
                result.AddNotNull(deliveryNoteDetailDto.CreateGeneralDetailGroup(localizedResources, localNote, cultureInfo, invisibleProperties));

                result.AddNotNull(deliveryNoteDetailDto.CreateDetailGroupWithImportantInformation(localizedResources, localNote, cultureInfo, invisibleProperties));

                // Both the bulk and silo builders are extensions on possibly-null sub-notes of the
                // local note. They return null themselves when their sub-note is absent, so no
                // check is needed here.
                result.AddNotNull(localNote.BulkMaterialNote.CreateBulkNoteDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(localNote.SiloNote.CreateSiloNoteDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));

                // The change-site loading group is built from the same silo note. It only yields a
                // group when the silo action is ChangeSite.
                result.AddNotNull(localNote.SiloNote.CreateSiloChangeSiteLoadingDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateCustomerDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateConstructionSiteDetailGroup(localNote, localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateConstructionSiteContactPhoneGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateConstructionSiteContactMobileGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateDistributorSiteDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateVehicleAndDriverDetailGroup(localizedResources, invisibleProperties, localNote.NoteType, localNote));

                result.AddNotNull(deliveryNoteDetailDto.CreateConcreteDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateCementAndAdditiveDetailGroup(localizedResources, localNote, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateAdmixturesDetailGroup(localizedResources, localNote, invisibleProperties, localNote.NoteType));

                result.AddNotNull(deliveryNoteDetailDto.CreateSurchargeDetailGroup(localizedResources, invisibleProperties, localNote.NoteType));
            }
            catch (Exception ex)
            {
                // The exception is logged as a warning without awaiting the logger, so the caller
                // gets the partial result at once.
                MagicLogger.Instance.LogWarn($"Exception: {ex}").SafeFireAndForget();
            }

            return result;
        }

        #region BuildDetailGroups

        /// <summary>
        /// Lists the note's articles as surcharge rows, leaving out any article that is already
        /// recorded as an activity for this note. When no article row is left, it returns a single
        /// placeholder row rather than null. So once the head check passes, the group always has at
        /// least one row.
        /// </summary>
        private static DetailGroup CreateSurchargeDetailGroup(
           this DeliveryNoteDetailDto deliveryNoteDetailDto,
           LocalizedResources localizedResources,
           InvisiblePropertyBehaviorCollection invisibleProperties,
           DeliveryNoteType noteType)
        {
            // The head row is only used as a gate: when GetDetailInfo gives null for the Articles
            // field, the whole surcharge group is dropped.
            var head = invisibleProperties.GetDetailInfo(localizedResources["Surcharge"], () => deliveryNoteDetailDto.Articles, noteType);
            if (head == null)
            {
                return null;
            }

            var detailInfos = new DetailGroup(localizedResources["Surcharge"], true, true, new DetailInfoCollection());

            // This is a deferred LINQ query, so it is evaluated again by each Contains call below.
            // Names are compared after ToLower on both sides, which makes the match
            // case-insensitive. Activities without an ArticleDescription are skipped before the
            // lowercase step.
            var activityIds = ContentManager.Instance.GetAllActivitiesForNoteWith(deliveryNoteDetailDto.Id).Where(y => y.ArticleDescription != null).Select(y => y.ArticleDescription.ToLower());
            // An article whose Name is null would throw on ToLower. That ends the whole build in
            // the caller's catch.
            foreach (var article in deliveryNoteDetailDto.Articles.Where(y => !activityIds.Contains(y.Name.ToLower())))
            {
                var paricel = article.ToModel();
                // The "0.##" format keeps at most two decimals and drops trailing zeros: 2.50
                // prints as "2.5" and 3 prints as "3".
                var amountDescription = $"{article.Quantity:0.##}";
                // A quantity of zero or less is treated as 1. Then the per-unit charge still
                // multiplies out to the delivery quantity.
                var totalDeliveredQuantity = article.Quantity > 0 ? article.Quantity : 1;
                // The delivery quantity gets the same floor of 1 when it is zero or negative.
                var quantity = (deliveryNoteDetailDto.DeliveryQuantity > 0 ? deliveryNoteDetailDto.DeliveryQuantity : 1);

                // Worked example: an article quantity of 2.5 and a delivery quantity of 8 give
                // "20". An article quantity of 0 and a delivery quantity of 8 give "8".
                var amount = $"{(totalDeliveredQuantity * quantity):0.##}";

                // Per-delivery-unit articles show the rate in the label, as in "Name (2.5
                // unit/deliveryUnit)", and the multiplied total as the value.
                if (paricel.ChargeType == ChargeType.QuantityXDeliveryQuantity)
                {
                    detailInfos.AddNotNull(new DetailInfo($"{article.Name} ({amountDescription} {article.ArticleUnit.ToLocalizedText()}/{deliveryNoteDetailDto.QuantityUnit.ToLocalizedText()})", $"{amount} {article.ArticleUnit.ToLocalizedText()}"));
                }

                else if (article.Quantity > 0)
                {
                    detailInfos.AddNotNull(new DetailInfo($"{article.Name}", $"{amountDescription} {article.ArticleUnit.ToLocalizedText()}"));
                }
            }

            if (detailInfos.Count == 0)
            {
                // Placeholder row with the localized "NoRecordsFoundForToday" text and an empty
                // value, so the group is never shown empty.
                detailInfos.AddNotNull(new DetailInfo($"{localizedResources["NoRecordsFoundForToday"]}", string.Empty));
            }

            return detailInfos;
        }

        /// <summary>
        /// Lists each admixture by material name, with an empty value. The group is returned even
        /// when the Admixtures list is empty, because there is no count check here. For pump notes,
        /// both group flags and each row's PrintContent are false.
        /// </summary>
        private static DetailGroup CreateAdmixturesDetailGroup(
            this DeliveryNoteDetailDto deliveryNoteDetailDto,
            LocalizedResources localizedResources,
            LocalNote localNote,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType)
        {

            // As in the surcharge group, this row only decides whether the group exists. It is
            // never added itself.
            var head = invisibleProperties.GetDetailInfo(localizedResources["Admixtures"], () => deliveryNoteDetailDto.Admixtures, noteType);
            if (head == null)
            {
                return null;
            }

            var detailInfos = new DetailGroup(localizedResources["Admixtures"], !localNote.IsPumpNote, !localNote.IsPumpNote, new DetailInfoCollection());
            foreach (var admixture in deliveryNoteDetailDto.Admixtures)
            {
                detailInfos.AddNotNull(new DetailInfo(admixture.MaterialName, "")
                {
                    PrintContent = !localNote.IsPumpNote,
                    PrintHeader = true,
                });
            }

            return detailInfos;
        }

        /// <summary>
        /// Same shape as the admixtures group, but each row's value is the producer name of the
        /// cement or additive. PrintContent again follows !IsPumpNote, and an empty list still
        /// yields a group.
        /// </summary>
        private static DetailGroup CreateCementAndAdditiveDetailGroup(
            this DeliveryNoteDetailDto deliveryNoteDetailDto,
            LocalizedResources localizedResources,
            LocalNote localNote,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType)
        {

            var head = invisibleProperties.GetDetailInfo(localizedResources["CementAndAdditives"], () => deliveryNoteDetailDto.CementAndAdditives, noteType);
            if (head == null)
            {
                return null;
            }

            var detailInfos = new DetailGroup(localizedResources["CementAndAdditives"], !localNote.IsPumpNote, !localNote.IsPumpNote, new DetailInfoCollection());
            foreach (var cement in deliveryNoteDetailDto.CementAndAdditives)
            {
                detailInfos.AddNotNull(new DetailInfo(cement.MaterialName, cement.MaterialProducerName)
                {
                    PrintContent = !localNote.IsPumpNote,
                    PrintHeader = true,
                });
            }

            return detailInfos;
        }

        /// <summary>
        /// Requests eighteen concrete fields in display order. Each one either becomes a row or is
        /// dropped when GetDetailInfo returns null. The "this" parameter is the detail DTO, even
        /// though it is named localNote. The group title "Concrete" is a fixed key, not a localized
        /// text.
        /// </summary>
        private static DetailGroup CreateConcreteDetailGroup(
            this DeliveryNoteDetailDto localNote,
            LocalizedResources localizedResources,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType)
        {
            var concreteDetailGroup = new DetailGroup("Concrete", false, true, new DetailInfoCollection());
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ConcreteSpecificationDetail"], () => localNote.ConcreteSpecificationNo, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ConcreteSpecificationName"], () => localNote.ConcreteSpecificationName, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["CompressionStrengthClass"], () => localNote.CompressionStrengthClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ConsistenceClass"], () => localNote.ConsistenceClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["UpperAggregateSize"], () => localNote.UpperAggregateSize, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ChloridClass"], () => localNote.ChloridClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ExtendedWorkabilityTimeInHour"], () => localNote.ExtendedWorkabilityTimeInHour, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["WcOnDeliveryNote"], () => localNote.WcOnDeliveryNote, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["StrengthDevelopment"], () => localNote.StrengthDevelopment, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ExposureClass"], () => localNote.ExposureClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["DensityClass"], () => localNote.DensityClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["MoistureClass"], () => localNote.MoistureClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Cementtype"], () => localNote.Cementtype, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["UFICode"], () => localNote.UFICode, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["AreaOfApplication"], () => localNote.AreaOfApplication, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Application"], () => localNote.Application, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ConcreteClass"], () => localNote.ConcreteClass, noteType));
            concreteDetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["RecyclingClass"], () => localNote.RecyclingClass, noteType));
            // Null when none of the eighteen rows survived, so the caller adds no empty concrete
            // section.
            if (concreteDetailGroup.Count > 0)
            {
                return concreteDetailGroup;
            }

            return null;
        }

        /// <summary>
        /// Shows silo identity, the transport action and the three weights. All weights are shown
        /// in tons, whatever unit the note uses elsewhere.
        /// </summary>
        private static DetailGroup CreateSiloNoteDetailGroup(
           this SiloNoteDto siloNote,
           LocalizedResources localizedResources,
           InvisiblePropertyBehaviorCollection invisibleProperties,
           DeliveryNoteType noteType)
        {
            if (siloNote == null)
            {
                return null;
            }
            // The unit text is fixed to tons. The cast to a nullable type selects the
            // ToLocalizedText overload that takes QuantityUnit?.
            var quantity = ((QuantityUnit?)QuantityUnit.Tons).ToLocalizedText();
            DetailGroup silodetailGroup = new DetailGroup("SiloNote", false, true, new DetailInfoCollection());
            silodetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Silo_SiloNo"], () => siloNote.SiloNo, noteType));
            silodetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Silo_Description"], () => siloNote.SiloName, noteType));
            silodetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Silo_TypeDescription"], () => siloNote.SiloTypeName, noteType));
            // The resource key is built from the enum member name, so the ChangeSite action reads
            // "SiloAction_ChangeSite". Each action value needs a matching resource entry.
            var name = localizedResources["SiloAction_" + siloNote.SiloTransportActionType.ToString()];
            var siloAction = invisibleProperties.GetDetailInfo(localizedResources["Silo_SiloAction"], () => siloNote.SiloTransportActionType, noteType);
            if (siloAction != null)
            {
                // The row is requested for the raw enum field. Its value is then replaced with the
                // localized action text.
                siloAction.Value = name;
            }
            silodetailGroup.AddNotNull(siloAction);
            var nettoWeight = invisibleProperties.GetDetailInfo(localizedResources["Nettoweight"], () => siloNote.Nettoweight, noteType);
            if (nettoWeight != null)
            {
                // "N" uses the current culture's number format. With en-US, 12345.6 shows as
                // "12,345.60" followed by the tons text.
                nettoWeight.Value = $"{siloNote.Nettoweight:N} {quantity}";
            }
            silodetailGroup.AddNotNull(nettoWeight);
            silodetailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["WeighingreferenceNo"], () => siloNote.WeighingreferenceNo, noteType));
            var bruttoWeight = invisibleProperties.GetDetailInfo(localizedResources["Bruttoweight"], () => siloNote.Bruttoweight, noteType);
            if (bruttoWeight != null)
            {
                bruttoWeight.Value = $"{siloNote.Bruttoweight:N} {quantity}";
            }

            silodetailGroup.AddNotNull(bruttoWeight);
            var taraWeight = invisibleProperties.GetDetailInfo(localizedResources["Taraweight"], () => siloNote.Taraweight, noteType);
            if (taraWeight != null)
            {
                taraWeight.Value = $"{siloNote.Taraweight:N} {quantity}";
            }
            silodetailGroup.AddNotNull(taraWeight);


            // Null when every silo row was hidden.
            if (silodetailGroup.Count > 0)
            {
                return silodetailGroup;
            }
            return null;
        }

        /// <summary>
        /// Shows the source construction site of a silo that is moving from one site to another. It
        /// has the same layout as the construction-site group: address rows share the group header
        /// as their Container, and a navigation-icon row is added at the end.
        /// </summary>
        private static DetailGroup CreateSiloChangeSiteLoadingDetailGroup(
           this SiloNoteDto siloNote,
           LocalizedResources localizedResources,
           InvisiblePropertyBehaviorCollection invisibleProperties,
           DeliveryNoteType noteType)
        {
            if (siloNote == null)
            {
                return null;
            }

            // Only the ChangeSite action has a source site worth showing. Every other action gives
            // no group.
            if (siloNote.SiloTransportActionType != SiloTransportActionType.ChangeSite)
            {
                return null;
            }

            DetailGroup detailGroup = new DetailGroup("SiloSourceConstructionSite", false, true, new DetailInfoCollection());
            // Plain concatenation: postal code "12345" and location "Town" give "12345 Town". If
            // both are null, the result is a single space.
            var constructionSite = siloNote.SiloSourceConstructionSitePostalCode + " " + siloNote.SiloSourceConstructionSiteLocation;

            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Silo_SourceConstructionSiteNo"], () => siloNote.SiloSourceConstructionSiteNo, noteType));
            var silo_SourceConstructionSite = invisibleProperties.GetDetailInfo(localizedResources["Silo_SourceConstructionSite"], () => siloNote.SiloSourceConstructionSiteAddressLine1, noteType);
            if (silo_SourceConstructionSite != null)
            {
                // The address rows point their Container at the group header, which ties them to
                // the header row of this group.
                silo_SourceConstructionSite.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(silo_SourceConstructionSite);
            // The description key here is a literal, not a localized text. PrintDescription is
            // turned off below, so the label is not printed.
            var customerAddressLine2 = invisibleProperties.GetDetailInfo("CustomerAddressLine2", () => siloNote.SiloSourceConstructionSiteAddressLine2, noteType);
            if (customerAddressLine2 != null)
            {
                customerAddressLine2.PrintDescription = false;
                customerAddressLine2.Container = detailGroup.Header;
                // An empty second address line keeps its row but does not print its content.
                if (string.IsNullOrEmpty(customerAddressLine2.Value))
                {
                    customerAddressLine2.PrintContent = false;
                }
            }

            detailGroup.AddNotNull(customerAddressLine2);
            var customerStreet = invisibleProperties.GetDetailInfo("CustomerStreet", () => siloNote.SiloSourceConstructionSiteStreet, noteType);
            if (customerStreet != null)
            {
                customerStreet.PrintDescription = false;
                customerStreet.Container = detailGroup.Header;
                if (string.IsNullOrEmpty(customerStreet.Value))
                {
                    customerStreet.PrintContent = false;
                }
            }

            detailGroup.AddNotNull(customerStreet);
            var customerPostalCode = invisibleProperties.GetDetailInfo("CustomerPostalCode", () => siloNote.SiloSourceConstructionSitePostalCode, noteType);
            if (customerPostalCode != null)
            {
                // The postal-code row is requested for the postal code alone. It then shows postal
                // code and location together.
                customerPostalCode.Value = constructionSite;
                customerPostalCode.PrintDescription = false;
                customerPostalCode.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(customerPostalCode);

            // This row carries only the navigation image and always has empty text. Android and
            // the other platforms use different image file names.
            var goToLocation = new DetailInfo(string.Empty, string.Empty)
            {
                PrintContent = false,
                PrintHeader = false,
                HeaderImage = Device.RuntimePlatform == "Android" ? ImageSource.FromFile("GoToLocation.png") : ImageSource.FromFile("goto.png"),
                Container = detailGroup.Header
            };
            detailGroup.AddNotNull(goToLocation);

            // The icon row is always added, so a count above 1 means that at least one real
            // address row survived.
            if (detailGroup.Count > 1)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Shows the bulk material's net weight, weighing reference number, gross weight and tare
        /// weight, in the unit of the bulk note itself. It returns null when the note has no bulk
        /// part, or when every row is hidden.
        /// </summary>
        private static DetailGroup CreateBulkNoteDetailGroup(
           this BulkMaterialNoteDto localNote,
           LocalizedResources localizedResources,
           InvisiblePropertyBehaviorCollection invisibleProperties,
           DeliveryNoteType noteType)
        {
            if (localNote == null)
            {
                return null;
            }

            // Unlike the silo group, the unit comes from the bulk note. It is cast to nullable to
            // use the same ToLocalizedText overload.
            var quanity = ((QuantityUnit?)localNote.QuantityUnit).ToLocalizedText();
            DetailGroup detailGroup = new DetailGroup("BulkMaterial", false, true, new DetailInfoCollection());

            var nettoWeight = invisibleProperties.GetDetailInfo(localizedResources["Nettoweight"], () => localNote.Nettoweight, noteType);
            if (nettoWeight != null)
            {
                // With "N" and en-US, a net weight of 24000 shows as "24,000.00" plus the unit
                // text.
                nettoWeight.Value = $"{localNote.Nettoweight:N} {quanity}";
            }

            detailGroup.AddNotNull(nettoWeight);
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["WeighingreferenceNo"], () => localNote.WeighingreferenceNo, noteType));
            var bruttoWeight = invisibleProperties.GetDetailInfo(localizedResources["Bruttoweight"], () => localNote.Bruttoweight, noteType);
            if (bruttoWeight != null)
            {
                bruttoWeight.Value = $"{localNote.Bruttoweight:N} {quanity}";
            }
            detailGroup.AddNotNull(bruttoWeight);
            var taraWeight = invisibleProperties.GetDetailInfo(localizedResources["Taraweight"], () => localNote.Taraweight, noteType);
            if (taraWeight != null)
            {
                taraWeight.Value = $"{localNote.Taraweight:N} {quanity}";
            }

            detailGroup.AddNotNull(taraWeight);

            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Vehicle, licence number, vehicle types, driver and pump jib length, in that order. The
        /// LocalNote parameter is passed in by the caller but is not read here.
        /// </summary>
        private static DetailGroup CreateVehicleAndDriverDetailGroup(
            this DeliveryNoteDetailDto localNote,
            LocalizedResources localizedResources,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType,
            LocalNote note)
        {
            DetailGroup detailGroup = new DetailGroup("VehicleAndDriver", false, true, new DetailInfoCollection());
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["VehicleNo"], () => localNote.VehicleNo, noteType));
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["VehicleRegistrationNo"], () => localNote.VehicleLicenseNumber, noteType));
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["VehicleTypeNo"], () => localNote.VehicleTypeNo, noteType));
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["OrderedVehicleType"], () => localNote.OrderedVehicleTypeNo, noteType));
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["DriverDetail"], () => localNote.DriverName, noteType));
            var jib = invisibleProperties.GetDetailInfo(localizedResources["JibLength"], () => localNote.PumpDeliveredJibLength, noteType);

            if (jib != null)
            {
                // With no jib length, the row keeps whatever value GetDetailInfo gave it.
                if (localNote.PumpDeliveredJibLength.HasValue)
                {
                    // Whole lengths are printed without decimals, and fractional ones with "N": 42
                    // gives "42 m", and 42.5 gives "42.50 m" in a culture with two decimal digits.
                    if (localNote?.PumpDeliveredJibLength % 1 == 0)
                    {
                        jib.Value = $"{int.Parse(localNote.PumpDeliveredJibLength.ToString())} m";
                    }
                    else
                    {
                        jib.Value = $"{localNote.PumpDeliveredJibLength:N} m";
                    }
                }
            }

            detailGroup.AddNotNull(jib);

            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Distributor address block. Whether the first address line is empty controls the group's
        /// third constructor flag and every row's PrintContent. So with no first address line the
        /// rows stay in the group, but their content is not printed.
        /// </summary>
        private static DetailGroup CreateDistributorSiteDetailGroup(
            this DeliveryNoteDetailDto localNote,
            LocalizedResources localizedResources,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType)
        {
            var hasValue = !string.IsNullOrEmpty(localNote.DistributorAddressLine1);
            DetailGroup detailGroup = new DetailGroup("DistributorSite", false, hasValue, new DetailInfoCollection());
            // Interpolation turns null parts into empty text: postal code "12345" and a null
            // location give "12345 ".
            var distributerSite = $"{localNote.DistributorPostalCode} {localNote.DistributorLocation}";
            var distributorDetail = invisibleProperties.GetDetailInfo(localizedResources["DistributorDetail"], () => localNote.DistributorAddressLine1, noteType);
            if (distributorDetail != null)
            {
                distributorDetail.PrintContent = hasValue;
            }

            detailGroup.AddNotNull(distributorDetail);
            var distributorAddressLine2 = invisibleProperties.GetDetailInfo("DistributorAddressLine2", () => localNote.DistributorAddressLine2, noteType);
            if (distributorAddressLine2 != null)
            {
                distributorAddressLine2.PrintContent = hasValue;
                distributorAddressLine2.PrintDescription = false;
            }

            detailGroup.AddNotNull(distributorAddressLine2);
            var customerStreet = invisibleProperties.GetDetailInfo("DistributorStreet", () => localNote.DistributorStreet, noteType);
            if (customerStreet != null)
            {
                customerStreet.PrintContent = hasValue;
                customerStreet.PrintDescription = false;
            }

            detailGroup.AddNotNull(customerStreet);
            var distributorPostalCode = invisibleProperties.GetDetailInfo("DistributorPostalCode", () => localNote.DistributorPostalCode, noteType);
            if (distributorPostalCode != null)
            {
                distributorPostalCode.PrintContent = hasValue;
                // The postal-code row shows postal code and location together, and hides its own
                // label.
                distributorPostalCode.Value = distributerSite;
                distributorPostalCode.PrintDescription = false;
            }
            detailGroup.AddNotNull(distributorPostalCode);

            // Null only when GetDetailInfo hid all four distributor rows.
            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Construction-site block: number, address lines, postal code with location, a
        /// navigation-icon row, and the unloading or loading point. Every row except the site
        /// number uses the group header as its Container.
        /// </summary>
        private static DetailGroup CreateConstructionSiteDetailGroup(
            this DeliveryNoteDetailDto deliveryNoteDetailDto,
            LocalNote localNote,
            LocalizedResources localizedResources,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType)
        {
            DetailGroup detailGroup = new DetailGroup("ConstructionSite", false, true, new DetailInfoCollection());

            // "12345" and "Town" give "12345 Town". Two nulls give a single space.
            var constructionSite = deliveryNoteDetailDto.ConstructionSitePostalCode + " " + deliveryNoteDetailDto.ConstructionSiteLocation;
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ConstructionSiteNumberLabel"], () => deliveryNoteDetailDto.ConstructionSiteNo, noteType));
            var constructionSiteDetail = invisibleProperties.GetDetailInfo(localizedResources["ConstructionSiteDetail"], () => deliveryNoteDetailDto.ConstructionSiteAddressLine1, noteType);
            if (constructionSiteDetail != null)
            {
                constructionSiteDetail.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(constructionSiteDetail);
            // Reuses the customer address keys as literal labels. Their descriptions are switched
            // off, so these keys are not printed.
            var constructionSiteAddressLine2 = invisibleProperties.GetDetailInfo("CustomerAddressLine2", () => deliveryNoteDetailDto.ConstructionSiteAddressLine2, noteType);
            if (constructionSiteAddressLine2 != null)
            {
                constructionSiteAddressLine2.PrintDescription = false;
                constructionSiteAddressLine2.Container = detailGroup.Header;
                if (string.IsNullOrEmpty(constructionSiteAddressLine2.Value))
                {
                    constructionSiteAddressLine2.PrintContent = false;
                }
            }

            detailGroup.AddNotNull(constructionSiteAddressLine2);
            var constructionSiteStreet = invisibleProperties.GetDetailInfo("CustomerStreet", () => deliveryNoteDetailDto.ConstructionSiteStreet, noteType);
            if (constructionSiteStreet != null)
            {
                constructionSiteStreet.PrintDescription = false;
                constructionSiteStreet.Container = detailGroup.Header;
                if (string.IsNullOrEmpty(constructionSiteStreet.Value))
                {
                    constructionSiteStreet.PrintContent = false;
                }
            }

            detailGroup.AddNotNull(constructionSiteStreet);
            var constructionSitePostalCode = invisibleProperties.GetDetailInfo("CustomerPostalCode", () => deliveryNoteDetailDto.ConstructionSitePostalCode, noteType);
            if (constructionSitePostalCode != null)
            {
                constructionSitePostalCode.Value = constructionSite;
                constructionSitePostalCode.PrintDescription = false;
                constructionSitePostalCode.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(constructionSitePostalCode);

            var goToLocation = new DetailInfo(string.Empty, string.Empty)
            {
                PrintContent = false,
                PrintHeader = false,
                HeaderImage = Device.RuntimePlatform == "Android" ? ImageSource.FromFile("GoToLocation.png") : ImageSource.FromFile("goto.png"),
                Container = detailGroup.Header
            };
            detailGroup.AddNotNull(goToLocation);

            // The same unloading-point field is labelled as a loading point for gravel notes whose
            // DeliveryDirection is 1, the case that GetFactoryDetails also handles in the general
            // group.
            var key = "TransportOrders_UnloadingPoint";
            if (noteType == DeliveryNoteType.Gravel && localNote.DeliveryDirection == 1)
            {
                key = "TransportOrders_LoadingPoint";
            }

            var unlodingPoint = invisibleProperties.GetDetailInfo(localizedResources[key], () => deliveryNoteDetailDto.ConstructionSiteUnloadingpointName, noteType);
            if (unlodingPoint != null)
            {
                unlodingPoint.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(unlodingPoint);

            // The icon row is always present, so more than one row means that at least one real
            // site row survived.
            if (detailGroup.Count > 1)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Contact block for the construction-site phone. It is skipped entirely when there is no
        /// phone number. The contact person is requested twice: first as a plain row, then as a row
        /// with the phone-call image whose Container is the group header.
        /// </summary>
        private static DetailGroup CreateConstructionSiteContactPhoneGroup(
           this DeliveryNoteDetailDto localNote,
           LocalizedResources localizedResources,
           InvisiblePropertyBehaviorCollection invisibleProperties,
           DeliveryNoteType noteType)
        {
            // Without a phone number there is nothing to call, so no group is built even if a
            // contact name exists.
            if (string.IsNullOrEmpty(localNote.ConstructionSiteContactPhone))
            {
                return null;
            }

            var detailGroup = new DetailGroup("ConstructionSiteContactPhone", false, false, new DetailInfoCollection());
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["ConstructionSiteContact"], () => localNote.ConstructionSiteContact, noteType));
            var constructionSiteContact = invisibleProperties.GetDetailInfo(localizedResources["ConstructionSiteContact"], () => localNote.ConstructionSiteContact, noteType);
            if (constructionSiteContact != null)
            {
                // Android and the other platforms use different image file names for the call
                // icon.
                constructionSiteContact.HeaderImage = Device.RuntimePlatform == "Android" ? ImageSource.FromFile("StartPhoneCall.png") : ImageSource.FromFile("calling.png");
                constructionSiteContact.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(constructionSiteContact);
            var phoneNumber = invisibleProperties.GetDetailInfo(localizedResources["PhoneNumber"], () => localNote.ConstructionSiteContactPhone, noteType);
            if (phoneNumber != null)
            {
                phoneNumber.Container = detailGroup.Header;
            }

            detailGroup.AddNotNull(phoneNumber);

            // The group needs at least two kept rows. A lone kept row gives null.
            if (detailGroup.Count > 1)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Mobile contact block with a single row, returned only when that row is kept.
        /// </summary>
        private static DetailGroup CreateConstructionSiteContactMobileGroup(
          this DeliveryNoteDetailDto localNote,
          LocalizedResources localizedResources,
          InvisiblePropertyBehaviorCollection invisibleProperties,
          DeliveryNoteType noteType)
        {
            // Without a mobile number the group is not built.
            if (string.IsNullOrEmpty(localNote.ConstructionSiteContactMobilePhone))
            {
                return null;
            }

            var detailGroup = new DetailGroup("ConstructionSiteContactMobile", false, true, new DetailInfoCollection());
            // The row is requested for the contact-name field under the "MobileNumber" label, and
            // its value is then replaced by the mobile number. Whether the row appears therefore
            // depends on GetDetailInfo's result for the contact field.
            var constructionSiteContact = invisibleProperties.GetDetailInfo(localizedResources["MobileNumber"], () => localNote.ConstructionSiteContact, noteType);
            if (constructionSiteContact != null)
            {
                constructionSiteContact.Value = localNote.ConstructionSiteContactMobilePhone;
                constructionSiteContact.Container = detailGroup.Header;
            }
            detailGroup.AddNotNull(constructionSiteContact);

            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Customer block: number, name, address lines, postal code with location, and orderer.
        /// Unlike the site groups, these rows get no Container and no icon row.
        /// </summary>
        private static DetailGroup CreateCustomerDetailGroup(
            this DeliveryNoteDetailDto localNote,
            LocalizedResources localizedResources,
            InvisiblePropertyBehaviorCollection invisibleProperties,
            DeliveryNoteType noteType)
        {
            DetailGroup detailGroup = new DetailGroup("Customer", false, true, new DetailInfoCollection());

            // "12345" and "Town" give "12345 Town". Two nulls give a single space.
            var customerSite = localNote.CustomerPostalCode + " " + localNote.CustomerLocation;
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["CustomerNumberLabel"], () => localNote.CustomerNo, noteType));
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Customer"], () => localNote.CustomerAddressLine1, noteType));
            var customerAddressLine2 = invisibleProperties.GetDetailInfo("CustomerAddressLine2", () => localNote.CustomerAddressLine2, noteType);
            if (customerAddressLine2 != null)
            {
                customerAddressLine2.PrintDescription = false;
                // An empty second address line stays in the group but prints no content.
                if (string.IsNullOrEmpty(customerAddressLine2.Value))
                {
                    customerAddressLine2.PrintContent = false;
                }
            }
            detailGroup.AddNotNull(customerAddressLine2);
            var customerStreet = invisibleProperties.GetDetailInfo("CustomerStreet", () => localNote.CustomerStreet, noteType);
            if (customerStreet != null)
            {
                customerStreet.PrintDescription = false;
                if (string.IsNullOrEmpty(customerStreet.Value))
                {
                    customerStreet.PrintContent = false;
                }
            }
            detailGroup.AddNotNull(customerStreet);
            var customerPostalCode = invisibleProperties.GetDetailInfo("CustomerPostalCode", () => localNote.CustomerPostalCode, noteType);
            if (customerPostalCode != null)
            {
                customerPostalCode.Value = customerSite;
                // The combined postal line always prints its content, even when the combined text
                // is only a space.
                customerPostalCode.PrintContent = true;
                customerPostalCode.PrintDescription = false;
            }
            detailGroup.AddNotNull(customerPostalCode);
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["Orderer"], () => localNote.Orderer, noteType));
            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// General block. The visibility checks here use the local note's NoteType, while the other
        /// groups use the noteType passed to them. The date row uses DeliveryDate for pump notes
        /// and ProductionDateTime otherwise, and optional times are added only when they are set.
        /// Factory details and delivery type depend on the note kind.
        /// </summary>
        private static DetailGroup CreateGeneralDetailGroup(
            this DeliveryNoteDetailDto localNote,
            LocalizedResources localizedResources,
            LocalNote note,
            CultureInfo cultureInfo,
            InvisiblePropertyBehaviorCollection invisibleProperties)
        {
            DetailGroup detailGroup = new DetailGroup("General", false, true, new DetailInfoCollection());

            // Maps the delivery type to resource text ahead of time. Any value other than
            // Collection and Delivery maps to an empty string.
            var deliveryType = localNote.DeliveryType switch
            {
                DeliveryType.Collection => AppResources.Collection,
                DeliveryType.Delivery => AppResources.Delivery,
                _ => string.Empty,
            };
            detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["DeliveryNoteNo"], () => note.DeliveryNote.No, note.NoteType));

            // The ordered construction-site start and end times exist only on hourly-paid task
            // notes.
            if (note.HourlyPaidTaskNote != null)
            {
                var orderConstructionSiteTimeStart = invisibleProperties.GetDetailInfo(localizedResources["OrderConstructionSiteTime"], () => note.HourlyPaidTaskNote.OrderConstructionSiteTime, note.NoteType);

                if (orderConstructionSiteTimeStart != null)
                {
                    // The raw DateTime value is replaced with the pattern chosen by
                    // GetFormattedDateTime. A null time gives an empty value.
                    orderConstructionSiteTimeStart.Value = GetFormattedDateTime(cultureInfo, note.HourlyPaidTaskNote.OrderConstructionSiteTime);
                }
                detailGroup.AddNotNull(orderConstructionSiteTimeStart);

                var orderConstructionSiteTimeEnd = invisibleProperties.GetDetailInfo(localizedResources["OrderConstructionSiteTimeEnd"], () => note.HourlyPaidTaskNote.OrderConstructionSiteTimeEnd, note.NoteType);

                if (orderConstructionSiteTimeEnd != null)
                {
                    orderConstructionSiteTimeEnd.Value = GetFormattedDateTime(cultureInfo, note.HourlyPaidTaskNote.OrderConstructionSiteTimeEnd);
                }

                detailGroup.AddNotNull(orderConstructionSiteTimeEnd);
            }

            // Pump notes show the delivery date under the "Date" label. Other notes show the
            // production date and time under the same label.
            if (note.IsPumpNote)
            {
                var deliveryDate = invisibleProperties.GetDetailInfo(localizedResources["Date"], () => localNote.DeliveryDate, note.NoteType);
                if (deliveryDate != null)
                {
                    deliveryDate.Value = GetFormattedDateTime(cultureInfo, localNote.DeliveryDate);
                }
                detailGroup.AddNotNull(deliveryDate);
            }
            else
            {
                var productionDateTime = invisibleProperties.GetDetailInfo(localizedResources["Date"], () => localNote.ProductionDateTime, note.NoteType);
                if (productionDateTime != null)
                {
                    productionDateTime.Value = GetFormattedDateTime(cultureInfo, localNote.ProductionDateTime);
                }
                detailGroup.AddNotNull(productionDateTime);
            }

            if (localNote.DayOrderOrderedFirstSiteTime != null)
            {
                // A time equal to DateTime.MinValue counts as unset and adds no row.
                if (localNote.DayOrderOrderedFirstSiteTime.Value > DateTime.MinValue)
                {
                    var factoryArrivalTime = invisibleProperties.GetDetailInfo(localizedResources["DayOrderOrderedFirstSiteTime"], () => localNote.DayOrderOrderedFirstSiteTime, note.NoteType);
                    if (factoryArrivalTime != null)
                    {
                        factoryArrivalTime.Value = GetFormattedDateTime(cultureInfo, localNote.DayOrderOrderedFirstSiteTime);
                    }

                    detailGroup.AddNotNull(factoryArrivalTime);
                }
            }
            if (localNote.ConcreteJourneyThereEndTargetTime != null)
            {
                if (localNote.ConcreteJourneyThereEndTargetTime.Value > DateTime.MinValue)
                {
                    var concreteJourneyThereEndTargetTime = invisibleProperties.GetDetailInfo(localizedResources["ConcreteJourneyThereEndTargetTime"], () => localNote.ConcreteJourneyThereEndTargetTime, note.NoteType);
                    if (concreteJourneyThereEndTargetTime != null)
                    {
                        concreteJourneyThereEndTargetTime.Value = GetFormattedDateTime(cultureInfo, localNote.ConcreteJourneyThereEndTargetTime);
                    }

                    detailGroup.AddNotNull(concreteJourneyThereEndTargetTime);
                }
            }

            // Here the branch reads NoteType from the DTO, while the construction-site group reads
            // it from the note. For outgoing gravel (direction 1), the factory row is requested
            // through the DeliveryType field and its value becomes the text from
            // GetFactoryDetails.
            if (localNote.NoteType == DeliveryNoteType.Gravel && note.DeliveryDirection == 1)
            {
                var factoryDetail = GetFactoryDetails(note);
                var factoryDetails = invisibleProperties.GetDetailInfo(localizedResources["FactoryDetails"], () => localNote.DeliveryType, note.NoteType);
                if (factoryDetails != null)
                {
                    factoryDetails.Value = factoryDetail;
                }
                detailGroup.AddNotNull(factoryDetails);
            }
            else
            {
                // In every other case, the plant name is shown directly under the "FactoryDetails"
                // label.
                detailGroup.AddNotNull(invisibleProperties.GetDetailInfo(localizedResources["FactoryDetails"], () => localNote.PlantName, note.NoteType));
            }
            // Pump notes get no delivery-type row.
            if (!note.IsPumpNote)
            {
                var selectedDeliveryType = invisibleProperties.GetDetailInfo(localizedResources["DeliveryType"], () => localNote.DeliveryType, note.NoteType);
                if (selectedDeliveryType != null)
                {
                    selectedDeliveryType.Value = deliveryType;
                }

                detailGroup.AddNotNull(selectedDeliveryType);
            }

            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        /// <summary>
        /// Quantity block: the delivery quantity, the two totals when they are positive, and the
        /// water adjustment in litres when it is positive. The group title "Importend" is a fixed
        /// key, not localized text.
        /// </summary>
        private static DetailGroup CreateDetailGroupWithImportantInformation(
            this DeliveryNoteDetailDto localNote,
            LocalizedResources localizedResources,
            LocalNote note,
            CultureInfo cultureInfo,
            InvisiblePropertyBehaviorCollection invisibleProperties)
        {
            DetailGroup detailGroup = new DetailGroup("Importend", false, true, new DetailInfoCollection());

            var quanity = localNote.QuantityUnit.ToLocalizedText();
            // The delivery-quantity row is requested through the DeliveryType field, and its value
            // is then replaced with quantity and unit, for example "8 unit". A zero quantity is
            // still shown.
            var quantity = invisibleProperties.GetDetailInfo(localizedResources["DeliveryQuantity"], () => localNote.DeliveryType, note.NoteType);
            if (quantity != null)
            {
                quantity.Value = $"{localNote.DeliveryQuantity} {quanity}";
            }

            detailGroup.AddNotNull(quantity);

            if (localNote.TotalDeliveredQuantity != null)
            {
                // A null or non-positive total adds no row. The same rule applies to the delivery
                // total and the water adjustment below.
                if (localNote.TotalDeliveredQuantity.Value > 0)
                {
                    var totalDeliveredAmount = invisibleProperties.GetDetailInfo(localizedResources["TotalDeliveredQuantity"], () => localNote.TotalDeliveredQuantity, note.NoteType);
                    if (totalDeliveredAmount != null)
                    {
                        totalDeliveredAmount.Value = $"{localNote.TotalDeliveredQuantity} {quanity}";
                    }

                    detailGroup.AddNotNull(totalDeliveredAmount);
                }
            }

            if (localNote.TotalDeliveryQuantity != null)
            {
                if (localNote.TotalDeliveryQuantity.Value > 0)
                {
                    var totalDeliveredAmount = invisibleProperties.GetDetailInfo(localizedResources["TotalDeliveryQuantity"], () => localNote.TotalDeliveryQuantity, note.NoteType);
                    if (totalDeliveredAmount != null)
                    {
                        totalDeliveredAmount.Value = $"{localNote.TotalDeliveryQuantity} {quanity}";
                    }

                    detailGroup.AddNotNull(totalDeliveredAmount);
                }
            }

            if (localNote.WaterAdjustment != null)
            {
                if (localNote.WaterAdjustment.Value > 0)
                {
                    var waterAdjustment = invisibleProperties.GetDetailInfo(localizedResources["WaterAdjustment"], () => localNote.WaterAdjustment, note.NoteType);
                    if (waterAdjustment != null)
                    {
                        // The water adjustment is always labelled in litres ("l").
                        waterAdjustment.Value = $"{localNote.WaterAdjustment} l";
                    }

                    detailGroup.AddNotNull(waterAdjustment);
                }
            }

            if (detailGroup.Count > 0)
            {
                return detailGroup;
            }

            return null;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Formats a nullable time for display. The two-letter language code only chooses the
        /// pattern: "en" gets "dd/MM/yyyy hh:mm tt", and every other language gets "dd.MM.yyyy
        /// HH:mm". A null input becomes an empty string through ToString, fails TryParse, and
        /// returns an empty string.
        /// </summary>
        static string GetFormattedDateTime(CultureInfo cultureInfo, DateTime? dateTime)
        {
            var datePattern = cultureInfo.TwoLetterISOLanguageName == "en" ? "dd/MM/yyyy" : "dd.MM.yyyy";
            // With "en", 14:05 prints as "02:05 PM". Otherwise it prints as "14:05". The AM/PM
            // designator comes from the current culture, because the ToString call below does not
            // pass cultureInfo.
            var timePattern = cultureInfo.TwoLetterISOLanguageName == "en" ? "hh:mm tt" : "HH:mm";

            // The value makes a round trip through text in the current culture. If that text
            // cannot be parsed back, the result is an empty string.
            if (DateTime.TryParse(dateTime.ToString(), out DateTime result))
            {
                return result.ToString(datePattern + " " + timePattern);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds "FactoryNo FactoryName / PlantNo PlantName" from the bulk note. When the factory
        /// part is blank, only the plant part is returned. When both are blank, the result is
        /// empty. With no bulk note, the result is also empty.
        /// </summary>
        static string GetFactoryDetails(LocalNote note)
        {
            string result = string.Empty;
            string factory = string.Empty;
            string plant = string.Empty;
            if (note.BulkMaterialNote == null)
            {
                return result;
            }

            try
            {
                // When both parts are null, this concatenation gives a single space.
                // IsNullOrWhiteSpace below treats that as blank.
                factory = note.BulkMaterialNote.FactoryNo + " " + note.BulkMaterialNote.FactoryName;
                plant = note.BulkMaterialNote.PlantNo + " " + note.BulkMaterialNote.PlantName;
                result = string.IsNullOrWhiteSpace(factory) ? string.Empty : factory;
                if (result.Length == 0)
                {
                    result = string.IsNullOrWhiteSpace(plant) ? string.Empty : plant;
                }
                else
                {
                    // Example: factory "1 North" and plant "7 Mixer" give "1 North / 7 Mixer". A
                    // blank plant leaves "1 North".
                    result += string.IsNullOrWhiteSpace(plant) ? string.Empty : " / " + plant;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged, and whatever text was built so far is returned.
                e.LogError();
            }

            return result;
        }

        #endregion
    }
}

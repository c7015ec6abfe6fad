#pragma warning disable 1591

namespace DeliverynoteOnGlass.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global Do not touch any non-empty lines, they are generated!
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    // ReSharper disable once InconsistentNaming Do not touch any non-empty lines, they are generated!
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DeliverynoteOnGlass.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        internal static string Active {
            get {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activity.
        /// </summary>
        internal static string ActivityCaption {
            get {
                return ResourceManager.GetString("ActivityCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional concrete notes that still need approval.
        /// </summary>
        internal static string AdditionalConcrateNotesToApprove {
            get {
                return ResourceManager.GetString("AdditionalConcrateNotesToApprove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add new notic.
        /// </summary>
        internal static string AddNewNotic {
            get {
                return ResourceManager.GetString("AddNewNotic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new signature.
        /// </summary>
        internal static string AddNewSignature {
            get {
                return ResourceManager.GetString("AddNewSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The address information could not be found at the specified location.
        /// </summary>
        internal static string AddressNotFoundAtLocation {
            get {
                return ResourceManager.GetString("AddressNotFoundAtLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Admixtures.
        /// </summary>
        internal static string Admixtures {
            get {
                return ResourceManager.GetString("Admixtures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Due to the customer&apos;s signature, this entry can only be changed in consultation with the recipient.
        ///Do you want to save changes locally?
        ///The modified information will be transferred to the master data accessible from the backend at the next synchronization..
        /// </summary>
        internal static string AllowEditAfterRecipientSignedImmediateSaveAttentionMessage {
            get {
                return ResourceManager.GetString("AllowEditAfterRecipientSignedImmediateSaveAttentionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Due to the customer&apos;s signature, this entry can only be changed in consultation with the recipient.
        ///Should the changed information be included in the delivery note immediately?
        ///If it is marked as checked, the delivery note can no longer be resumed. Therefore, the non-resumable delivery note must be resent to the registered e-mail addresses..
        /// </summary>
        internal static string AllowEditAfterRecipientSignedMessageBase {
            get {
                return ResourceManager.GetString("AllowEditAfterRecipientSignedMessageBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to always send.
        /// </summary>
        internal static string AlwaysSend {
            get {
                return ResourceManager.GetString("AlwaysSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application.
        /// </summary>
        internal static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The app is not connected to the internet. Please check your network settings.
        /// </summary>
        internal static string AppNotConnectedToTheInternet {
            get {
                return ResourceManager.GetString("AppNotConnectedToTheInternet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to download the update now?
        ///The update only installs optimizations. Stored delivery notes, articles or deviating settings are retained. No customer-specific adjustments are installed..
        /// </summary>
        internal static string AppUpdateAvailableMessage {
            get {
                return ResourceManager.GetString("AppUpdateAvailableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string AppUpdateAvailableNo {
            get {
                return ResourceManager.GetString("AppUpdateAvailableNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An update for the DNotice app is available!.
        /// </summary>
        internal static string AppUpdateAvailableTitle {
            get {
                return ResourceManager.GetString("AppUpdateAvailableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string AppUpdateAvailableYes {
            get {
                return ResourceManager.GetString("AppUpdateAvailableYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Archive delivery notes.
        /// </summary>
        internal static string ArchiveDeliveryNotes {
            get {
                return ResourceManager.GetString("ArchiveDeliveryNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Archiving.
        /// </summary>
        internal static string Archiving {
            get {
                return ResourceManager.GetString("Archiving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Area of application.
        /// </summary>
        internal static string AreaOfApplication {
            get {
                return ResourceManager.GetString("AreaOfApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There.
        /// </summary>
        internal static string Arrival {
            get {
                return ResourceManager.GetString("Arrival", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly.
        /// </summary>
        internal static string Assembly {
            get {
                return ResourceManager.GetString("Assembly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention.
        /// </summary>
        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The backend is not available.
        ///Please contact your administrator and have it checked whether the following URL is maintained in your settings:
        ///{0}.
        /// </summary>
        internal static string BackendIsNotAvailable {
            get {
                return ResourceManager.GetString("BackendIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid barcode.
        ///The barcode read was in the form:
        ///{0}
        ///Please scan a new standardized barcode..
        /// </summary>
        internal static string BarcodeValidator_Error {
            get {
                return ResourceManager.GetString("BarcodeValidator_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time with break.
        /// </summary>
        internal static string BreakCaption {
            get {
                return ResourceManager.GetString("BreakCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bruttoweight.
        /// </summary>
        internal static string Bruttoweight {
            get {
                return ResourceManager.GetString("Bruttoweight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready for collection &amp; additive.
        /// </summary>
        internal static string CementAndAdditives {
            get {
                return ResourceManager.GetString("CementAndAdditives", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of cement.
        /// </summary>
        internal static string Cementtype {
            get {
                return ResourceManager.GetString("Cementtype", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chloride class.
        /// </summary>
        internal static string ChloridClass {
            get {
                return ResourceManager.GetString("ChloridClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collection.
        /// </summary>
        internal static string Collection {
            get {
                return ResourceManager.GetString("Collection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Templates for notices.
        /// </summary>
        internal static string CommentTemplate {
            get {
                return ResourceManager.GetString("CommentTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Templates for notices.
        /// </summary>
        internal static string CommentTemplates {
            get {
                return ResourceManager.GetString("CommentTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compressive strength class.
        /// </summary>
        internal static string CompressionStrengthClass {
            get {
                return ResourceManager.GetString("CompressionStrengthClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Concrete class.
        /// </summary>
        internal static string ConcreteClass {
            get {
                return ResourceManager.GetString("ConcreteClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time of arrival at the customer&apos;s site.
        /// </summary>
        internal static string ConcreteJourneyThereEndTargetTime {
            get {
                return ResourceManager.GetString("ConcreteJourneyThereEndTargetTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Further concrete specification.
        /// </summary>
        internal static string ConcreteSpecificationDetail {
            get {
                return ResourceManager.GetString("ConcreteSpecificationDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Concrete specification.
        /// </summary>
        internal static string ConcreteSpecificationName {
            get {
                return ResourceManager.GetString("ConcreteSpecificationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Further concrete specification.
        /// </summary>
        internal static string ConcreteSpecificationNo {
            get {
                return ResourceManager.GetString("ConcreteSpecificationNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm.
        /// </summary>
        internal static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consistence class.
        /// </summary>
        internal static string ConsistenceClass {
            get {
                return ResourceManager.GetString("ConsistenceClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Site Arrival Time.
        /// </summary>
        internal static string ConstructionSiteArrival {
            get {
                return ResourceManager.GetString("ConstructionSiteArrival", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact name.
        /// </summary>
        internal static string ConstructionSiteContact {
            get {
                return ResourceManager.GetString("ConstructionSiteContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site supply address.
        /// </summary>
        internal static string ConstructionSiteDetail {
            get {
                return ResourceManager.GetString("ConstructionSiteDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Site Discharging End.
        /// </summary>
        internal static string ConstructionSiteDischargingEnd {
            get {
                return ResourceManager.GetString("ConstructionSiteDischargingEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Site Discharging Start.
        /// </summary>
        internal static string ConstructionSiteDischargingStart {
            get {
                return ResourceManager.GetString("ConstructionSiteDischargingStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Infrastructure.SupportingInformation.Construction Site Number.
        /// </summary>
        internal static string ConstructionSiteNoConstructionSiteNumberLabel {
            get {
                return ResourceManager.GetString("ConstructionSiteNoConstructionSiteNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction site number.
        /// </summary>
        internal static string ConstructionSiteNumberLabel {
            get {
                return ResourceManager.GetString("ConstructionSiteNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Site Waiting For Discharging.
        /// </summary>
        internal static string ConstructionSiteWaitingForDischarging {
            get {
                return ResourceManager.GetString("ConstructionSiteWaitingForDischarging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crash detected, please check if everything is okay.
        /// </summary>
        internal static string CrashDetectedMessage {
            get {
                return ResourceManager.GetString("CrashDetectedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cubic meter.
        /// </summary>
        internal static string Cubicmeter {
            get {
                return ResourceManager.GetString("Cubicmeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer.
        /// </summary>
        internal static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orderers address.
        /// </summary>
        internal static string CustomerDetail {
            get {
                return ResourceManager.GetString("CustomerDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number.
        /// </summary>
        internal static string CustomerNumberLabel {
            get {
                return ResourceManager.GetString("CustomerNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Site Time.
        /// </summary>
        internal static string DayOrderOrderedFirstSiteTime {
            get {
                return ResourceManager.GetString("DayOrderOrderedFirstSiteTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Days.
        /// </summary>
        internal static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string DeleteDialogAcceptButton {
            get {
                return ResourceManager.GetString("DeleteDialogAcceptButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delteting an entry will bring with the removal of all the saved information of the entry. Are you sure you want to delete the entry?.
        /// </summary>
        internal static string DeleteDialogMessage {
            get {
                return ResourceManager.GetString("DeleteDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivered Quantity.
        /// </summary>
        internal static string DeliveredQuantity {
            get {
                return ResourceManager.GetString("DeliveredQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery.
        /// </summary>
        internal static string Delivery {
            get {
                return ResourceManager.GetString("Delivery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery Note.
        /// </summary>
        internal static string DeliveryNote {
            get {
                return ResourceManager.GetString("DeliveryNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery note details.
        /// </summary>
        internal static string DeliveryNoteDetails {
            get {
                return ResourceManager.GetString("DeliveryNoteDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery note login.
        /// </summary>
        internal static string DeliveryNoteLogin {
            get {
                return ResourceManager.GetString("DeliveryNoteLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark as done.
        /// </summary>
        internal static string DeliverynoteMarkasDone {
            get {
                return ResourceManager.GetString("DeliverynoteMarkasDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deliverynote Marked as Done.
        /// </summary>
        internal static string DeliverynoteMarkedasDone {
            get {
                return ResourceManager.GetString("DeliverynoteMarkedasDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.DeliveryInformation.Delivery Note Number.
        /// </summary>
        internal static string DeliveryNoteNo {
            get {
                return ResourceManager.GetString("DeliveryNoteNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string DeliveryNoteNoShort {
            get {
                return ResourceManager.GetString("DeliveryNoteNoShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery notes.
        /// </summary>
        internal static string DeliveryNotes {
            get {
                return ResourceManager.GetString("DeliveryNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery note text.
        /// </summary>
        internal static string DeliveryNoteText {
            get {
                return ResourceManager.GetString("DeliveryNoteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery quantity.
        /// </summary>
        internal static string DeliveryQuantity {
            get {
                return ResourceManager.GetString("DeliveryQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of delivery.
        /// </summary>
        internal static string DeliveryType {
            get {
                return ResourceManager.GetString("DeliveryType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Density class.
        /// </summary>
        internal static string DensityClass {
            get {
                return ResourceManager.GetString("DensityClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return.
        /// </summary>
        internal static string Departure {
            get {
                return ResourceManager.GetString("Departure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On site.
        /// </summary>
        internal static string DepartureFromSite {
            get {
                return ResourceManager.GetString("DepartureFromSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Depending notes.
        /// </summary>
        internal static string DependingNotes {
            get {
                return ResourceManager.GetString("DependingNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Details.
        /// </summary>
        internal static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directions note: {0}.
        /// </summary>
        internal static string DirectionsNoteRealQuantity {
            get {
                return ResourceManager.GetString("DirectionsNoteRealQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stating of own work.
        /// </summary>
        internal static string DirectionsNoteStartWork {
            get {
                return ResourceManager.GetString("DirectionsNoteStartWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shutdown of own work.
        /// </summary>
        internal static string DirectionsNoteStopWork {
            get {
                return ResourceManager.GetString("DirectionsNoteStopWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disassembly.
        /// </summary>
        internal static string DisAssembly {
            get {
                return ResourceManager.GetString("DisAssembly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Concrete specification, mining customer.
        /// </summary>
        internal static string DistributorDetail {
            get {
                return ResourceManager.GetString("DistributorDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Done.
        /// </summary>
        internal static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Don&apos;t send.
        /// </summary>
        internal static string DontSend {
            get {
                return ResourceManager.GetString("DontSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fenronix.
        /// </summary>
        internal static string Fenronix {
            get {
                return ResourceManager.GetString("Fenronix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fenronix Delivery Note.
        /// </summary>
        internal static string FenronixDeliveryNote {
            get {
                return ResourceManager.GetString("FenronixDeliveryNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Driver.
        /// </summary>
        internal static string Driver {
            get {
                return ResourceManager.GetString("Driver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Driver.
        /// </summary>
        internal static string DriverDetail {
            get {
                return ResourceManager.GetString("DriverDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email not provided.
        /// </summary>
        internal static string EmailNotGiven {
            get {
                return ResourceManager.GetString("EmailNotGiven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End of Work.
        /// </summary>
        internal static string EndOfWork {
            get {
                return ResourceManager.GetString("EndOfWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load file. Please contact the mobile app support.
        /// </summary>
        internal static string Error_CannotLoadFile {
            get {
                return ResourceManager.GetString("Error_CannotLoadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The e-mail adress you entered is invalid:
        ///
        ///{0}.
        /// </summary>
        internal static string Error_EmailAdressIsInvalid {
            get {
                return ResourceManager.GetString("Error:EmailAdressIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This operation requires internet connection.
        ///But it has currently no internet connection..
        /// </summary>
        internal static string Error_GetLocationRequiresInternetConnection {
            get {
                return ResourceManager.GetString("Error_GetLocationRequiresInternetConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected error due to invalid input detected..
        /// </summary>
        internal static string Error_InvalidInputDetected {
            get {
                return ResourceManager.GetString("Error_InvalidInputDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfortunately no master order was found for this delivery note.
        /// </summary>
        internal static string Error_NoMainOrderFound {
            get {
                return ResourceManager.GetString("Error_NoMainOrderFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfortunately you have no navigation application installed.
        /// </summary>
        internal static string Error_NoNavigationAppFound {
            get {
                return ResourceManager.GetString("Error_NoNavigationAppFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No number range is configured for this delivery note type.
        /// </summary>
        internal static string Error_NoNumberRangeConfigured {
            get {
                return ResourceManager.GetString("Error_NoNumberRangeConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No PDF received from backend..
        /// </summary>
        internal static string Error_NoPdfFromBackend {
            get {
                return ResourceManager.GetString("Error_NoPdfFromBackend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to verify user name and password..
        /// </summary>
        internal static string Error_NotAbleToVerifyUserNameAndPassword {
            get {
                return ResourceManager.GetString("Error_NotAbleToVerifyUserNameAndPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tenant has been found for the entered email address and password..
        /// </summary>
        internal static string Error_NoTenantFound {
            get {
                return ResourceManager.GetString("Error_NoTenantFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone number could not be found.
        /// </summary>
        internal static string Error_PhoneNumberNotFound {
            get {
                return ResourceManager.GetString("Error_PhoneNumberNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error creating a transport order.
        /// </summary>
        internal static string ErrorTransportOrderCreation {
            get {
                return ResourceManager.GetString("ErrorTransportOrderCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exposure class.
        /// </summary>
        internal static string ExposureClass {
            get {
                return ResourceManager.GetString("ExposureClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extended_worktime/h.
        /// </summary>
        internal static string ExtendedWorkabilityTimeInHour {
            get {
                return ResourceManager.GetString("ExtendedWorkabilityTimeInHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plant.
        /// </summary>
        internal static string Factory {
            get {
                return ResourceManager.GetString("Factory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Production information.
        /// </summary>
        internal static string FactoryDetails {
            get {
                return ResourceManager.GetString("FactoryDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Final pumped target qty.
        /// </summary>
        internal static string FinalPumpedTargetQuantity {
            get {
                return ResourceManager.GetString("FinalPumpedTargetQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TP qty.
        /// </summary>
        internal static string FinalPumpedTargetQuantityAbbreviation {
            get {
                return ResourceManager.GetString("FinalPumpedTargetQuantityAbbreviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finished.
        /// </summary>
        internal static string Finished {
            get {
                return ResourceManager.GetString("Finished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Foreign delv.no.
        /// </summary>
        internal static string ForeignDeliveryNoteNumber {
            get {
                return ResourceManager.GetString("ForeignDeliveryNoteNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Help submitting a request for resetting your password or are you experiencing a login problem?.
        /// </summary>
        internal static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activities.
        /// </summary>
        internal static string HaveActivities {
            get {
                return ResourceManager.GetString("HaveActivities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No activities.
        /// </summary>
        internal static string HaveNoActivities {
            get {
                return ResourceManager.GetString("HaveNoActivities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hotline.
        /// </summary>
        internal static string HotlineWithNr {
            get {
                return ResourceManager.GetString("HotlineWithNr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hours.
        /// </summary>
        internal static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How much concrete returns.
        /// </summary>
        internal static string HowMuchConcreteIsReturned {
            get {
                return ResourceManager.GetString("HowMuchConcreteIsReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How much water was added.
        /// </summary>
        internal static string HowMuchWaterWasAdded {
            get {
                return ResourceManager.GetString("HowMuchWaterWasAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_active.png.
        /// </summary>
        internal static string ImageSourceActive {
            get {
                return ResourceManager.GetString("ImageSourceActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_activities.png.
        /// </summary>
        internal static string ImageSourceActivities {
            get {
                return ResourceManager.GetString("ImageSourceActivities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_details.png.
        /// </summary>
        internal static string ImageSourceDetails {
            get {
                return ResourceManager.GetString("ImageSourceDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_done.png.
        /// </summary>
        internal static string ImageSourceDone {
            get {
                return ResourceManager.GetString("ImageSourceDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_overview.png.
        /// </summary>
        internal static string ImageSourceOverview {
            get {
                return ResourceManager.GetString("ImageSourceOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_pending_notes.png.
        /// </summary>
        internal static string ImageSourcePendingNotes {
            get {
                return ResourceManager.GetString("ImageSourcePendingNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to images/delivery_note_signatures.png.
        /// </summary>
        internal static string ImageSourceSignatures {
            get {
                return ResourceManager.GetString("ImageSourceSignatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installed Quantity.
        /// </summary>
        internal static string InstalledQuantity {
            get {
                return ResourceManager.GetString("InstalledQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet connection closed.
        /// </summary>
        internal static string InternetConnectionOff {
            get {
                return ResourceManager.GetString("InternetConnectionOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet connection established.
        /// </summary>
        internal static string InternetConnectionOn {
            get {
                return ResourceManager.GetString("InternetConnectionOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark as done.
        /// </summary>
        internal static string IsDeliveryNoteComplete {
            get {
                return ResourceManager.GetString("IsDeliveryNoteComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jip length.
        /// </summary>
        internal static string JibLength {
            get {
                return ResourceManager.GetString("JibLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kilogram.
        /// </summary>
        internal static string Kilogram {
            get {
                return ResourceManager.GetString("Kilogram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        internal static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Litre.
        /// </summary>
        internal static string Liter {
            get {
                return ResourceManager.GetString("Liter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time of material loading at CP.
        /// </summary>
        internal static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time of material loading completed at CP.
        /// </summary>
        internal static string LoadingEnd {
            get {
                return ResourceManager.GetString("LoadingEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Loading started at.
        /// </summary>
        internal static string LoadingStart {
            get {
                return ResourceManager.GetString("LoadingStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading time.
        /// </summary>
        internal static string LoadingTime {
            get {
                return ResourceManager.GetString("LoadingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in.
        /// </summary>
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The entered email and/or the sign in details are incorrect.
        ///Please check what you entered and try again..
        /// </summary>
        internal static string Loginemailorpasswordnotvalid {
            get {
                return ResourceManager.GetString("Loginemailorpasswordnotvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log out.
        /// </summary>
        internal static string LogOut {
            get {
                return ResourceManager.GetString("LogOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mfl.
        /// </summary>
        internal static string MailWithMail {
            get {
                return ResourceManager.GetString("MailWithMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main page.
        /// </summary>
        internal static string MainPage {
            get {
                return ResourceManager.GetString("MainPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This delivery note is not automatically updated. Do you want to unlock it for manual update?.
        /// </summary>
        internal static string ManualActualizeMessage {
            get {
                return ResourceManager.GetString("ManualActualizeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material.
        /// </summary>
        internal static string Material {
            get {
                return ResourceManager.GetString("Material", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material/additional info.
        /// </summary>
        internal static string MaterialOrAdditionalInformation {
            get {
                return ResourceManager.GetString("MaterialOrAdditionalInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum allowed number of attachments of 10 has been reached.
        ///
        ///Further attachments cannot be added..
        /// </summary>
        internal static string MaxNumberOfAttachmentsReachedMessage {
            get {
                return ResourceManager.GetString("MaxNumberOfAttachmentsReachedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter.
        /// </summary>
        internal static string Meter {
            get {
                return ResourceManager.GetString("Meter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minutes.
        /// </summary>
        internal static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please provide a {0}..
        /// </summary>
        internal static string MissingMandatoryFields {
            get {
                return ResourceManager.GetString("MissingMandatoryFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mobile number.
        /// </summary>
        internal static string MobileNumber {
            get {
                return ResourceManager.GetString("MobileNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moisture class.
        /// </summary>
        internal static string MoistureClass {
            get {
                return ResourceManager.GetString("MoistureClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nettoweight.
        /// </summary>
        internal static string Nettoweight {
            get {
                return ResourceManager.GetString("Nettoweight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New surcharge.
        /// </summary>
        internal static string NewSurcharge {
            get {
                return ResourceManager.GetString("NewSurcharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is a new update for the DNotice-App. Do you want to open the App-Store to download the new update now?.
        /// </summary>
        internal static string NewVersionMessage {
            get {
                return ResourceManager.GetString("NewVersionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string NewVersionNo {
            get {
                return ResourceManager.GetString("NewVersionNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new update is available.
        /// </summary>
        internal static string NewVersionTitle {
            get {
                return ResourceManager.GetString("NewVersionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string NewVersionYes {
            get {
                return ResourceManager.GetString("NewVersionYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (no full address).
        /// </summary>
        internal static string NoFullAddress {
            get {
                return ResourceManager.GetString("NoFullAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no pictures available to display.
        ///If you feel this content is missing, please update the delivery note..
        /// </summary>
        internal static string NoImagesAvailableMessage {
            get {
                return ResourceManager.GetString("NoImagesAvailableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No activities found for today..
        /// </summary>
        internal static string NoRecordsFoundForToday {
            get {
                return ResourceManager.GetString("NoRecordsFoundForToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notes to approve.
        /// </summary>
        internal static string NotesToApprove {
            get {
                return ResourceManager.GetString("NotesToApprove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notic.
        /// </summary>
        internal static string Notic {
            get {
                return ResourceManager.GetString("Notic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saved signature has not been converted to master data yet and will be synchronized at next opportunity.
        ///Please try again later..
        /// </summary>
        internal static string NotSavedSignatures {
            get {
                return ResourceManager.GetString("NotSavedSignatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok and clear.
        /// </summary>
        internal static string Ok_Clear {
            get {
                return ResourceManager.GetString("Ok_Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open PDF.
        /// </summary>
        internal static string OpenPdf {
            get {
                return ResourceManager.GetString("OpenPdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Or.
        /// </summary>
        internal static string Or {
            get {
                return ResourceManager.GetString("Or", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time of arrival at the customer&apos;s site.
        /// </summary>
        internal static string OrderConstructionSiteTime {
            get {
                return ResourceManager.GetString("OrderConstructionSiteTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End of arrival at construction site.
        /// </summary>
        internal static string OrderConstructionSiteTimeEnd {
            get {
                return ResourceManager.GetString("OrderConstructionSiteTimeEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requested Vehicle type.
        /// </summary>
        internal static string OrderedVehicleType {
            get {
                return ResourceManager.GetString("OrderedVehicleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orderer.
        /// </summary>
        internal static string Orderer {
            get {
                return ResourceManager.GetString("Orderer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overtake.
        /// </summary>
        internal static string Overtake {
            get {
                return ResourceManager.GetString("Overtake", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overview.
        /// </summary>
        internal static string Overview {
            get {
                return ResourceManager.GetString("Overview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password lost?.
        /// </summary>
        internal static string PasswordForgotten {
            get {
                return ResourceManager.GetString("PasswordForgotten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Break.
        /// </summary>
        internal static string PauseTimeCption {
            get {
                return ResourceManager.GetString("PauseTimeCption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to percentage.
        /// </summary>
        internal static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone.
        /// </summary>
        internal static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Piece.
        /// </summary>
        internal static string Piece {
            get {
                return ResourceManager.GetString("Piece", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please sign.
        /// </summary>
        internal static string Pleasesign {
            get {
                return ResourceManager.GetString("Pleasesign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Price supplement not yet approved.
        ///Save changes?.
        /// </summary>
        internal static string PriceSupplementDialog {
            get {
                return ResourceManager.GetString("PriceSupplementDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Produced Quantity.
        /// </summary>
        internal static string ProducedQuantity {
            get {
                return ResourceManager.GetString("ProducedQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commercial information.
        /// </summary>
        internal static string ProductionOrderDeliveryNoteText {
            get {
                return ResourceManager.GetString("ProductionOrderDeliveryNoteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time when pump is placed on construction site.
        /// </summary>
        internal static string PumpBegin {
            get {
                return ResourceManager.GetString("PumpBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump duration.
        /// </summary>
        internal static string PumpDuration {
            get {
                return ResourceManager.GetString("PumpDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time of completion of pumping at construction site &amp; time of start of construction site all over again.
        /// </summary>
        internal static string PumpEnd {
            get {
                return ResourceManager.GetString("PumpEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pumping commenced at.
        /// </summary>
        internal static string PumpSetupBegin {
            get {
                return ResourceManager.GetString("PumpSetupBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time when the pump has been removed from the construction site or pump engine shut down.
        /// </summary>
        internal static string PumpSetupEnd {
            get {
                return ResourceManager.GetString("PumpSetupEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The input string like &apos;xxx:xxxxxxxxxxxx&apos; is considered a valid barcode and can not be added.
        /// </summary>
        internal static string QrScan_BottomText {
            get {
                return ResourceManager.GetString("QrScan_BottomText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera unsupported.
        /// </summary>
        internal static string QrScan_CameraUnsupportedMessage {
            get {
                return ResourceManager.GetString("QrScan_CameraUnsupportedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string QrScan_Cancel {
            get {
                return ResourceManager.GetString("QrScan_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Torch.
        /// </summary>
        internal static string QrScan_FlashlightButtonText {
            get {
                return ResourceManager.GetString("QrScan_FlashlightButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keep the camera pointed towards the barcode to scan.
        /// </summary>
        internal static string QrScan_TopText {
            get {
                return ResourceManager.GetString("QrScan_TopText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quantity.
        /// </summary>
        internal static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to qm.
        /// </summary>
        internal static string QubicMeter {
            get {
                return ResourceManager.GetString("QubicMeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recipient.
        /// </summary>
        internal static string Recipient {
            get {
                return ResourceManager.GetString("Recipient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recycling class.
        /// </summary>
        internal static string RecyclingClass {
            get {
                return ResourceManager.GetString("RecyclingClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register.
        /// </summary>
        internal static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register now.
        /// </summary>
        internal static string RegisterNow {
            get {
                return ResourceManager.GetString("RegisterNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registration.
        /// </summary>
        internal static string Registration {
            get {
                return ResourceManager.GetString("Registration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remaining Quantity.
        /// </summary>
        internal static string RemainingQuantity {
            get {
                return ResourceManager.GetString("RemainingQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repeat password.
        /// </summary>
        internal static string RepeatPassword {
            get {
                return ResourceManager.GetString("RepeatPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset password.
        /// </summary>
        internal static string ResetPassword {
            get {
                return ResourceManager.GetString("ResetPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An email with instructions on how to reset your password has just been sent to the entered email address..
        /// </summary>
        internal static string ResetPasswordEmailSent {
            get {
                return ResourceManager.GetString("ResetPasswordEmailSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password cannot be reset with this email address.
        ///
        ///It is possible that you have not yet fully registered in our system. Please check your inbox and sign in the registration..
        /// </summary>
        internal static string ResetPasswordNotPossible {
            get {
                return ResourceManager.GetString("ResetPasswordNotPossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return concrete.
        /// </summary>
        internal static string ReturnConcrete {
            get {
                return ResourceManager.GetString("ReturnConcrete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saved.
        /// </summary>
        internal static string Saved {
            get {
                return ResourceManager.GetString("Saved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Activity.
        /// </summary>
        internal static string SearchActivity {
            get {
                return ResourceManager.GetString("SearchActivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        internal static string SelectButtonCaption {
            get {
                return ResourceManager.GetString("SelectButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send.
        /// </summary>
        internal static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show only skip articles.
        /// </summary>
        internal static string ShowOnlySkipArticles {
            get {
                return ResourceManager.GetString("ShowOnlySkipArticles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign all.
        /// </summary>
        internal static string SignAllNotes {
            get {
                return ResourceManager.GetString("SignAllNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signatures.
        /// </summary>
        internal static string Signatures {
            get {
                return ResourceManager.GetString("Signatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arrival.
        /// </summary>
        internal static string Silo_ArrivalTimeCaption {
            get {
                return ResourceManager.GetString("Silo_ArrivalTimeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Departure.
        /// </summary>
        internal static string Silo_DepartureTimeCaption {
            get {
                return ResourceManager.GetString("Silo_DepartureTimeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string Silo_Description {
            get {
                return ResourceManager.GetString("Silo_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dump point.
        /// </summary>
        internal static string Silo_LoadingPointCaption {
            get {
                return ResourceManager.GetString("Silo_LoadingPointCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order / Movement.
        /// </summary>
        internal static string Silo_SiloAction {
            get {
                return ResourceManager.GetString("Silo_SiloAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Silo&apos;s inventory number.
        /// </summary>
        internal static string Silo_SiloNo {
            get {
                return ResourceManager.GetString("Silo_SiloNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Site.
        /// </summary>
        internal static string Silo_SourceConstructionSite {
            get {
                return ResourceManager.GetString("Silo_SourceConstructionSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Site No.
        /// </summary>
        internal static string Silo_SourceConstructionSiteNo {
            get {
                return ResourceManager.GetString("Silo_SourceConstructionSiteNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Silo type.
        /// </summary>
        internal static string Silo_TypeDescription {
            get {
                return ResourceManager.GetString("Silo_TypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blow-in silo.
        /// </summary>
        internal static string SiloAction_BlowIn {
            get {
                return ResourceManager.GetString("SiloAction_BlowIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commissioning customers.
        /// </summary>
        internal static string SiloAction_ChangeSite {
            get {
                return ResourceManager.GetString("SiloAction_ChangeSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Claim silo.
        /// </summary>
        internal static string SiloAction_Collect {
            get {
                return ResourceManager.GetString("SiloAction_Collect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mount and grout.
        /// </summary>
        internal static string SiloAction_InstallOnSite {
            get {
                return ResourceManager.GetString("SiloAction_InstallOnSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plant transfer.
        /// </summary>
        internal static string SiloAction_PlantTransfer {
            get {
                return ResourceManager.GetString("SiloAction_PlantTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interchange silo.
        /// </summary>
        internal static string SiloAction_Reposition {
            get {
                return ResourceManager.GetString("SiloAction_Reposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove and return weighing.
        /// </summary>
        internal static string SiloAction_ReturnWeighingAfter {
            get {
                return ResourceManager.GetString("SiloAction_ReturnWeighingAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip.
        /// </summary>
        internal static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip transports.
        /// </summary>
        internal static string SkipTransports {
            get {
                return ResourceManager.GetString("SkipTransports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time of the start of work at the CP.
        /// </summary>
        internal static string StartOfWork {
            get {
                return ResourceManager.GetString("StartOfWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strength development.
        /// </summary>
        internal static string StrengthDevelopment {
            get {
                return ResourceManager.GetString("StrengthDevelopment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support.
        /// </summary>
        internal static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surcharge.
        /// </summary>
        internal static string Surcharge {
            get {
                return ResourceManager.GetString("Surcharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string SurchargeDeleteDialogConfirmation {
            get {
                return ResourceManager.GetString("SurchargeDeleteDialogConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting the entry will delete the surcharge..
        /// </summary>
        internal static string SurchargeDeleteDialogText {
            get {
                return ResourceManager.GetString("SurchargeDeleteDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Carry on.
        /// </summary>
        internal static string TakeOver {
            get {
                return ResourceManager.GetString("TakeOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tara weight.
        /// </summary>
        internal static string Taraweight {
            get {
                return ResourceManager.GetString("Taraweight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Design.
        /// </summary>
        internal static string Themes {
            get {
                return ResourceManager.GetString("Themes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email or sign-in details are incorrect!.
        /// </summary>
        internal static string Thespecifiedcombinationofemailaddressandpasswordisinvalidorempty {
            get {
                return ResourceManager.GetString("Thespecifiedcombinationofemailaddressandpasswordisinvalidorempty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to t.
        /// </summary>
        internal static string Tons {
            get {
                return ResourceManager.GetString("Tons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Delivered Quantity.
        /// </summary>
        internal static string TotalDeliveredQuantity {
            get {
                return ResourceManager.GetString("TotalDeliveredQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total quantity.
        /// </summary>
        internal static string TotalDeliveryQuantity {
            get {
                return ResourceManager.GetString("TotalDeliveryQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Quantity.
        /// </summary>
        internal static string TotalQuantity {
            get {
                return ResourceManager.GetString("TotalQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating a transport order is not possible, because this activity has ended.
        /// </summary>
        internal static string TransportOrders_CreateNotWorking {
            get {
                return ResourceManager.GetString("TransportOrders_CreateNotWorking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration.
        /// </summary>
        internal static string TransportOrders_Duration {
            get {
                return ResourceManager.GetString("TransportOrders_Duration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to from - to.
        /// </summary>
        internal static string TransportOrders_from_to {
            get {
                return ResourceManager.GetString("TransportOrders_from_to", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By tapping the distribution point, a selection previously maintained in the backend will appear. Just tapping SAVE WORK records the loading point..
        /// </summary>
        internal static string TransportOrders_Hint {
            get {
                return ResourceManager.GetString("TransportOrders_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading point.
        /// </summary>
        internal static string TransportOrders_LoadingPoint {
            get {
                return ResourceManager.GetString("TransportOrders_LoadingPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating a transport order is not possible, because mandatory properties are missing.
        /// </summary>
        internal static string TransportOrders_MissingMandatoryProperties {
            get {
                return ResourceManager.GetString("TransportOrders_MissingMandatoryProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vehicle type ordered.
        /// </summary>
        internal static string TransportOrders_Ordered_Vehicle_type {
            get {
                return ResourceManager.GetString("TransportOrders_Ordered_Vehicle_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To save, sign in your name and confirm the end time of the transport..
        /// </summary>
        internal static string TransportOrders_SignatureHint {
            get {
                return ResourceManager.GetString("TransportOrders_SignatureHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total weight.
        /// </summary>
        internal static string TransportOrders_TotalWeight {
            get {
                return ResourceManager.GetString("TransportOrders_TotalWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight.
        /// </summary>
        internal static string TransportOrders_TotalWeightForSmall {
            get {
                return ResourceManager.GetString("TransportOrders_TotalWeightForSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transport order.
        /// </summary>
        internal static string TransportOrders_TransportOrder {
            get {
                return ResourceManager.GetString("TransportOrders_TransportOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transports.
        /// </summary>
        internal static string TransportOrders_Transports {
            get {
                return ResourceManager.GetString("TransportOrders_Transports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discharging point.
        /// </summary>
        internal static string TransportOrders_UnloadingPoint {
            get {
                return ResourceManager.GetString("TransportOrders_UnloadingPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ingredient registration number.
        /// </summary>
        internal static string UFICode {
            get {
                return ResourceManager.GetString("UFICode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper aggregate size.
        /// </summary>
        internal static string UpperAggregateSize {
            get {
                return ResourceManager.GetString("UpperAggregateSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entry is missing or invalid..
        /// </summary>
        internal static string ValueIsMissing {
            get {
                return ResourceManager.GetString("ValueIsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mixer information.
        /// </summary>
        internal static string VehicleDetail {
            get {
                return ResourceManager.GetString("VehicleDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mixer.
        /// </summary>
        internal static string VehicleNo {
            get {
                return ResourceManager.GetString("VehicleNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vehicle license no.
        /// </summary>
        internal static string VehicleRegistrationNo {
            get {
                return ResourceManager.GetString("VehicleRegistrationNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vehicle type.
        /// </summary>
        internal static string VehicleTypeNo {
            get {
                return ResourceManager.GetString("VehicleTypeNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version number.
        /// </summary>
        internal static string VersionNumber {
            get {
                return ResourceManager.GetString("VersionNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wait.
        /// </summary>
        internal static string WaitingCaption {
            get {
                return ResourceManager.GetString("WaitingCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay.
        /// </summary>
        internal static string WaitingTimeCaption {
            get {
                return ResourceManager.GetString("WaitingTimeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have reached the maximum limit of active delivery notes..
        /// </summary>
        internal static string Warning_MaxNumberOfActiveDeliveryNotes {
            get {
                return ResourceManager.GetString("Warning_MaxNumberOfActiveDeliveryNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This transport order is planned for a later date. Do you still want to open it?.
        /// </summary>
        internal static string Warning_TransportNumberIsInFuture {
            get {
                return ResourceManager.GetString("Warning_TransportNumberIsInFuture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This transport order is not available. Do you still want to open it?.
        /// </summary>
        internal static string Warning_TransportNumberIsNotAvailable {
            get {
                return ResourceManager.GetString("Warning_TransportNumberIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water addition.
        /// </summary>
        internal static string WaterAddition {
            get {
                return ResourceManager.GetString("WaterAddition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water removal.
        /// </summary>
        internal static string WaterAdjustment {
            get {
                return ResourceManager.GetString("WaterAdjustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to @DeliveryNote.WcOnDeliveryNote.
        /// </summary>
        internal static string WcOnDeliveryNote {
            get {
                return ResourceManager.GetString("WcOnDeliveryNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The weighting reference no.
        /// </summary>
        internal static string WeighingreferenceNo {
            get {
                return ResourceManager.GetString("WeighingreferenceNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your account has been created and an activation link has been sent to the email address you provided.
        ///
        ///Please complete the registration by clicking on the link..
        /// </summary>
        internal static string YouraccounthasbeencreatedandanactivationlinkhasbeensenttotheemailaddressyouprovidedPleasecompletetheregistrationbyclickingonthelink {
            get {
                return ResourceManager.GetString("YouraccounthasbeencreatedandanactivationlinkhasbeensenttotheemailaddressyouprovidedPleasecompletetheregistrationbyclickingonthelink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your password and confirmation password do not match.
        /// </summary>
        internal static string YourPasswordAndConfirmationPasswordDoNotMatch {
            get {
                return ResourceManager.GetString("YourPasswordAndConfirmationPasswordDoNotMatch", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591

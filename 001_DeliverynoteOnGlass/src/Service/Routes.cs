/*
 * Builds the full backend URL for each API call from the backend provider's base route. The routes
 * are grouped by API area and then by API version in nested static classes. Every route is a
 * get-only property that joins the base route's Uri with a fixed path each time it is read, so
 * nothing is cached and a base route changed at runtime shows up in the next URL read. Segments in
 * braces such as {email}, {noteId} or {workType} come back as literal text, so whoever uses a
 * route has to substitute them before sending a request. Some version classes also expose version
 * and controller names as constants that match their path segments.
 */
using System;

namespace DeliverynoteOnGlass.Service
{
    /// <summary>
    /// A route is named by its area class, then its version class, then the member, e.g.
    /// Routes.DeliveryNote.V1_1.GetDeliveryNotes. The same member name can appear in several
    /// version classes with different paths, so the version class is what picks the endpoint.
    /// </summary>
    public static class Routes
    {
        public static class Identity
        {
            public static class V1
            {
                /// <summary>
                /// The V1 identity paths carry no version segment after /api, unlike the V1_1 and
                /// V1_7 identity paths below.
                /// </summary>
                public static string UserRegister => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/register";
                public static string UserLogin => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/login";
                public static string UserAccessToken => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/RefreshAccessToken";
            }

            public static class V1_1
            {
                public static string UserPasswordReset => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/User/{email}/passwordForgotten";
            }

            public static class V1_7
            {
                /// <summary>
                /// UserLoginV2 differs from UserLogin only by the trailing /v2 segment; both stay
                /// under the v1.7 version segment.
                /// </summary>
                public static string UserLoginV2 => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.7/login/v2";
                public static string UserLogin => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.7/login";
                public static string UserAccessToken => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.7/RefreshAccessToken";
            }
        }

        public static class DeliveryNote
        {
            public static class V1_1
            {
                public static string UpdateDeliveryNote => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/UpdateDeliveryNote";
                public static string UpdateDependentNotes => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/UpdateDeliveryNote/dependentNote";
                public static string CheckBackendAvailability => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/deliverynotes/IsBackendAvailable";
                public static string GetDeliveryNotes => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/deliverynotes";
                /// <summary>
                /// This is the GetDeliveryNotes path with WithDoneFlag=true already in its query
                /// string, so any further query parameter has to be appended with &amp; rather than
                /// ?.
                /// </summary>
                public static string GetDeliveryNotesWithDoneFlag => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/deliverynotes?WithDoneFlag=true";
                /// <summary>
                /// GetSummaryNote and GetDependentNote share the {summaryNoteId} placeholder and
                /// differ only in their last segment.
                /// </summary>
                public static string GetSummaryNote => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/deliverynotes/{summaryNoteId}/summary";
                public static string GetDependentNote => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/deliverynotes/{summaryNoteId}/dependent";
                public static string GetCommentTemplatesOverMail => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.1/Tenant/tenant/commentTemplates/{userMail}";
            }

            public static class V1_2
            {
                /// <summary>
                /// Both {deliveryNoteId} and {existingHash} have to be replaced before this route
                /// can be requested.
                /// </summary>
                public static string GetFileBy => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.2/DeliveryNoteFile/DeliveryNote/{deliveryNoteId}/hash/{existingHash}";
            }

            public static class V1_3
            {
                /// <summary>
                /// Here the {value} placeholder is in the query string as the doneNotes value, not
                /// in the path.
                /// </summary>
                public static string CheckIfUpdateIsNecessary => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.3/UpdateDeliveryNote/checkForUpdate?doneNotes={value}";
            }

            public static class V1_4
            {
                /// <summary>
                /// MissingNoteRoute exists in V1_4, V1_6, V2_2 and V2_5 with the same path and
                /// {workType} query parameter; only the version segment differs, so choosing the
                /// class chooses the API version.
                /// </summary>
                public static string MissingNoteRoute => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.4/note/GetMissingNotes?workType={workType}";
            }

            public static class V1_6
            {
                public static string MissingNoteRoute => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.6/note/GetMissingNotes?workType={workType}";
            }

            public static class V1_9
            {
                public static string GetFileOnly => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.9/DeliveryNoteFile/pdf/{pdfId}";
            }

            public static class V2_1
            {
                /// <summary>
                /// Same member names and paths as in V1_1, apart from the v2.1 version segment.
                /// </summary>
                public static string UpdateDeliveryNote => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.1/UpdateDeliveryNote";
                public static string UpdateDependentNotes => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.1/UpdateDeliveryNote/dependentNote";
            }

            public static class V2_2
            {
                public static string MissingNoteRoute => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.2/note/GetMissingNotes?workType={workType}";
            }

            public static class V2_5
            {
                public static string MissingNoteRoute => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.5/note/GetMissingNotes?workType={workType}";
            }
        }

        public static class SignalR
        {
            public static class V1_1
            {
                /// <summary>
                /// The hub address has neither /api nor a version segment, even though it sits in a
                /// V1_1 class.
                /// </summary>
                public static string SignalRHub => BackendProvider.Instance.ApiBaseRoute.Uri + "/deliverynotehub";
            }
        }

        public static class Tenant
        {
            public static class V1_5
            {
                public static string GetMissingPriceSupplements => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.5/Tenant/GetPriceSupplements";
                public static string UpdateNoteWithPriceSupplements => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.5/Tenant/note/{noteId}/priceSupplements";
            }

            public static class V1_8
            {
                /// <summary>
                /// API_VERSION and CONTROLLER_NAME repeat the v1.8 and Tenant segments, but the
                /// route strings below are written out literally and do not read these constants,
                /// so changing one leaves the other as it was.
                /// </summary>
                public const string API_VERSION = "v1.8";
                public const string CONTROLLER_NAME = "Tenant";

                /// <summary>
                /// None of the Get routes in this class has a placeholder, while each Update route
                /// needs {noteId}.
                /// </summary>
                public static string GetMissingSurcharges => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.8/Tenant/surcharges";
                public static string UpdateNoteWithSurcharges => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.8/Tenant/note/{noteId}/surcharges";
                public static string GetMissingActivities => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.8/Tenant/activities";
                public static string UpdateNoteWithActivities => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.8/Tenant/note/{noteId}/activities";
                public static string GetMissingSkipArticles => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.8/Tenant/skips";
                public static string UpdateNoteWithSkipArticles => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v1.8/Tenant/note/{noteId}/skips";
            }

            public static class V2_4
            {
                public const string API_VERSION = "v2.4";
                public const string CONTROLLER_NAME = "Tenant";

                /// <summary>
                /// V2_4 holds only the surcharge update route; the other Tenant routes exist only
                /// in V1_5 and V1_8.
                /// </summary>
                public static string UpdateNoteWithSurcharges => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.4/Tenant/note/{noteId}/surcharges";
            }
        }

        public static class Attachments
        {
            public static class V2_3
            {
                public const string API_VERSION = "v2.3";
                public const string CONTROLLER_NAME = "Attachment";

                /// <summary>
                /// GetMissingAttachments and DeleteAttachment both need {deliveryNoteId} and
                /// {userMail}, DeleteAttachment also needs {fileName} as its last segment, and
                /// SaveAttachment has no placeholder.
                /// </summary>
                public static string GetMissingAttachments => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/Attachment/DeliveryNote/{deliveryNoteId}/user/{userMail}/missing";
                public static string SaveAttachment => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/Attachment";
                public static string DeleteAttachment => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/Attachment/DeliveryNote/{deliveryNoteId}/user/{userMail}/delete/{fileName}";
            }
        }

        public static class BulkDelivery
        {
            public static class V2_3
            {
                public const string API_VERSION = "v2.3";
                public const string CONTROLLER_NAME = "BulkDelivery";

                /// <summary>
                /// HaveTransportOrders needs only {userMail}, while GetTransportOrders also needs
                /// {tenantNo}.
                /// </summary>
                public static string HaveTransportOrders => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/BulkDelivery/HasPlannedTransports/{userMail}";
                public static string GetTransportOrders => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/BulkDelivery/PlannedTransports/{userMail}/{tenantNo}";
                public static string CreateBulkMaterialDeliveryNote => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/BulkDelivery";
                /// <summary>
                /// Differs from CreateBulkMaterialDeliveryNote only by the trailing /v2 segment.
                /// </summary>
                public static string CreateBulkMaterialDeliveryNoteAsync => BackendProvider.Instance.ApiBaseRoute.Uri + "/api/v2.3/BulkDelivery/v2";
            }
        }
    }
}

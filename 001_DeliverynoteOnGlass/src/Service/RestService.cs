/*
 * Wraps the app's HTTP calls to its backend: login, token refresh, registration, password reset,
 * delivery notes, attachments, surcharges, activities, skip articles and bulk transport orders.
 * Public endpoint methods build a route string, filling named placeholders with Replace, and pass
 * it to one of the shared helpers: GetDataAsync, SendDataWithReturnValueAsync or SendDataAsync.
 * Each helper first probes the backend with IsBackendApiAvailable and stores the result on the
 * login manager, then sends through the shared HttpClientProvider. On a 401 the helpers call
 * HandleUnAuthorizedAccess, which tries the refresh token, then a forced re-login, and afterwards
 * retries the request once. A handler registered in the constructor refreshes the provider's
 * request header whenever the login state changes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Service
{
    /// <summary>
    ///     |DN_REST_SERVICE_SETUP|
    ///
    ///     Dieser Service kapselt die gesamte Kommunikation mit dem Backend.
    /// </summary>
    public class RestService : IRestService
    {
        #region Feld

        /// <summary>
        /// Shared HTTP client source used for every request here. IsBackendApiAvailable also takes
        /// its handler to build a separate short-lived client.
        /// </summary>
        private readonly HttpClientProvider _Provider;
        /// <summary>
        /// Holds the logged-in user and tokens. The request helpers write IsBackendAvailable on it
        /// before each send, so that flag reflects the most recent probe.
        /// </summary>
        private readonly ILoginManager _LoginManager;
        /// <summary>
        /// Used only in IsBackendApiAvailable, where a missing internet connection makes the probe
        /// return false without sending any request.
        /// </summary>
        private readonly IConnectionManager _ConnectionManager;

        #region Private Methoden

        /// <summary>
        /// Each property reads DeviceInfo at the moment it is read, so serializing a new instance
        /// captures the current Manufacturer, Name, Model and Type as one JSON string for the login
        /// history.
        /// </summary>
        private class DeviceInfoHistory
        {
            /// <summary>
            ///     Gets the device manufacturer.
            /// </summary>
            public string Manufacturer => DeviceInfo.Manufacturer;

            /// <summary>
            ///     Gets the device model name.
            /// </summary>
            public string Name => DeviceInfo.Name;

            /// <summary>
            ///     Gets the device model.
            /// </summary>
            public string Model => DeviceInfo.Model;

            /// <summary>
            ///     Gets the device type.
            /// </summary>
            public string Type => DeviceInfo.DeviceType.ToString();
        }

        /// <summary>
        /// Inherits the UserDto fields and adds LoginHistory, so one serialized login body carries
        /// both the credentials and the device history.
        /// </summary>
        private class LoginRequestWithHistory : UserDto
        {
            public LoginHistoryDto LoginHistory { get; set; }
        }
        

        #endregion

        #endregion

        #region Konstruktion

        /// <summary>
        ///     |DN_REST_SERVICE_SETUP|
        ///
        ///     Konstruiert den Rest Service.
        /// </summary>
        /// <param name="provider">Http-Client-Provider</param>
        /// <param name="loginManager">Login Manager</param>
        public RestService(HttpClientProvider provider, ILoginManager loginManager, IConnectionManager connectionManager)
        {
            _Provider = provider;
            _LoginManager = loginManager;
            _ConnectionManager = connectionManager;

            // Update http Client if a new user got loged in/out
            _LoginManager.OnLoginChanged += (s, isLoggedIn) =>
            {
                // The client is re-initialized only when a user logs in. The header update below
                // runs on both login and logout.
                if (isLoggedIn)
                {
                    _Provider.ReInitializeClient();
                }

                // Hands the current user's token to the provider after every login change, so
                // later requests carry it.
                _Provider?.UpdateRequestHeader(_LoginManager.LogedInUser.Token);
            };            
        }

        #endregion

        #region Schnittstellenmethoden

        #region Private Methoden

        /// <summary>
        /// Builds the history record sent with login and token refresh. Android and iOS also get
        /// the app version, the device JSON, the OS name and the OS version; for example,
        /// VersionString "2.3" and BuildString "41" give AppVersion "2.3.41". Other known platforms
        /// keep only User and Action but still receive a device id. An Unknown platform returns
        /// before the device id lookup.
        /// </summary>
        private LoginHistoryDto GetDeviceHistoryData(string action, string user)
        {
            var loginHistory = new LoginHistoryDto
            {
                User = user,
                Action = action
            };

            if (DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS)
            {
                loginHistory.AppVersion = $"{AppInfo.VersionString}.{AppInfo.BuildString}";
                loginHistory.DeviceInformation = JsonConvert.SerializeObject(new DeviceInfoHistory());
                loginHistory.OperatingSystem = DeviceInfo.Platform.ToString();
                loginHistory.OperatingSystemVersion = DeviceInfo.VersionString;
            }

            if (DeviceInfo.Platform == DevicePlatform.Unknown)
                return loginHistory;

            // DependencyService.Get returns null when no IDevice implementation is registered, and
            // DeviceId then stays unset.
            var device = DependencyService.Get<IDevice>();
            if (device != null)
            {
                loginHistory.DeviceId = device.GetUniqueDeviceId();
            }

            return loginHistory;
        }

        /// <summary>
        /// Exchanges the stored refresh token for a new token pair. HandleUnAuthorizedAccess calls
        /// it first after a 401. A non-success answer becomes a client-side error whose message is
        /// the response body. On success both tokens are stored and a 200 response is returned. No
        /// availability probe is made, and exceptions from the request itself reach the caller.
        /// </summary>
        public async Task<ApiResponse> RefreshAccessToken()
        {
            var loginTokenHistory = new TokenWithHistory { RefreshToken = this._LoginManager.LogedInUser.RefreshToken };
            var localHistoryInformation = GetDeviceHistoryData("RefreshAccessToken", _LoginManager.LogedInUser?.Email);
            loginTokenHistory.LoginHistory = localHistoryInformation;
            var loginStringValueV2 = Routes.Identity.V1_7.UserAccessToken;
            var content = new StringContent(
                JsonConvert.SerializeObject(loginTokenHistory),
                Encoding.UTF8,
                "application/json");

            // string.Format with string.Empty fills a {0} placeholder if the route has one. Any
            // other brace text left in a route would make it throw FormatException. The same rule
            // applies to every route formatted in this class.
            var uri0 = new Uri(string.Format(loginStringValueV2, string.Empty));

            var responseRefreshtoken = await _Provider.PostAsync(uri0, content);
            var responseResult = await  responseRefreshtoken.Content.ReadAsStringAsync();
            if (!responseRefreshtoken.IsSuccessStatusCode)
            {
                return ApiResponse.GetClientSideErrorResponse(new Exception(responseResult));
            }

            var userTokenDto = JsonConvert.DeserializeObject<LoginTokenDto>(responseResult);
            // Passes the current IsLastLoginScanned value as the third argument, where LoginAsync
            // passes its useV2Login flag.
            _LoginManager.SetTokens(userTokenDto.AccessToken, userTokenDto.RefreshToken, _LoginManager.IsLastLoginScanned);

            return new ApiResponse { StatusCode = (int) HttpStatusCode.OK };
        }

        #endregion

        #endregion

        /// <summary>
        /// Posts the local note summaries as a JSON array and deserializes the answer. It returns
        /// null when the backend is unreachable, on 400, on other non-success statuses, or when a
        /// 401 cannot be resolved.
        /// </summary>
        public async Task<List<ArticleActionDto>> GetAllMissingSurcharges(List<SmallNoteDto> articles)
        {            
            var uri = Routes.Tenant.V1_5.GetMissingPriceSupplements;
            return await this.SendDataWithReturnValueAsync<List<ArticleActionDto>>(articles.ToArray(), uri);
        }

        /// <summary>
        /// Same flow as GetAllMissingSurcharges, but with the V1_8 activity route and a result
        /// typed as ArticleActionDto&lt;ArticleActivityDto&gt;.
        /// </summary>
        public async Task<List<ArticleActionDto<ArticleActivityDto>>> GetAllMissingActivities(List<SmallNoteDto> activities)
        {
            var uri = Routes.Tenant.V1_8.GetMissingActivities;
            return await this.SendDataWithReturnValueAsync<List<ArticleActionDto<ArticleActivityDto>>>(activities.ToArray(), uri);
        }

        /// <summary>
        /// Same flow as GetAllMissingSurcharges, using the V1_8 skip-article route.
        /// </summary>
        public async Task<List<ArticleActionDto>> GetAllMissingSkipArticles(List<SmallNoteDto> articles)
        {
            var uri = Routes.Tenant.V1_8.GetMissingSkipArticles;
            return await this.SendDataWithReturnValueAsync<List<ArticleActionDto>>(articles.ToArray(), uri);
        }

        #region Kommentar-Methoden

        /// <summary>
        ///     |DN_MASTER_DETAIL_MASTER|
        ///
        ///     |DN_MASTER_DETAIL_DETAIL|
        ///     
        ///     Liefert die in der AppDB abgelegten Kommentar-Vorlagen.
        /// </summary>
        /// <returns>Die abgelegten Kommentare</returns>
        public async Task<List<CommentTemplateDto>> GetAllCommentsAsync()
        {
            // If Email is null, string.Replace with a null replacement removes "{userMail}" from
            // the route instead of failing.
            return await GetDataAsync<List<CommentTemplateDto>>(Routes.DeliveryNote.V1_1.GetCommentTemplatesOverMail.Replace("{userMail}", _LoginManager?.LogedInUser?.Email));
        }

        #endregion

        #region Lieferschein-Methoden
        /// <summary>
        /// Lade Lieferschein der Lieferscheine, die im Backend aber nicht in der App vorhanden sind
        /// </summary>
        /// <param name="localNotesForActualWorkType">Lieferscheine, die lokal bereits vorhanden sind</param>
        /// <returns>Erfolg der Methode</returns>
        public async Task<string> LoadDifferentNotes(SmallNoteDto[] localNotesForActualWorkType, WorkType workType)
        {
            // The integer value of workType goes into the route. The result is the raw response
            // text, because ReadResultAsync returns string bodies without JSON parsing.
            var uri = Routes.DeliveryNote.V2_5.MissingNoteRoute.Replace("{workType}", ((int)workType).ToString());
            return await SendDataWithReturnValueAsync<string>(localNotesForActualWorkType, uri);
        }

        /// <summary>
        ///     |DN_MASTER_DETAIL_MASTER|
        ///
        ///     Ruft alle im Backend abgelegten Lieferscheine, deren Bearbeitung noch nicht beendet ist, ab.
        /// </summary>
        /// <param name="argWithDoneFlag">definiert, ob Lieferscheine die bereits auf den Status "Beendet" gesetzt wurden, auch abgerufen werden sollen.
        /// Dies ist nötig, da die Status "Beendet" in der App erst dann gesetzt wird, wenn die Signaturen und die Zeiten des Lieferscheins an das Backend
        /// übergeben worden sind.
        /// Da das noch nicht bei allen Lieferscheinen der Fall ist, entsteht durch den Wegfall des Flags der Eindruck, dass die daten verloren gingen.</param>
        /// <returns>Alle relevanten Lieferscheine.</returns>
        public async Task<List<DeliveryNoteListDto>> RefreshDataAsync(bool argWithDoneFlag)
        {
            // The flag only chooses the route. Both calls return null when the backend is
            // unreachable or answers 404.
            return argWithDoneFlag == true
                ? await GetDataAsync<List<DeliveryNoteListDto>>(Routes.DeliveryNote.V1_1.
                    GetDeliveryNotesWithDoneFlag)
                : await GetDataAsync<List<DeliveryNoteListDto>>(Routes.DeliveryNote.V1_1.GetDeliveryNotes);
        }

        /// <summary>
        ///     |DN_MASTER_DETAIL_MASTER|
        /// </summary>
        /// <param name="masterNoteId">Welchen Lieferschein soll ich holen</param>
        /// <returns>Dependency Notes</returns>
        public async Task<List<ConcreteDeliveryNoteDto>> GetDependentDeliveryNotesAsync(int masterNoteId)
        {
            // The master note id fills "{summaryNoteId}". A 404 yields null rather than an
            // exception.
            return await GetDataAsync<List<ConcreteDeliveryNoteDto>>(Routes.DeliveryNote.V1_1.GetDependentNote.Replace("{summaryNoteId}", masterNoteId.ToString()));
        }

        /// <summary>
        ///     |DN_MASTER_DETAIL_MASTER|
        ///
        ///     Ruft den vollständigen Lieferschein ab.
        /// </summary>
        /// <param name="masterNoteId">Id des Lieferscheins.</param>
        /// <returns>Alle Daten.</returns>
        public async Task<PumpDeliveryNoteDto> GetSummaryNoteAsync(int masterNoteId)
        {
            // Uses the same "{summaryNoteId}" placeholder as the dependent-note route, but
            // deserializes a single PumpDeliveryNoteDto.
            return await
                GetDataAsync<PumpDeliveryNoteDto>(Routes.DeliveryNote.V1_1.GetSummaryNote.Replace(
                    "{summaryNoteId}", masterNoteId.ToString()));
        }

        /// <summary>
        ///     |DN_MASTER_DETAIL_MASTER|
        /// </summary>
        /// <param name="noteId">Noteid</param>
        /// <param name="data">Surcharges to update</param>
        /// <returns>True, when data send was fine</returns>
        public async Task<bool> SynchronizeSurchargesToBackendAsync(long noteId, SurchargeDto[] data)
        {
            // The result of SendDataAsync is passed on, so false means the data was not accepted.
            return await SendDataAsync(data, Routes.Tenant.V1_5.UpdateNoteWithPriceSupplements.Replace("{noteId}",noteId.ToString()));
        }

        /// <summary>
        /// Returns true only for a 2xx answer, including one that follows a successful refresh.
        /// Other statuses give false. It throws when the backend is unreachable or authorization
        /// cannot be restored.
        /// </summary>
        public async Task<bool> SynchronizeActivitiesToBackendAsync(long noteId, ActivityDto[] data)
        {
            return await SendDataAsync(data, Routes.Tenant.V1_8.UpdateNoteWithActivities.Replace("{noteId}", noteId.ToString()));
        }

        public async Task<bool> SynchronizeSkipArticlesToBackendAsync(long noteId, SkipDto[] data)
        {
            return await SendDataAsync(data, Routes.Tenant.V1_8.UpdateNoteWithSkipArticles.Replace("{noteId}", noteId.ToString()));
        }

        /// <summary>
        /// Synchronize attachments (deleted or added) to backend
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>Success</returns>
        public async Task<bool> SynchronizeAttachmentsToBackendAsync(AttachmentDto data)
        {
            // The route has no placeholders, so the note and file are identified only by the
            // posted AttachmentDto.
            return await SendDataAsync(data, Routes.Attachments.V2_3.SaveAttachment);
        }
        
        /// <summary>
        /// Sync Attachments
        /// </summary>
        /// <param name="deliveryNoteId"></param>
        /// <param name="userMail"></param>
        /// <param name="backendIds"></param>
        /// <returns></returns>
        public async Task<List<AttachmentDto>> SynchronizeAttachmentsFromBackendAsync(long deliveryNoteId, string userMail, List<int> backendIds)
        {
            // Fills the note id and mail into the route, posts the id list as the JSON body, and
            // deserializes the answer into attachments. Null is returned in the same cases as the
            // other SendDataWithReturnValueAsync callers.
            var uri = Routes.Attachments.V2_3.GetMissingAttachments;
            uri = uri.Replace("{deliveryNoteId}", deliveryNoteId.ToString());
            uri = uri.Replace("{userMail}", userMail);

            return await this.SendDataWithReturnValueAsync<List<AttachmentDto>>(backendIds, uri);
        }

        /// <summary>
        /// Synchronize deleted attachment to backend
        /// </summary>
        /// <param name="deliveryNoteId">deliveryNoteId</param>
        /// <param name="userMail">userMail</param>
        /// <param name="fileName">fileName</param>
        /// <returns>Task</returns>
        public async Task<bool> SynchronizeDeletedAttachment(long deliveryNoteId, string userMail, string fileName)
        {
            var uri = Routes.Attachments.V2_3.DeleteAttachment;
            uri = uri.Replace("{deliveryNoteId}", deliveryNoteId.ToString());
            uri = uri.Replace("{userMail}", userMail);
            uri = uri.Replace("{fileName}", fileName);

            // The body is just the JSON literal false. The note id, mail and file name travel only
            // in the route.
            return await this.SendDataAsync(false, uri);
        }

        /// <summary>
        ///     |DN_MASTER_DETAIL_DETAIL|
        /// </summary>
        /// <param name="argId">Id des Lieferscheins</param>
        /// <param name="argSignatures">Zu sendende Signaturen.</param>
        /// <param name="argTimestamps">Zu sendende Zeiten.</param>
        /// <param name="argIsMarkedAsDone">läd einen Lieferschein hoch und markiert diesen zeitversetzt als erledigt.↨</param>
        /// <param name="argNotice">Bemerkung dle added</param>
        public async Task UpdateDeliveryNoteAsync(int argId, List<SignatureDto> argSignatures, UpdateTimestampsInDeliveryDto argTimestamps, NoticeDto argNotice, bool? argIsMarkedAsDone,bool isDependingNote=false)
        {
            // For a dependent note only the driver's signature is sent. The timestamps, notice and
            // done flag are not used, and if there is no driver signature the JSON body is "null".
            if (isDependingNote)
            {
                var signatureToUpload = argSignatures?.FirstOrDefault(x=>x.Role == SignatureRole.Driver);
                // The id is appended as a path segment, not put in through a placeholder.
                await SendDataAsync(signatureToUpload, $"{Routes.DeliveryNote.V1_1.UpdateDependentNotes}/{argId}");
            }
            else
            {
                var updateDeliveryNote = new UpdateDeliveryNoteDto()
                {
                    DeliveryNoteId = argId,
                    Signatures = argSignatures,
                    TimeStamps = argTimestamps,
                    HandwrittenNotice = argNotice,
                    IsMarkedAsDone = argIsMarkedAsDone
                };
                // The bool from SendDataAsync is discarded. Callers learn of a failure only
                // through exceptions, not through a false result.
                await SendDataAsync(updateDeliveryNote, Routes.DeliveryNote.V1_1.UpdateDeliveryNote);
            }
        }

        /// <summary>
        /// Same split as UpdateDeliveryNoteAsync, but with the V2_1 routes and a timestamps object
        /// of type UpdateDateTimesInDeliveryNoteDto.
        /// </summary>
        public async Task UpdateDeliveryNoteDateTimeOffsetAsync(int argId, List<SignatureDto> argSignatures, UpdateDateTimesInDeliveryNoteDto argDateTimeOffsets, NoticeDto argNotice, bool? argIsMarkedAsDone,bool isDependingNote=false)
        {
            if (isDependingNote)
            {
                var signatureToUpload = argSignatures?.FirstOrDefault(x => x.Role == SignatureRole.Driver);
                await SendDataAsync(signatureToUpload, $"{Routes.DeliveryNote.V2_1.UpdateDependentNotes}/{argId}");
            }
            else
            {
                var updateDeliveryNote = new UpdateDeliveryNoteWithDateDto()
                {
                    DeliveryNoteId = argId,
                    Signatures = argSignatures,
                    Timestamps = argDateTimeOffsets,
                    HandwrittenNotice = argNotice,
                    IsMarkedAsDone = argIsMarkedAsDone,
                };
                await SendDataAsync(updateDeliveryNote, Routes.DeliveryNote.V2_1.UpdateDeliveryNote);
            }
        }

        /// <summary>
        ///     |DN_MASTER_DETAIL_MASTER|
        /// </summary>
        /// <param name="argItem">Id des Lieferscheins</param>
        /// <returns>Lieferschein-Detaildaten.</returns>
        public async Task<DeliveryNoteDetailDto> GetDeliveryNoteDataAsync(int argItem)
        {
            // For example, id 42 gives the GetDeliveryNotes route followed by "/42". GetDataAsync
            // formats it again, which leaves it unchanged while it contains no braces.
            return await GetDataAsync<DeliveryNoteDetailDto>(string.Format("{0}/{1}", Routes.DeliveryNote.V1_1.GetDeliveryNotes, argItem));
        }

        #endregion

        /// <summary>
        /// Raised by HandleUnAuthorizedAccess when neither the refresh token nor a re-login
        /// restores access, or when no app login is available to retry with.
        /// </summary>
        public event EventHandler RefreshTokenExceeds;

        #region Authentication

        /// <summary>
        ///     |DN_LOGIN|
        ///     Prüft, ob die Backend-Api erreichbar ist
        /// </summary>
        /// <returns>Bool, ob die Api aufrufbar ist.</returns>
        public virtual async Task<bool> IsBackendApiAvailable()
        {
            try
            {
                if (!_ConnectionManager.IsConnectedToInternet)
                {
                    return false;
                }

                // This probe uses its own HttpClient over the provider's handler instead of the
                // provider's client, so it can apply a short per-request limit.
                var uri = new Uri(string.Format(Routes.DeliveryNote.V1_1.CheckBackendAvailability, string.Empty));
                var nativeHandler = new HttpTimeoutHandler { InnerHandler = _Provider.GetHandler() };
                using (var client = new HttpClient(nativeHandler))
                {
                    // The client's own timeout is disabled. The 10-second limit is attached to the
                    // message, and the message is sent through the HttpTimeoutHandler wrapped
                    // around the provider's handler.
                    client.Timeout = Timeout.InfiniteTimeSpan;

                    //Send Message and set TimeOut for this request
                    var message = new HttpRequestMessage(HttpMethod.Get, uri);
                    message.SetTimeout(TimeSpan.FromSeconds(10));

                    using (var response = await client.SendAsync(message))
                    {
                        // 400, 401 and 200 all mean the server answered, so the backend counts as
                        // reachable regardless of credentials. Any other status, for example 500
                        // or 404, gives false.
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                            case HttpStatusCode.BadRequest:
                            case HttpStatusCode.OK:
                                return true;
                            case HttpStatusCode.RequestTimeout: //No answer within timeout
                            default: //Connection failed
                                return false;
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                // The warning is logged without awaiting, so the probe returns immediately.
                MagicLogger.Instance.LogWarn("Backend is not available", nameof(IsBackendApiAvailable)).SafeFireAndForget();
                return false;
            }
            catch (HttpRequestException e)
            {
                MagicLogger.Instance.LogWarn($"Backend is not available: Exception:{e}", nameof(IsBackendApiAvailable)).SafeFireAndForget();
                return false;
            }
            catch (Exception e)
            {
                LogExtension.LogError(e, nameof(IsBackendApiAvailable));
                return false;
            }
        }

        /// <summary>
        ///     |DN_LOGIN|
        ///     Führt den Login aus.
        /// </summary>
        /// <returns>Ergebnis des Logins als bool.</returns>
        public async Task<ApiResponse> LoginAsync(UserDto argUserDto, bool useV2Login, bool forceToLogin)
        {
            try
            {
                // The probe runs before the lock because await is not allowed inside a lock
                // statement.
                _LoginManager.IsBackendAvailable = await IsBackendApiAvailable();
                // Serializes the login body across callers. Inside the lock, the request and the
                // response read are waited on with .Result, so concurrent logins run one after
                // another.
                lock (_lockObject)
                {
                    // A valid token without force returns 200 and sends no request.
                    // HandleUnAuthorizedAccess passes forceToLogin so that its re-login always
                    // posts.
                    if (_LoginManager.IsTokenValid && !forceToLogin)
                        return new ApiResponse(200);
                    if (!_LoginManager.IsBackendAvailable)
                        return new ApiResponse(404, "Backend not available");


                    var loginRequestWithHistory = new LoginRequestWithHistory()
                    {
                        Email = argUserDto.Email,
                        Password = argUserDto.Password,
                    };

                    var localHistoryInformation = GetDeviceHistoryData("LoginAsync", argUserDto.Email);
                    loginRequestWithHistory.LoginHistory = localHistoryInformation;

                    // The V2 login route is taken when the caller asks for it or when the login
                    // manager's TakeV2Login is set.
                    var loginStringValueV1_7 =
                        useV2Login || _LoginManager.TakeV2Login? Routes.Identity.V1_7.UserLoginV2 : Routes.Identity.V1_7.UserLogin;
                    var content = new StringContent(
                        JsonConvert.SerializeObject(loginRequestWithHistory),
                        Encoding.UTF8,
                        "application/json");
                    var uri = new Uri(string.Format(loginStringValueV1_7, string.Empty));

                    var response = _Provider.PostAsync(uri, content).Result;

                    var responseResult = response.Content.ReadAsStringAsync().Result;

                    if (!response.IsSuccessStatusCode)
                    {
                        // A failed login is turned into an ApiResponse built from the status code
                        // and the response body, not into an exception.
                        return  ApiResponse.GetApiResponse((int)response.StatusCode, responseResult);
                    }

                    var userTokenDto = JsonConvert.DeserializeObject<LoginTokenDto>(responseResult);
                    _LoginManager.SetTokens(userTokenDto.AccessToken, userTokenDto.RefreshToken, useV2Login);
                    return new ApiResponse();
                }
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex, nameof(LoginAsync));
                // Any exception, including one wrapped by the blocking .Result calls, becomes a
                // client-side error with the localized "backend not available" text, so callers
                // see IsError.
                return ApiResponse.GetClientSideErrorResponse(new ApplicationException(AppResources.BackendIsNotAvailable));
            }
        }

        #endregion Authentication

        #region Register

        /// <summary>
        ///     |DN_REST_SERVICE_SETUP|
        ///     Registriert einen neuen Benutzer.
        /// </summary>
        /// <returns>Gibt das Ergebnis des Requests zurück.</returns>
        public async Task RegisterAsync(UserDto argUserDto)
        {
            // Registration skips both the availability probe and the 401 handling. A non-success
            // status throws with the response body as its message.
            var uri = new Uri(string.Format(Routes.Identity.V1.UserRegister, string.Empty));
            var content = new StringContent(JsonConvert.SerializeObject(argUserDto), Encoding.UTF8, "application/json");

            var response = await _Provider.PostAsync(uri, content);

            if (!response.IsSuccessStatusCode)
                throw new Exception(await response.Content.ReadAsStringAsync());
        }

        #endregion Register

        /// <summary>
        /// Returns the raw response body of the file route. It returns null on 404, when the
        /// backend is unreachable, or on any exception, which is logged first.
        /// </summary>
        public async Task<string> GetFileFromBackend(long pdfId)
        {
            try
            {
                var url = Routes.DeliveryNote.V1_9.GetFileOnly.Replace("{pdfId}", pdfId.ToString());
                return await GetDataAsync<string>(url);
            }
            catch (Exception e)
            {
                LogExtension.LogError(e, nameof(GetFileFromBackend));
                return null;
            }
            
        }
        /// <summary>
        /// hashCode defaults to 0 and is written into "{existingHash}". Errors are handled as in
        /// the other overload: they are logged and null is returned.
        /// </summary>
        public async Task<DeliveryNotePdfDto> GetFileFromBackend(long deliveryNoteId, long hashCode = 0)
        {
            try
            {
                var url = Routes.DeliveryNote.V1_2.GetFileBy.Replace("{deliveryNoteId}", deliveryNoteId.ToString());
                url = url.Replace("{existingHash}", hashCode.ToString());

                return await GetDataAsync<DeliveryNotePdfDto>(url);
            }
            catch (Exception e)
            {
                LogExtension.LogError(e, nameof(GetFileFromBackend));
                return null;
            }
            
        }

        #region Passwort-Vergessen

        /// <summary>
        ///     |DN_LOGIN|
        ///     Löst die Passwortrücksetzung aus.
        /// </summary>
        /// <param name="eMail"></param>
        /// <returns>Gibt das Ergebnis des Requests zurück.</returns>
        public async Task ResetPasswordAsync(string eMail)
        {
            // The email fills "{email}" before formatting; a null email removes the placeholder.
            var uri = new Uri(
                string.Format(Routes.Identity.V1_1.UserPasswordReset.Replace("{email}", eMail),
                    string.Empty));

            // Posts an empty string as the JSON body, because the email is carried only in the
            // route. A failure throws with the response body.
            var response = await _Provider.PostAsJsonAsync(uri, string.Empty);

            if (!response.IsSuccessStatusCode)
                throw new Exception(await response.Content.ReadAsStringAsync());
        }

        #endregion Passwort-Vergessen

        #region Datenabfragen

        /// <summary>
        ///     |DN_ONLINE_LOADING|
        ///     |DN_REST_SERVICE_SETUP|
        ///     Ruft die Daten des übergebenen Routing ab.
        /// </summary>
        /// <typeparam name="argT">Datentyp der übergebenen Daten.</typeparam>
        /// <param name="argUrl">Url-Routing.</param>
        /// <returns>Daten.</returns>
        public async Task<argT> GetDataAsync<argT>(string argUrl)
        {
            try
            {
                // Every read first probes availability. An unreachable backend gives
                // default(argT), which is null for reference types and false for bool, without any
                // exception.
                _LoginManager.IsBackendAvailable = await IsBackendApiAvailable();
                if (!_LoginManager.IsBackendAvailable)
                    return default(argT);
                var uri = new Uri(string.Format(argUrl, string.Empty));
                var response = await _Provider.GetResponse(uri);

                if (response.IsSuccessStatusCode)
                {
                    return await ReadResultAsync<argT>(response);
                }

                // 404 is treated as "no data" and returns default instead of throwing.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return default(argT);
                }

                // Any other non-401 failure throws, with the status, reason phrase and response
                // text joined into the message.
                if (response.StatusCode != HttpStatusCode.Unauthorized)
                    throw new Exception(response.StatusCode.ToString() + response.ReasonPhrase + response?.ToString());

                // After a 401 the access is restored once and the GET is repeated once. A second
                // non-success, including another 401, throws.
                if (!await HandleUnAuthorizedAccess())
                    return default(argT);

                response = await _Provider.GetResponse(uri);
                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.StatusCode.ToString() + response.ReasonPhrase + response?.ToString());
                return await ReadResultAsync<argT>(response);

            }
            catch 
            {
                // Exceptions reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// String results are returned as the raw body because a plain-text body is not valid JSON:
        /// body abc comes back as "abc". Other types are deserialized with Json.NET.
        /// </summary>
        private static async Task<T> ReadResultAsync<T>(HttpResponseMessage response)
        {
            var content = await response.Content.ReadAsStringAsync();
            if (typeof(T) == typeof(string))
            {
                return (T)(object)content;
            }
            return JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>
        ///     |DN_REST_SERVICE|
        ///     Sendet die übergebenen Daten an den übergebenen Routing.
        /// </summary>
        /// <typeparam name="T">Datentyp des Rückgabewertes.</typeparam>
        /// <param name="argData">Zu sendende Daten.</param>
        /// <param name="argUrl">Zu verwendender Routing.</param>
        /// <returns>Ergebnis als type des Methodenaufrufs.</returns>
        public async Task<T> SendDataWithReturnValueAsync<T>(object argData, string argUrl)
        {
            // Unlike SendDataAsync, this variant returns default instead of throwing when the
            // backend is unreachable.
            _LoginManager.IsBackendAvailable = await IsBackendApiAvailable();
            if (!_LoginManager.IsBackendAvailable)
                return default(T);

            var uri = new Uri(string.Format(argUrl, string.Empty));
            var data = JsonConvert.SerializeObject(argData);

            var content = new StringContent(data, Encoding.UTF8, "application/json");

            var response = await _Provider.PostAsync(uri, content);

            // 400 is checked before the success test and gives default without reading the body.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                return  default(T);
            }

            if (response.IsSuccessStatusCode)
            {
                return await ReadResultAsync<T>(response);
            }

            // On 401 the same content object is posted again after authorization is restored. A
            // failing retry throws instead of returning default.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                if (!await HandleUnAuthorizedAccess())
                {
                    return  default(T);
                }

                response = await _Provider.PostAsync(uri, content);
                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.StatusCode.ToString() + response.ReasonPhrase + response?.ToString());
                return await ReadResultAsync<T>(response);
            }

            // Any other path that reaches this point returns default.
            return default(T);
        }

        /// <summary>
        /// Same flow as the object-typed variant, but the body is parsed as a bool. With an
        /// explicit type argument, this overload applies only when the data converts to that type.
        /// </summary>
        public async Task<bool> SendDataWithReturnValueAsync<argT>(argT argData, string argUrl)
        {
            _LoginManager.IsBackendAvailable = await IsBackendApiAvailable();
            if (!_LoginManager.IsBackendAvailable)
                return false;

            var uri = new Uri(string.Format(argUrl, string.Empty));
            var data = JsonConvert.SerializeObject(argData);

            var content = new StringContent(data, Encoding.UTF8, "application/json");

            var response = await _Provider.PostAsync(uri, content);

            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                return false;
            }

            // bool.Parse accepts "true" or "false" in any letter case, with surrounding white
            // space. Other body text throws FormatException.
            if (response.IsSuccessStatusCode)
                return bool.Parse(await response.Content.ReadAsStringAsync());

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                if (!await HandleUnAuthorizedAccess())
                {
                    return false;
                }

                response = await _Provider.PostAsync(uri, content);
                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.StatusCode.ToString() + response.ReasonPhrase + response?.ToString());
                return bool.Parse(await response.Content.ReadAsStringAsync());
            }

            return false;
        }

        /// <summary>
        ///     |DN_REST_SERVICE_SETUP|
        ///     Sendet die übergebenen Daten an den übergebenen Routing.
        /// </summary>
        /// <typeparam name="argT">Datentyp der übergebenen Daten.</typeparam>
        /// <param name="argData">Zu sendende Daten.</param>
        /// <param name="argUrl">Zu verwendender Routing.</param>
        /// <returns>Gibt "true" zurück, wenn der Vorgang erfolgreich war.</returns>
        public async Task<bool> SendDataAsync<argT>(argT argData, string argUrl)
        {
            // Unlike the other helpers, an unreachable backend here raises HttpRequestException
            // instead of returning a default value.
            _LoginManager.IsBackendAvailable = await IsBackendApiAvailable();

            if (!_LoginManager.IsBackendAvailable)
                throw new HttpRequestException("Backend is not available");

            var uri = new Uri(string.Format(argUrl, string.Empty));
            var data = JsonConvert.SerializeObject(argData);

            var content = new StringContent(data, Encoding.UTF8, "application/json");

            var response = await _Provider.PostAsync(uri, content);

            // Only the status is checked; the response body is never read.
            if (response.IsSuccessStatusCode)
                return true;

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // If refresh and re-login both fail, this throws UnauthorizedAccessException, so
                // callers can tell it apart from ordinary failures.
                if (!await HandleUnAuthorizedAccess())
                    throw new UnauthorizedAccessException(response.StatusCode.ToString() + response.ReasonPhrase +
                                                          response?.ToString());
                response = await _Provider.PostAsync(uri, content);
                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.StatusCode.ToString() + response.ReasonPhrase + response?.ToString());
                return true;
            }

            // Statuses other than 2xx and 401, such as 400 or 500, return false without throwing.
            return false;

        }

        #endregion Datenabfragen

        #region Token-Stuff

        /// <summary>
        /// Lock object for LoginAsync, so that logins triggered by parallel 401 retries do not
        /// overlap.
        /// </summary>
        private object _lockObject = new object();

        /// <summary>
        /// Recovery order after a 401: first the refresh token, then, only if a user is logged in
        /// on the app, a forced login with the stored user. Returns true when either one succeeds.
        /// Exceptions thrown by RefreshAccessToken are not caught here.
        /// </summary>
        private async Task<bool> HandleUnAuthorizedAccess()
        {
            var result = await RefreshAccessToken();

            if (!result.IsError) return true;

            // Due to special socket signal authentication
            // the original email, password will be not available.
            if (!_LoginManager.IsUserLoggedInOnApp)
            {
                // No re-login is attempted in this case; subscribers are told the session cannot
                // be renewed.
                this.RefreshTokenExceeds?.Invoke(this, EventArgs.Empty);
                return false;
            }

            // The stored user is sent with useV2Login false, but LoginAsync still takes the V2
            // route when TakeV2Login is set. LoginAsync also runs its own availability probe.
            var reLoginResult = await LoginAsync(_LoginManager.LogedInUser, false, forceToLogin: true);

            if (!reLoginResult.IsError) return true;

            this.RefreshTokenExceeds?.Invoke(this, EventArgs.Empty);
            return false;
        }

        #endregion Token-Stuff

        #region Bulk

        /// <summary>
        /// Two-step check: a bool query for the user, then the full order list only when that query
        /// is true. For example, an unreachable backend or a 404 makes the first call return false,
        /// and an empty list is returned without the second request.
        /// </summary>
        public async Task<List<TransportOrderModel>> CheckForTransportOrdersAsync(string userMail, string customerSystemId)
        {
            var uri = Routes.BulkDelivery.V2_3.HaveTransportOrders;
            uri = uri.Replace("{userMail}", userMail);

            var havePendingContainers = await this.GetDataAsync<bool>(uri);

            if (!havePendingContainers)
            {
                return new List<TransportOrderModel>();
            }
            
            uri = Routes.BulkDelivery.V2_3.GetTransportOrders;
            uri = uri.Replace("{userMail}", userMail);
            // customerSystemId fills "{tenantNo}". The user mail fills "{userMail}" as in the
            // first query.
            uri = uri.Replace("{tenantNo}", customerSystemId);
            

            var containers = await this.GetDataAsync<List<TransportOrderModel>>(uri);
            

            // This can still be null when the second request finds the backend unreachable or gets
            // a 404, even though the first query returned true.
            return containers;
        }

        /// <summary>
        /// Posts the order model and deserializes the response body as an ApiResponse. Null is
        /// returned when the backend is unreachable, on 400, and on other unhandled statuses.
        /// </summary>
        public async Task<ApiResponse> TriggerTransportOrderCreationAsync(TransportOrderModel model)
        {
            var uri = Routes.BulkDelivery.V2_3.CreateBulkMaterialDeliveryNoteAsync;
            return await this.SendDataWithReturnValueAsync<ApiResponse>(model, uri);
        }
        #endregion
    }
}

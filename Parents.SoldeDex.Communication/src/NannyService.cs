/*
 * Wraps the proxy's REST API for the parent apps, with one synchronous method per endpoint that
 * builds a path and body and passes them to the shared RestService instance. The constructor picks
 * the brand proxy host from the root application and gives the rest service the device, app and
 * localization headers. Calls have an order: Login stores the token and user name,
 * LoginToTargetServer needs that user name and sets Id and the organization header, and
 * SetOrganizationHost and ResetBaseUrl move the client between an organization's API and the
 * proxy. Bodies are sent as url-encoded form strings, as hand-built JSON or as serialized JSON
 * models, and async rest calls are waited on with Result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Web;
using Common.SoldeDex.Enums;
using Newtonsoft.Json;
using PCLStorage;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Communication.Models.Extensions;
using Parents.SoldeDex.Communication.RestService;
using Parents.SoldeDex.Communication.RestService.Attributes;
using Parents.SoldeDex.Communication.RestService.Enums;
using Xamarin.Essentials;

namespace Parents.SoldeDex.Communication
{
    public class NannyService
    {
        #region Servers

        /// <summary>
        /// Proxy address for the first brand's applications; the constructor picks this or
        /// JalriraHost by root application.
        /// </summary>
        private const string SoldeDexHost = "https://proxy.childcare-app.example/index.php/";
        /// <summary>
        /// Proxy address for the second brand's applications, picked for every Jalrira root
        /// application.
        /// </summary>
        private const string JalriraHost = "https://appproxy.brand-two.example/index.php/";

        #endregion

        /// <summary>
        /// Name of the environment variable the constructor reads after the host switch, so a value
        /// set there wins over both brand hosts.
        /// </summary>
        private const string ProxyUrlVariable = "PARENTS_PROXY_URL";

        /// <summary>
        /// Base address fixed at construction, after the environment override. ResetBaseUrl returns
        /// the client to it, and Login and ChangePassword put it in front of their paths.
        /// </summary>
        private readonly string Host;
        /// <summary>
        /// Single rest client used by every request method; its base address and headers change
        /// over a session through UpdateClient, AddAuthorization and the organization header calls.
        /// </summary>
        private readonly RestService.RestService _restService;
        private RootApplications rootApplication;

        /// <summary>
        /// Any root application value not listed in the switch throws ArgumentOutOfRangeException
        /// before any header or client is built.
        /// </summary>
        public NannyService(RootApplications rootApplication, string localization, string brand)
        {
            this.rootApplication = rootApplication;
            Host = rootApplication switch
            {
                RootApplications.SoldeDexParentsApplication => SoldeDexHost,
                RootApplications.SoldeDexOrganizationsApplication => SoldeDexHost,
                RootApplications.SoldeDexSupervisorsApplication => SoldeDexHost,
                RootApplications.SoldeDexEmployeesApplication => SoldeDexHost,
                RootApplications.SoldeDexAdministrationApplication => SoldeDexHost,
                RootApplications.JalriraParentsApplication => JalriraHost,
                RootApplications.JalriraOrganizationsApplication => JalriraHost,
                RootApplications.JalriraSupervisorsApplication => JalriraHost,
                RootApplications.JalriraEmployeesApplication => JalriraHost,
                _ => throw new ArgumentOutOfRangeException(nameof(rootApplication), rootApplication, null)
            };
            // When set, this setting replaces the brand proxy address (e.g. a local stand-in server).
            Host = Environment.GetEnvironmentVariable(ProxyUrlVariable) ?? Host;

            // Default headers sent with each request; Device-Info reads as model, then platform
            // and OS version, for example "Pixel, Android 12".
            Dictionary<string, string> headers = new Dictionary<string, string>
            {
                {"localization", localization},
                {
                    _deviceInfoHeader,
                    $"{Xamarin.Essentials.DeviceInfo.Model}, {Xamarin.Essentials.DeviceInfo.Platform} {Xamarin.Essentials.DeviceInfo.VersionString}"
                },
                {_appBundleHeader, AppInfo.PackageName},
                {_appBundleVersionHeader, AppInfo.VersionString}
            };

            // POST and PUT bodies are sent form url-encoded, which matches the "a=b&c=d" strings
            // the methods below build, and images are uploaded as JPEG under the field key "logo".
            var config = new RestServiceConfigure
            {
                PostMediaType = MediaType.ApplicationXwwwFormUrlencoded,
                PutMediaType = MediaType.ApplicationXwwwFormUrlencoded,
                ImageMediaType = MediaType.ImageJpeg,
                ImageFileKey = "logo"
            };

            _restService = new RestService.RestService(Host,
                config,
                headers, brand);
        }

        #region InputParameters

        /// <summary>
        /// Parent id taken from the user model in LoginToTargetServer; GetChildPhotos sends it as
        /// parent_id, so it stays 0 until that call succeeds.
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// Set by Login and read by LoginToTargetServer and ChangePassword, so those two need a
        /// successful Login first.
        /// </summary>
        public string UserName { get; private set; }
        public string UserPassword { get; private set; }

        /// <summary>
        /// Clears only the values stored here; the authorization token and organization header
        /// already given to the rest service are not touched.
        /// </summary>
        public void ResetCredentials()
        {
            Id = default;
            UserName = null;
            UserPassword = null;
        }

        /// <summary>
        /// Points the client back at the proxy host after SetOrganizationHost moved it to an
        /// organization's API.
        /// </summary>
        public void ResetBaseUrl()
        {
            _restService.UpdateClient(new Uri(Host));
        }

        #endregion

        #region Request/Responce

        /// <summary>
        /// Header key names used in the constructor, then endpoint paths. The ones with {0}, {1} or
        /// {2} are filled by string.Format, and the rest are used as they are or with a suffix.
        /// </summary>
        private const string _deviceInfoHeader = "Device-Info";
        private const string _appBundleHeader = "App-Bundle";
        private const string _appBundleVersionHeader = "App-Bundle-Version";
        private const string UrlShowInvite = "show-invite";
        private const string UrlShowLocation = "show-location";
        private const string UrlSetPassword = "add-password";
        private const string UrlLogin = "show-organizations";
        /// <summary>
        /// Ends with "?email" and no equals sign because GetForgotPassword appends "=" and the
        /// encoded address itself.
        /// </summary>
        private const string UrlForgotPassword = "change-password?email";
        private const string UrlGetParent = "parents/show-parent";
        private const string UrlChangePassword = "reset-password";
        private const string UrlGetAddChildData = "children/show-type";
        private const string UrlRegister = "add-invite";
        private const string UrlAddChild = "children/create";
        private const string UrlContactPersonCreate = "contact-person";
        private const string UrlChildPhotos = "children/show-image-by-children";
        private const string UrlGetAllAdministrationByParentFormat = "parents/{0}/administrations";
        private const string UrlDownloadInvoicesApprovedFormat = "parents/{0}/invoices/{1}/download";
        private const string UrlDownloadYearlyReportFormat = "parents/{0}/yearly-reports/{1}/download";
        private const string UrlGetAllYearlyReportsFormat = "parents/{0}/yearly-reports";
        private const string UrlGetAllYearlyReportsWithAdministrationIdFormat = "parents/{0}/yearly-reports?administration_id={1}";
        private const string UrlDownloadBookshelfDocumentFormat = "parents/{0}/documents/{1}/download/{2}";
        /// <summary>
        /// Header that carries the chosen organization id; LoginToTargetServer replaces it on each
        /// call.
        /// </summary>
        private const string OrganizationHeader = "organization";
        private const string _urlIsAgreeDisclaimerFormat = "parents/disclaimer/is-agree/{0}";
        private const string _urlGetDisclaimerFormat = "parents/disclaimer/get-disclaimer/{0}";
        private const string _urlAcceptDisclaimer = "parents/disclaimer/agree";
        private const string _urlGetGroupInfo = "parents/get-group-info";
        private const string _urlSendRequest = "parents/send-request";
        private const string _urlSendWholeDayRequest = "parents/send-whole-day-request";
        private const string _urlRemovePlacementRequest = "parents/delete-request";
        private const string _urlGetThemeFormat = "get-theme/{0}/{1}";
        private const string _urlGetAbout = "get-about";
        private const string _urlGetParentsMessages = "parents/get-messages/{0}";
        private const string _urlSendComment = "parents/send-comment";
        private const string _urlGetCountUnreadMessages = "parents/get-count-unread-messages/{0}";
        private const string _urlViewMessageByParent = "parents/set-message-viewed";
        private const string _urlGetGroupsRecipients = "parents/get-groups-message-recipients";
        private const string _urlSendMessage = "parents/save-message";
        private const string _urlViewCommentsByParent = "parents/comment-viewed/{0}";
        private const string _urlRegisterToken = "parents/push/add-token";
        private const string _urlGetParentsDocuments = "parents/get-files/{0}";
        private const string _urlGetBadges = "parents/get-badges/{0}";
        private const string _urlGetMessage = "parents/get-message/{0}";
        private const string _urlCheckMessagingPermission = "parent/check-messaging-permission/{0}";
        private const string _urlGetBudgets = "parents/get-budgets/{0}/{1}";
        private const string _urlGetLevelsBySchool = "depdrop/get-levels-by-school";
        private const string _urlGetClassesByLevel = "depdrop/get-classes-by-level";
        private const string _urlDeleteMessage = "parents/message/remove/{0}";
        private const string _urlGetMedicalInfo = "children/{0}/medical-info";
        private const string _urlUpdateMedicalInfo = "children/{0}/update-medical-info";
        private const string _urlGetScheduleEmployees = "children/{0}/schedule-employee";
        private const string _urlGetAdditionalInfo = "children/{0}/consent";
        private const string _urlUpdateAdditionalInfo = "children/{0}/consent/update";
        private const string _urlRemoveAccount = "parent/delete-mobile";
        private const string _urlGetSalutations = "salutations";
        private const string _urlGetSiblingsGroups = "children/{0}/siblings-groups";
        private const string _urlGetGroupsByDate = "children/{0}/groups-by-date/{1}";
        private const string _urlUpdateChildrenAddresses = "parents/{0}/children/update-addresses";
        private const string _urlRemoveEvents = "parents/{0}/delete-requests";
        private const string _urlUpdateEvents = "parents/{0}/update-events";
        private const string _urlSaveReport = "save-report";
        private const string _urlUploadPhoto = "upload-photo";
        private const string _urlPeriodSchedule = "children/{0}/period-schedule";
        private const string _urlParentsPeriodSchedule = "parents/{0}/period-schedule";
        private const string _urlRemoveContactPerson = "parents/{0}/remove-contact-person";
        private const string _urlGetContactPersons = "parents/{0}/get-contact-persons";
        private const string _urlManageEvents = "parents/{0}/manage-events";

        public RegisterModel GetRegisterData()
        {
            return _restService.Get<RegisterModel>(UrlShowInvite);
        }

        public IList<LocationModel> GetRegisterLocation(string url)
        {
            // The argument is added as the last path segment, for example "abc" gives
            // "show-location/abc".
            string urlPath = $"{UrlShowLocation}/{url}";
            return _restService.Get<IList<LocationModel>>(urlPath);
        }

        public void SetPassword(string userEmail, string password)
        {
            // The email goes into the path and the password into a form body, each passed through
            // ToContent first.
            string url = $"{UrlSetPassword}/{userEmail.ToContent()}";
            string content = $@"password={password.ToContent()}";
            _restService.Post<LocationModel>(url, content);
        }

        public LoginModel Login(string userName, string password)
        {
            // The trailing ampersand leaves an empty last pair in the form body.
            string content = $@"email={userName.ToContent()}&password={password.ToContent()}&";
            // Unlike most calls, the path is put after Host, so the request names the proxy host
            // outright instead of a path relative to the client's current base address.
            var model = _restService.Post<LoginModel>($"{Host}{UrlLogin}", content);
            // The returned token is installed before the credentials are stored, so each later
            // request carries it; the stored user name is then needed by LoginToTargetServer.
            _restService.AddAuthorization(model.Token);
            UserName = userName;
            UserPassword = password;
            return model;
        }

        public ForgotModel GetForgotPassword(string email)
        {
            // Completes the "?email" query with the encoded address and adds the brand read back
            // from the client's User-Agent header, then AddCultureToContent runs with "&" as its
            // separator.
            var path = $"{UrlForgotPassword}={email.ToContent()}&brand={_restService.Client.DefaultRequestHeaders.UserAgent}";
            path = path.AddCultureToContent("&");
            return _restService.Get<ForgotModel>(path);
        }

        public UserModel LoginToTargetServer(int id)
        {
            // Needs UserName from a prior Login; the organization id goes in the query string, for
            // example id 42 gives "...&organization_id=42".
            string path = $"{UrlGetParent}?email={UserName.ToContent()}&organization_id={id}";
            path = path.AddCultureToContent("&");
            var model = _restService.Get<UserModel>(path);
            // Keeps the parent id for later calls such as GetChildPhotos.
            Id = model.Id;
            // The header is removed before it is added so that switching to another organization
            // replaces the old id instead of sending both.
            _restService.RemoveRequestHeader(OrganizationHeader);
            _restService.AddRequestHeader(OrganizationHeader, id.ToString());
            return model;
        }

        public void SetOrganizationHost(string url)
        {
            // Moves the client to the organization's own API root, for example "base" becomes
            // "base/api/", so relative paths then go there until ResetBaseUrl.
            _restService.UpdateClient(new Uri($"{url}/api/"));
        }

        public void ChangePassword(string newPassword, string oldPassword)
        {
            // Sends the stored user name with the new and old passwords, ToContent applied to
            // each.
            string content = $@"email={UserName.ToContent()}&password={newPassword.ToContent()}&old_password={oldPassword.ToContent()}&";
            string url = $"{Host}{UrlChangePassword}";
            _restService.Post<LoginModel>(url, content.AddCultureToContent());
            // The stored password changes only after the Post call has returned.
            UserPassword = newPassword;
        }

        public ChildModel GetChild(int childId)
        {
            return _restService.Get<ChildModel>($"children/show/{childId}");
        }

        public GetSchoolsByCityResponse GetSchoolsByCity(string city)
        {
            // EscapeUriString percent-encodes characters such as spaces, so "New Town" is sent as
            // "New%20Town".
            string url = "depdrop/get-schools-by-city?city=" + Uri.EscapeUriString(city);
            return _restService.Get<GetSchoolsByCityResponse>(url);

        }

        public GroupsMonthModel GetGroupsMonthSchedule(string url, string content)
        {
            // Only the Month part of the schedule response is returned to the caller.
            return _restService.Post<GetScheduleMonthResponse>(url, content).Month;
        }

        public IList<AddChildDataModel> GetAddChildData(string organizationName)
        {
            string path = $"{UrlGetAddChildData}/{organizationName}";
            return _restService.Get<IList<AddChildDataModel>>(path);
        }

        public void ParentRegister(string content)
        {
            _restService.Post<UserModel>(UrlRegister, content);
        }

        public UserModel ParentProfileUpdate(string url, string content)
        {
            return _restService.Put<UserModel>(url, content);
        }

        public UserModel ChildProfileUpdate(string url, string content)
        {
            return _restService.Put<UserModel>(url, content);
        }

        public MedicalInfo MedicalInfoUpdate(int ChildId, string content)
        {
            // Unlike the other update methods, this one builds the path itself from the child id
            // and uses POST, not PUT.
            return _restService.Post<MedicalInfo>(string.Format(_urlUpdateMedicalInfo, ChildId), content);
        }

        public void UpdateSheduleStatus(string url, string content)
        {
            _restService.Put<UserModel>(url, content);
        }

        public UserModel CreateChild(string content)
        {
            return _restService.Post<UserModel>(UrlAddChild, content);
        }

        public ContactPersonModel ContactPersonCreate(string content)
        {
            return _restService.Post<ContactPersonModel>(UrlContactPersonCreate, content);
        }

        public ContactPersonModel ContactPersonUpdate(string url, string content)
        {
            return _restService.Put<ContactPersonModel>(url, content);
        }

        public void UploadPhoto(string url, string path, Stream stream)
        {
            _restService.UploadImage(url, path, stream);
        }

        /// <summary>
        /// Builds a multipart body by reflection: each public property of UploadPhotoRequest
        /// becomes one file part, named by its JsonProperty name or else the property name.
        /// </summary>
        public UploadPhotoResponse UploadPhoto(string photoPath)
        {
            #region Copypasted from RestServices

            const string mediaType = "image/jpeg";
            var uploadPhotoRequest = new UploadPhotoRequest(photoPath);
            var httpContent = new MultipartFormDataContent();

            foreach (var propertyInfo in uploadPhotoRequest.GetType().GetProperties())
            {
                var jsonPropertyAttribute =
                    propertyInfo.GetCustomAttributes(typeof(JsonPropertyAttribute), true)
                        .Cast<JsonPropertyAttribute>()
                        .FirstOrDefault();

                var propertyName = jsonPropertyAttribute != null
                    ? jsonPropertyAttribute.PropertyName
                    : propertyInfo.Name;

                var filePresentationAttribute = propertyInfo
                    .GetCustomAttributes(typeof(FilePresentationAttribute), true)
                    .Cast<FilePresentationAttribute>()
                    .FirstOrDefault();
                // The property value is used as a file name in PCLStorage local storage, and the
                // file is opened for reading by blocking on the async calls.
                string fileName = propertyInfo.GetValue(uploadPhotoRequest).ToString();
                var file = PCLStorage.FileSystem.Current.LocalStorage.GetFileAsync(fileName).GetAwaiter().GetResult();

                var _stream = file.OpenAsync(PCLStorage.FileAccess.Read).GetAwaiter().GetResult();
                StreamContent CreateStreamContent(string name, string fileName1, string contentType)
                {
                    return new StreamContent(_stream)
                    {
                        Headers = {
                            ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                            {
                                Name = "\"" + name + "\"",
                                FileName = "\"" + fileName1 + "\""
                            },

                            ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType)
                        }
                    };
                }

                // Only the text after the last '/' goes out as the file name, so
                // "dir/sub/photo.jpg" is sent as "photo.jpg"; with no '/', LastIndexOf gives -1
                // and the whole name is kept.
                httpContent.Add(CreateStreamContent(propertyName, fileName.Substring(fileName.LastIndexOf('/')+1), mediaType));
            }

            #endregion

            // Posts the multipart body to the upload path and blocks on Result for the parsed
            // response.
            return _restService.PostAsync<UploadPhotoResponse>(_urlUploadPhoto, httpContent).Result;
        }

        public ChildPhotos GetChildPhotos(int childId, int startId, int limit)
        {
            // parent_id comes from Id, which LoginToTargetServer sets; startId and limit page
            // through the photos.
            string content = $@"child_id={childId}&parent_id={Id}&start_id={startId}&limit={limit}&";
            return _restService.Post<ChildPhotos>(UrlChildPhotos, content);
        }

        public IsAgreeDisclaimerResponse IsAgreeDisclaimer(int id)
        {
            return _restService.Get<IsAgreeDisclaimerResponse>(string.Format(_urlIsAgreeDisclaimerFormat, id));
        }

        public GetDisclaimerResponse GetDisclaimer(string culture)
        {
            return _restService.Get<GetDisclaimerResponse>(string.Format(_urlGetDisclaimerFormat, culture));
        }

        public AcceptDisclaimerResponse AcceptDisclaimer(int id)
        {
            var content = $"id={id}";
            return _restService.Post<AcceptDisclaimerResponse>(_urlAcceptDisclaimer, content);
        }

        public GetGroupInfoResponse GetGroupInfo(string date, string dayPart, int groupId, int trajectId)
        {
            // The values are put in the form body as they are, with no encoding.
            var content = $"date={date}&day_part={dayPart}&group_id={groupId}&traject_id={trajectId}";
            return _restService.Post<GetGroupInfoResponse>(_urlGetGroupInfo, content);
        }

        public SendRequestResponse SendRequest(int groupId, int trajectId, string dayPart, string date, int childId, int allowE, string startTime, string endTime, string comment)
        {
            // Only the free-text comment goes through ToContent; the ids, day part, date and times
            // are put in as they are.
            var content = $"group_id={groupId}&traject_id={trajectId}&day_part={dayPart}&date={date}&child_id={childId}&allow_e={allowE}&start_time={startTime}&end_time={endTime}&comment={comment.ToContent()}";
            return _restService.Post<SendRequestResponse>(_urlSendRequest, content);
        }

        public SendRequestResponse SendWholeDayRequest(WholeDayRequestModel wholeDayRequest)
        {
            // The whole model is serialized with Newtonsoft.Json and sent as a UTF-8 JSON body,
            // not as a form.
            var data = new StringContent(JsonConvert.SerializeObject(wholeDayRequest), Encoding.UTF8, "application/json");
            return _restService.PostAsync<SendRequestResponse>(_urlSendWholeDayRequest, data).Result;
        }

        public RemovePlacementResponse RemovePlacementRequest(int groupId, int trajectId, string dayPart, string date, int childId)
        {
            var content = $"group_id={groupId}&traject_id={trajectId}&day_part={dayPart}&date={date}&child_id={childId}";
            return _restService.Post<RemovePlacementResponse>(_urlRemovePlacementRequest, content);
        }

        public GetThemeResponse GetTheme(int DPIId, string platform)
        {
            // Fills both placeholders, for example 3 and "ios" give "get-theme/3/ios".
            return _restService.Get<GetThemeResponse>(string.Format(_urlGetThemeFormat, DPIId, platform));
        }

        public GetAboutResponse GetAbout()
        {
            return _restService.Get<GetAboutResponse>(_urlGetAbout);
        }

        public GetParentsMessagesResponse GetParentsMessages(int parentId, List<int> filters, int page = 1)
        {
            // Wraps the filter list in a "types" object, so filters 1 and 2 send {"types":[1,2]}.
            var data = new StringContent("{\"types\":" + JsonConvert.SerializeObject(filters) + "}", Encoding.UTF8, "application/json");
            // The page query is added to the format before formatting, so parent 7 and page 2 give
            // "parents/get-messages/7?page=2".
            return _restService.PostAsync<GetParentsMessagesResponse>(string.Format(_urlGetParentsMessages + $"?page={page}", parentId), data).Result;
        }

        public SendRequestResponse SendComment(int messageId, int parentId, string text, DateTime sendingDate)
        {
            // sending_date uses DateTime's default ToString, so its text follows the current
            // culture.
            var content = $"message_id={messageId}&sender_id={parentId}&text={text.ToContent()}&sending_date={sendingDate}";
            return _restService.Post<SendRequestResponse>(_urlSendComment, content);
        }

        public GetCountResponse GetCountUnreadMessages(int parentId)
        {
            return _restService.Get<GetCountResponse>(string.Format(_urlGetCountUnreadMessages, parentId));
        }

        public SendRequestResponse SetMessageViewed(int messageId, int parentId)
        {
            var content = $"viewer_id={parentId}&message_id={messageId}";
            return _restService.Post<SendRequestResponse>(_urlViewMessageByParent, content);
        }

        public GetGroupsRecipientsResponse GetGroupsMessageRecipients(int childId)
        {
            var content = $@"?child_id={childId}";
            // With no arguments, string.Format returns the text unchanged here because it has no
            // braces; child 5 gives "parents/get-groups-message-recipients?child_id=5".
            return _restService.Get<GetGroupsRecipientsResponse>(string.Format(_urlGetGroupsRecipients + content));
        }

        public SendRequestResponse SendMessage(int parentId, string recipients, int childId, string text)
        {
            // recipients is sent as the caller gives it; only the message text is encoded.
            var content = $"parent_id={parentId}&recipients={recipients}&text={text.ToContent()}&child_id={childId}";
            return _restService.Post<SendRequestResponse>(_urlSendMessage, content);
        }

        public SendRequestResponse ViewCommentsByParent(int messageId)
        {
            return _restService.Get<SendRequestResponse>(string.Format(_urlViewCommentsByParent, messageId));
        }

        public SendRequestResponse RegisterToken(string content)
        {
            return _restService.Post<SendRequestResponse>(_urlRegisterToken, content);
        }

        public DocumentsResponse GetParentsDocuments(int parentId)
        {
            return _restService.Get<DocumentsResponse>(string.Format(_urlGetParentsDocuments, parentId));
        }

        public AllDocumentsResponse GetAllDocumentsByParent(int parentId, string title, int page)
        {
            // ParseQueryString on an empty string gives a collection whose ToString url-encodes,
            // so title "a b" and page 1 give "name=a+b&page=1".
            var queryString = HttpUtility.ParseQueryString(string.Empty);

            queryString.Add("name", title);
            queryString.Add("page", page.ToString());

            return _restService.Get<AllDocumentsResponse>(string.Format("parents/{0}/documents?{1}", parentId, queryString));
        }

        public GetBadgesResponse GetBadges(int parentId)
        {
            return _restService.Get<GetBadgesResponse>(string.Format(_urlGetBadges, parentId));
        }

        public GetMessageResponse GetMessage(int messageId)
        {
            return _restService.Get<GetMessageResponse>(string.Format(_urlGetMessage, messageId));
        }

        public SendRequestResponse CheckMessagingPermission(int organizationId)
        {
            return _restService.Get<SendRequestResponse>(string.Format(_urlCheckMessagingPermission, organizationId));
        }

        public GetBudgetsResponse GetBudgets(int trajectId, string date)
        {
            return _restService.Get<GetBudgetsResponse>(string.Format(_urlGetBudgets, trajectId, date));
        }

        public GetLevelsBySchoolResponse GetLevelsBySchool(int schooldId)
        {
            var content = $@"?school_id={schooldId}";
            // The school id goes into the query string after the base path, with no format
            // placeholders.
            return _restService.Get<GetLevelsBySchoolResponse>(string.Format(_urlGetLevelsBySchool + content));
        }

        public GetClassesByLevelResponse GetClassesByLevel(int schooldId)
        {
            var content = $@"?level_id={schooldId}";
            // The argument is sent as level_id.
            return _restService.Get<GetClassesByLevelResponse>(string.Format(_urlGetClassesByLevel + content));
        }

        public ResponseBase DeleteMessage(int messageId)
        {
            // The message id is in the path and the POST body is empty.
            return _restService.Post<ResponseBase>(string.Format(_urlDeleteMessage, messageId), "");
        }

        public InvoicesResponse GetAllInvoicesApprovedForParent(int parentId,
            int page,
            int? administrationId = null,
            string year = null,
            string debtorNumber = null)
        {
            // Optional filters are added only when given, in the order administration_id,
            // debtor_number, year, then page. For example parent 5, administration 3 and page 2
            // give "parents/5/invoices?administration_id=3&page=2".
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            if (administrationId.HasValue)
            {
                queryString.Add("administration_id", administrationId.ToString());
            }
            // Blank or whitespace-only debtor numbers and years are left out, not sent empty.
            if (!string.IsNullOrWhiteSpace(debtorNumber))
            {
                queryString.Add("debtor_number", debtorNumber);
            }
            if (!string.IsNullOrWhiteSpace(year))
            {
                queryString.Add("year", year);
            }
            queryString.Add("page", page.ToString());
            return _restService.Get<InvoicesResponse>($"parents/{parentId}/invoices?{queryString}");
        }

        public AdministrationResponse GetAllAdministrationByParent(int parentId)
        {
            return _restService.Get<AdministrationResponse>(string.Format(UrlGetAllAdministrationByParentFormat, parentId));
        }

        public Stream DownloadInvoicesApproved(int parentId, int invoiceId)
        {
            return _restService.DownloadFile(string.Format(UrlDownloadInvoicesApprovedFormat, parentId, invoiceId));
        }

        public YearlyReportsResponse GetAllYearlyReports(int parentId, int? administrationId)
        {
            // A null administration id picks the format with no query; otherwise, for example
            // parent 5 and administration 3 give "parents/5/yearly-reports?administration_id=3".
            return _restService.Get<YearlyReportsResponse>(administrationId == null ?
                string.Format(UrlGetAllYearlyReportsFormat, parentId) :
                string.Format(UrlGetAllYearlyReportsWithAdministrationIdFormat, parentId, administrationId));
        }

        public Stream DownloadYearlyReport(int parentId, int reportId)
        {
            return _restService.DownloadFile(string.Format(UrlDownloadYearlyReportFormat, parentId, reportId));
        }

        public DebtorNumbersResponse GetAllDebtorNumbersByParent(int parentId)
        {
            return _restService.Get<DebtorNumbersResponse>($"parents/{parentId}/invoices/get-debtor-numbers");
        }

        public Stream DownloadBookshelfDocument(int parentId, int documentId, string documentType)
        {
            // Fills the parent id, document id and document type in that order, for example
            // "parents/5/documents/9/download/pdf".
            return _restService.DownloadFile(string.Format(UrlDownloadBookshelfDocumentFormat, parentId, documentId, documentType));
        }

        public void SwapServers()
        {
        }

        public string GetCurrentServerName()
        {
            // Returns the same fixed name whatever Host or base address is in use.
            return "production";
        }

        public GetMedicalInfoResponse GetChildMedicalInfo(int childId)
        {
            return _restService.Get<GetMedicalInfoResponse>(string.Format(_urlGetMedicalInfo, childId));
        }

        public GetEmployeesScheduleResponse GetEmployeesSchedule(int childId, HttpContent content)
        {
            // The caller builds the HTTP content; this method only fills the child id into the
            // path and blocks on the result.
            return _restService.PostAsync<GetEmployeesScheduleResponse>
                (string.Format(_urlGetScheduleEmployees, childId), content).Result;
        }

        public GetChildAdditionalInfoResponse GetChildAdditionalInfo(int childId)
        {
            return _restService.Get<GetChildAdditionalInfoResponse>
                (string.Format(_urlGetAdditionalInfo, childId));
        }

        public SendRequestResponse UpdateAdditionalInfo(int childId, HttpContent content)
        {
            return _restService.PostAsync<SendRequestResponse>(string.Format(_urlUpdateAdditionalInfo, childId),
                content).Result;
        }

        public ResponseBase RemoveAccount(string email)
        {
            // Sends only the encoded email as the form body; no ids are added from the stored
            // state.
            var content = "email=" + email.ToContent();
            return _restService.Post<ResponseBase>(_urlRemoveAccount, content);
        }

        public GetSalutationsResponse GetSalutations()
        {
            return _restService.Get<GetSalutationsResponse>(_urlGetSalutations);
        }

        public GetSiblingsGroupsResponse GetSiblingsGroups(int childId, string date, string dayPart)
        {
            var payload = new GetSiblingsGroupsPayload
            {
                Date = date,
                DayPart = dayPart.ToLowerInvariant()
            };
            var httpContent =
                new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            return _restService.PostAsync<GetSiblingsGroupsResponse>(string.Format(_urlGetSiblingsGroups, childId),
                httpContent).Result;
        }

        public GetNewPlacementGroupsResponse GetNewPlacementGroups(int childId, DateTime date)
        {
            // The date goes into the path through ToServerDateContent, the same formatting
            // GetParentsPeriodSchedule uses.
            return _restService.Get<GetNewPlacementGroupsResponse>(string.Format(_urlGetGroupsByDate, childId, date.ToServerDateContent()));
        }

        public ResponseBase UpdateChildrenAddresses(int parentId, List<int> childrenIds, string street, string houseNumber, string houseNumberAddition, string zipcode, string city)
        {
            // Each value is serialized on its own, so strings are quoted and escaped and a null
            // value becomes JSON null. For example ids 1 and 2 with city "A" give
            // {"children_ids":[1,2],...,"city":"A"}.
            var json = @"{""children_ids"":" + JsonConvert.SerializeObject(childrenIds) +
                @",""street"":" + JsonConvert.SerializeObject(street) +
                @",""house_number"":" + JsonConvert.SerializeObject(houseNumber) +
                @",""house_number_addition"":" + JsonConvert.SerializeObject(houseNumberAddition) +
                @",""zipcode"":" + JsonConvert.SerializeObject(zipcode) +
                @",""city"":" + JsonConvert.SerializeObject(city) +
                "}";
            var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
            return _restService.PostAsync<ResponseBase>(string.Format(_urlUpdateChildrenAddresses, parentId), httpContent).Result;
        }

        public ResponseBase UpdateScheduleEvents(IEnumerable<ScheduleEvent> events, int parentId)
        {
            // The event list is wrapped in an "events" object; RemoveScheduleEvents below builds
            // the same body and differs only in its path.
            var httpContent = new StringContent(@"{""events"":" + JsonConvert.SerializeObject(events) + "}", Encoding.UTF8, "application/json");
            return _restService.PostAsync<ResponseBase>(string.Format(_urlUpdateEvents, parentId), httpContent).Result;
        }

        public ResponseBase RemoveScheduleEvents(IEnumerable<ScheduleEvent> events, int parentId)
        {
            var httpContent = new StringContent(@"{""events"":" + JsonConvert.SerializeObject(events) + "}", Encoding.UTF8, "application/json");
            return _restService.PostAsync<ResponseBase>(string.Format(_urlRemoveEvents, parentId), httpContent).Result;
        }

        public ResponseBase SendReport(SendReportRequest request)
        {
            var httpContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            return _restService.PostAsync<ResponseBase>(_urlSaveReport, httpContent).Result;
        }

        public PeriodScheduleData GetPeriodSchedule(int childId, DatePeriod period)
        {
            // Serializes the DatePeriod model as it is, unlike GetParentsPeriodSchedule, which
            // formats the two dates itself.
            var content = new StringContent(JsonConvert.SerializeObject(period), Encoding.UTF8, "application/json");
            return _restService.PostAsync<PeriodScheduleData>(string.Format(_urlPeriodSchedule, childId), content).Result;
        }

        public SendRequestResponse ManageEventsSchedule(int parentId, ManageEventsRequest manageEventsRequest)
        {
            var content = new StringContent(JsonConvert.SerializeObject(manageEventsRequest), Encoding.UTF8, "application/json");
            return _restService.PostAsync<SendRequestResponse>(string.Format(_urlManageEvents, parentId), content).Result;
        }

        public ParentsPeriodScheduleData GetParentsPeriodSchedule(int parentId, DatePeriod period)
        {
            // Builds the JSON by hand with first_date and last_date, each formatted through
            // ToServerDateContent.
            var content = new StringContent(
                "{\"first_date\":\"" + period.FirstDate.ToServerDateContent() + "\",\"last_date\":\"" +
                period.LastDate.ToServerDateContent() + "\"}",
                Encoding.UTF8, "application/json");
            return _restService.PostAsync<ParentsPeriodScheduleData>(string.Format(_urlParentsPeriodSchedule, parentId), content).Result;
        }

        public ResponseBase RemoveContactPerson(int parentId, int contactPersonId)
        {
            var content = $"contact_person_id={contactPersonId}";
            // Sends the string "contact_person_id=N" through the PostAsync overload that takes a
            // string, with the parent id in the path.
            return _restService.PostAsync<ResponseBase>(string.Format(_urlRemoveContactPerson, parentId), content).Result;
        }

        public ContactPersonsResponse GetContactPersons(int parentId)
        {
            // Uses the async GET and blocks on Result, where most other reads use the synchronous
            // Get.
            return _restService.GetAsync<ContactPersonsResponse>(string.Format(_urlGetContactPersons, parentId)).Result;
        }
        #endregion

    }
}

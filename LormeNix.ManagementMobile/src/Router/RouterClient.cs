/*
 * Talks to the server's HTTP API through one HttpClient whose base address is the given URL plus
 * "/api/". Authenticate posts a password grant to the token endpoint and, on success, stores the
 * returned bearer token in the client's default headers, so every later call on the same instance
 * carries it. ExternalLoginUser and the two-argument constructor set a token directly instead. The
 * other public methods build a relative URL from the templates below and pass it to ClientGet or
 * ClientPost, which return a typed response and turn thrown exceptions into an Exception result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Models;
using LormeNix.ManagementMobile.Router.Responses;
using LormeNix.ManagementMobile.Shared;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Requests;
using LormeNix.ManagementMobile.Shared.Responses;
using Newtonsoft.Json;

namespace LormeNix.ManagementMobile.Router
{
    public class RouterClient
    {
        /// <summary>
        /// These are relative paths with no leading slash, so they resolve under the "/api/" base.
        /// string.Format fills their placeholders.
        /// </summary>
        private const string GADGET_LIST_API = "gadget/list?gadgetTypes={0}";
        private const string GADGET_DETAIL_API = "gadget/detail?gadgetId={0}&index={1}&maxResults={2}&searchText={3}&ownerDbId={4}";
        private const string GADGET_COLUMNS_API = "gadget/columns?gadgetId={0}";
        private const string ATTACHMENT_UPLOAD_API = "attachment/upload";
        private const string ATTACHMENT_LIST_API = "attachment/list?ownerId={0}&ownerDbId={1}&businessObjectMetadataId={2}";
        private const string ATTACHMENT_DOWNLOAD_API = "attachment/download?ownerId={0}&ownerDbId={1}&attachmentPath={2}&businessObjectMetadataId={3}";
        private const string GADGET_ITEMINFO_API = "gadget/geteditableiteminfo";
        private const string GADGET_SETITEM_API = "gadget/seteditableitem";
        private const string MODEL_DOWNLOAD_API = "model/download?ownerId={0}&ownerDbId={1}&businessObjectMetadataId={2}";
        private const string EXTERNALLOGIN_USER = "externallogin/user?userName={0}&accountName={1}";
        private const string AUTH_SCHEME = "Bearer";
        private readonly HttpClient _client;
        private string _accessToken;

        public RouterClient(string apiBaseUrl)
            : this(null, apiBaseUrl) {
        }
        public RouterClient(string accessToken, string apiBaseUrl)
        {
            // Any path already in apiBaseUrl is kept, because "/api/" is appended before relative
            // URLs resolve against it.
            _client = new HttpClient { BaseAddress = new Uri(apiBaseUrl + "/api/") };
            AccessToken = accessToken;
        }

        /// <summary>
        /// Setting a non-null token replaces the Authorization header with "Bearer" and the token.
        /// Setting null only clears the field and leaves any earlier header in place.
        /// </summary>
        private string AccessToken
        {
            get { return _accessToken; }

            set
            {
                _accessToken = value;
                if(_accessToken != null)
                {
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AUTH_SCHEME, _accessToken);
                }
            }
        }

        /// <summary>
        /// Returns a UserResponse in every case: filled from the token reply on status 200, holding
        /// coded errors and SystemError on any other status, or holding Exception when anything
        /// throws.
        /// </summary>
        public async Task<UserResponse> Authenticate(string username, string password, string accountName)
        {
            var response = new UserResponse();
            try
            {
                var clientId = string.Empty;
                // The default key is used unless this account was stored locally with a non-blank
                // key. In that case the stored key, client id and routing API id are used instead.
                var encryptionKey = Constants.DefaultAccountEncryptionKey;
                var loginData = new LoginDto
                {
                    AccountName = accountName,
                    Username = username,
                    Password = password
                };
                var account = App.Database.UserAccounts.Get(accountName);
                if (account != null && !string.IsNullOrWhiteSpace(account.AccountEncryptionKey))
                {
                    encryptionKey = account.AccountEncryptionKey;
                    clientId = account.SapphireClientId;
                    loginData.RoutingAPIId = account.RoutingAPIId;
                }

                // The leading slash makes this path resolve from the host root, not under "/api/"
                // as the other endpoints do.
                var apiFunction = "/token";

                var loginJson = JsonConvert.SerializeObject(loginData);

                // Form fields for the password grant. The credentials travel inside the login
                // JSON, and the client id is empty when no stored account supplied one.
                var parameters = new FormUrlEncodedContent(new[] {
                    new KeyValuePair<string, string>("grant_type", "password"),
                    new KeyValuePair<string, string>(Constants.ContentKeys.ClientId, clientId),
                    new KeyValuePair<string, string>(Constants.ContentKeys.AccountName, accountName),
                    new KeyValuePair<string, string>(Constants.ContentKeys.Login, loginJson),
                });
                var httpResponse = await _client.PostAsync(apiFunction, parameters);

                var contentResponse = await httpResponse.Content.ReadAsStringAsync();

                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var token = JsonConvert.DeserializeObject<TokenResponse>(contentResponse);

                    response.Account = null;
                    // Still holding the default key means no stored account was found, so the
                    // account has to come from the token reply. Otherwise response.Account stays
                    // null.
                    if (encryptionKey == Constants.DefaultAccountEncryptionKey)
                    {
                        response.Account = JsonConvert.DeserializeObject<AccountDto>(token.Account);
                        encryptionKey = response.Account.AccountEncryptionKey;
                    }
                    // When the server sends a user, that user's fields are kept and only the
                    // token, expiry and email are refreshed from the reply.
                    if (!string.IsNullOrWhiteSpace(token.User))
                    {
                        var existingUser = JsonConvert.DeserializeObject<UserDto>(token.User);
                        response.User = token.MergeToUserDto(existingUser);
                    }
                    else
                    {
                        response.User = token.ToUserDto();
                    }

                    // The token is stored last, so the header changes only after the reply has
                    // been parsed without error.
                    this.AccessToken = token.AccessToken;
                }
                else
                {
                    ErrorResponse err = null;
                    // A body that is not valid JSON must not abort the error path, so parse
                    // failures are swallowed and the reason phrase is used instead.
                    try
                    {
                        err = JsonConvert.DeserializeObject<ErrorResponse>(contentResponse);
                    }
                    catch
                    {
                    }
                    if (err != null)
                    {
                        // Prefers error_description, then error, then an empty message;
                        // {"error":"invalid_grant"} gives invalid_grant.
                        string msg = err.error_description ?? err.error ?? "";
                        response.AddCodedError(httpResponse.StatusCode.ToString(), msg);
                    }
                    else
                    {
                        response.AddCodedError(httpResponse.StatusCode.ToString(), httpResponse.ReasonPhrase);
                    }
                    response.ResultCode = ResponseResultCode.SystemError;
                }
            }
            catch (Exception ex)
            {
                // A new response replaces the old one, so any user or account data set before the
                // exception is dropped.
                response = new UserResponse(ResponseResultCode.Exception, ex.FormatException("authentication"));
            }
            return response;
        }

        public async Task<UserResponse> ExternalLoginUser(string userName, string accountName, string token)
        {
            // The token has to be set before the GET so that the request already carries it.
            this.AccessToken = token;
            // Names are URL-encoded, so "&", "+", "=" or spaces stay inside their parameter.
            var apiFunction = string.Format(EXTERNALLOGIN_USER, WebUtility.UrlEncode(userName), WebUtility.UrlEncode(accountName)) ?? "";
            return await ClientGet<UserResponse>(apiFunction);
        }

        public async Task<GadgetListResponse> GetUserGadgetList()
        {
            // The gadget type filter is fixed at 1.
            var apiFunction = string.Format(GADGET_LIST_API, 1) ?? "";
            return await ClientGet<GadgetListResponse>(apiFunction);
        }

        public async Task<GadgetDetailResponse> GetGadget(string gadgetId, int index=0, int maxResults=15, string searchText = "", long? ownerDbId = null)
        {
            // Only searchText is URL-encoded, and a null ownerDbId formats as nothing.
            // GetGadget("g1", 15, 15, "a b") gives
            // gadget/detail?gadgetId=g1&index=15&maxResults=15&searchText=a+b&ownerDbId=.
            var apiFunction = string.Format(GADGET_DETAIL_API, gadgetId, index, maxResults, WebUtility.UrlEncode(searchText), ownerDbId) ?? "";
            return await ClientGet<GadgetDetailResponse>(apiFunction);
        }

        public async Task<GadgetColumnsResponse> GetGadgetColumns(string gadgetId)
        {
            var apiFunction = string.Format(GADGET_COLUMNS_API, gadgetId) ?? "";
            return await ClientGet<GadgetColumnsResponse>(apiFunction);
        }
                
        public async Task<AttachmentUploadResponse> UploadAttachment(OwnerDto owner, string attachmentPath, System.IO.Stream fileStream)
        {
            // The template has no placeholders, so the path is the constant as it stands.
            var apiFunction = string.Format(ATTACHMENT_UPLOAD_API) ?? "";
            var request = new AttachmentUploadRequest
            {
                OwnerId = owner.Id,
                OwnerDbId = owner.DbId,
                OwnerBusinessObjectMetadataId = owner.BusinessObjectMetadataId,
                FullPath = attachmentPath
            };

            // The JSON request goes in a part named Content and the file stream in a part named
            // file. The quotes around the part name and the file name are added by hand, and the
            // file name is attachmentPath itself.
            var content = new MultipartFormDataContent();
            content.Add(new StringContent(JsonConvert.SerializeObject(request)), "Content");
            content.Add(new StreamContent(fileStream), "\"file\"", "\"" + attachmentPath + "\"");

            return await ClientPost<AttachmentUploadResponse>(apiFunction, content);
        }

        public async Task<AttachmentListResponse> GetAttachments(OwnerDto owner)
        {
            // Owner values are inserted without encoding, so they must not contain characters that
            // have meaning in a query string.
            var apiFunction = string.Format(ATTACHMENT_LIST_API, owner.Id, owner.DbId, owner.BusinessObjectMetadataId) ?? "";
            return await ClientGet<AttachmentListResponse>(apiFunction);
        }

        public async Task<AttachmentDownloadResponse> DownloadAttachment(OwnerDto owner, string attachmentPath)
        {
            // attachmentPath is URL-encoded because a path can contain separators, spaces or
            // ampersands.
            var apiFunction = string.Format(ATTACHMENT_DOWNLOAD_API, owner.Id, owner.DbId, WebUtility.UrlEncode(attachmentPath), owner.BusinessObjectMetadataId) ?? "";
            return await ClientGet<AttachmentDownloadResponse>(apiFunction);
        }

        public async Task<ItemInfoResponse> GetEditableItemInfo(OwnerDto owner, DataColumnDto column)
        {
            // The path has no placeholders. Owner and column reach the server only as JSON in the
            // form body, under the request-object key.
            var apiFunction = string.Format(GADGET_ITEMINFO_API, owner.Id, owner.DbId) ?? "";

            var request = new EditableItemGetInfoRequest
            {
                Owner = owner,
                Column = column
            };

            var parameters = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string, string>(Constants.ContentKeys.RequestObject, JsonConvert.SerializeObject(request))
            });
            return await ClientPost<ItemInfoResponse>(apiFunction, parameters);
        }

        public async Task<SetItemResponse> SetEditableItem(OwnerDto owner, DataColumnDto column, object newValue)
        {
            var apiFunction = string.Format(GADGET_SETITEM_API, owner.Id, owner.DbId) ?? "";

            // newValue is serialized by its runtime type, so the JSON shape follows whatever
            // object the caller passes.
            var request = new EditableItemUpdateRequest
            {
                Owner = owner,
                Column = column,
                NewValue = newValue
            };

            var parameters = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string, string>(Constants.ContentKeys.RequestObject, JsonConvert.SerializeObject(request))
            });

            return await ClientPost<SetItemResponse>(apiFunction, parameters);
        }

        public async Task<AttachmentDownloadResponse> DownloadModelFile(OwnerDto owner)
        {
            // The model file comes back in the same response type as an attachment download.
            var apiFunction = string.Format(MODEL_DOWNLOAD_API, owner.Id, owner.DbId, owner.BusinessObjectMetadataId) ?? "";
            return await ClientGet<AttachmentDownloadResponse>(apiFunction);
        }

        /// <summary>
        /// Creates T first so that an instance exists to carry the error if the request or the
        /// conversion throws. T needs a public parameterless constructor, and a failure while
        /// creating it is not caught.
        /// </summary>
        private async Task<T> ClientGet<T>(string url) where T : BaseResponse
        {
            var response = (T)Activator.CreateInstance(typeof(T));

            try
            {
                // On success the converted response replaces the placeholder entirely.
                response = await (await _client.GetAsync(url)).ConvertToResponse<T>();
            }
            catch (Exception ex)
            {
                response.ResultCode = ResponseResultCode.Exception;
                response.AddError(ex.FormatException());
            }

            return response;
        }

        /// <summary>
        /// Follows the same pattern as ClientGet, for POST bodies; the caller's content is sent as
        /// it is.
        /// </summary>
        private async Task<T> ClientPost<T>(string url, HttpContent content) where T : BaseResponse
        {
            var response = (T)Activator.CreateInstance(typeof(T));

            try
            {
                response = await (await _client.PostAsync(url, content)).ConvertToResponse<T>();
            }
            catch (Exception ex)
            {
                response.ResultCode = ResponseResultCode.Exception;
                response.AddError(ex.FormatException());
            }

            return response;
        }
    }
}

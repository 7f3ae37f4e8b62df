// Stand-in for the suite's server: the token service (/token), the router API (/api/...) the app's
// RouterClient and RouterAdminClient call, and the cloud sign-in web page. Answers are computed
// from the DataStore; bodies are the Shared responses written with Newtonsoft.Json, so the app's
// ConvertToResponse reads them (200 = body, 401 = session expired, others = errors).
using System.Net;
using System.Text;
using LormeNix.ManagementMobile.Shared;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Dtos.Gadgets;
using LormeNix.ManagementMobile.Shared.Requests;
using LormeNix.ManagementMobile.Shared.Responses;
using Newtonsoft.Json;

namespace LormeNix.ManagementMobile.Server;

static class RouterApi
{
    static readonly JsonSerializerSettings RequestSettings = new()
    {
        DateParseHandling = DateParseHandling.None,
        FloatParseHandling = FloatParseHandling.Decimal
    };

    internal static IResult Json(object body, int status = 200) =>
        Results.Content(JsonConvert.SerializeObject(body), "application/json", Encoding.UTF8, status);

    static IResult Fail<T>(int status, string error) where T : BaseResponse, new()
    {
        var r = new T
        {
            ResultCode = status switch
            {
                401 => ResponseResultCode.SessionExpired,
                403 => ResponseResultCode.AccessDenied,
                404 => ResponseResultCode.NotFound,
                _ => ResponseResultCode.Failure
            }
        };
        r.AddError(error);
        return Json(r, status);
    }

    static IResult TokenError(string error, string description) =>
        Json(new Dictionary<string, string> { ["error"] = error, ["error_description"] = description }, 400);

    static IssuedToken Caller(HttpContext ctx) => (IssuedToken)ctx.Items[typeof(IssuedToken)];

    static string Query(HttpContext ctx, string name) => ctx.Request.Query[name].ToString();

    static async Task<IFormCollection> Form(HttpContext ctx) =>
        ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;

    static async Task<T> Request<T>(HttpContext ctx, string field) where T : class
    {
        try { return JsonConvert.DeserializeObject<T>((await Form(ctx))[field].ToString(), RequestSettings); }
        catch (JsonException) { return null; }
    }

    static bool Exempt(PathString path) =>
        path.StartsWithSegments("/api/admin/sapphireinfo") || path.StartsWithSegments("/api/ExternalLogin/mobile");

    /// <summary>Every /api call but the suite version and the sign-in page needs a live bearer token.</summary>
    internal static void UseBearerTokens(WebApplication app, DataStore store)
    {
        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Path.StartsWithSegments("/api") && !Exempt(ctx.Request.Path))
            {
                var header = ctx.Request.Headers.Authorization.ToString();
                var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                    ? store.FindToken(header["Bearer ".Length..].Trim()) : null;
                if (token == null)
                {
                    ctx.Response.Headers.WWWAuthenticate = "Bearer";
                    await Fail<BaseResponse>(401, "The session has expired or the token is not valid; sign in again.").ExecuteAsync(ctx);
                    return;
                }
                ctx.Items[typeof(IssuedToken)] = token;
            }
            await next(ctx);
        });
    }

    internal static void Map(WebApplication app, DataStore store, SignalRHub hub)
    {
        app.MapPost("/token", async (HttpContext ctx) =>
        {
            var form = await Form(ctx);
            if (form["grant_type"] != "password") return TokenError("unsupported_grant_type", "grant_type must be 'password'.");
            LoginDto login = null;
            try { login = JsonConvert.DeserializeObject<LoginDto>(form[Constants.ContentKeys.Login].ToString()); }
            catch (JsonException) { }
            var accountName = form[Constants.ContentKeys.AccountName].ToString();
            if (string.IsNullOrWhiteSpace(accountName)) accountName = login?.AccountName;
            var userName = login?.Username ?? form["username"].ToString();
            var password = login?.Password ?? form["password"].ToString();

            var account = store.FindAccount(accountName);
            if (account == null) return TokenError("invalid_grant", $"The account '{accountName}' is not known.");
            var clientId = form[Constants.ContentKeys.ClientId].ToString();
            if (!string.IsNullOrWhiteSpace(clientId) && clientId != account.ClientId)
                return TokenError("invalid_client", $"The client id does not belong to the account '{account.Name}'.");
            if (!string.IsNullOrWhiteSpace(login?.RoutingAPIId)
                && !(Guid.TryParse(login.RoutingAPIId, out var routing) && routing == account.RoutingApiId))
                return TokenError("invalid_client", $"The routing id does not belong to the account '{account.Name}'.");
            var user = store.FindUser(account, userName);
            if (user == null || user.Password != password)
                return TokenError("invalid_grant", "The user name or password is incorrect.");
            if (user.Cloud)
                return TokenError("invalid_grant", $"'{user.UserName}' is a cloud user and signs in through the cloud sign-in.");

            var t = store.IssueToken(account, user);
            return Json(new Dictionary<string, object>
            {
                ["access_token"] = t.Token,
                ["token_type"] = "bearer",
                ["expires_in"] = (int)(t.Expires - t.Issued).TotalSeconds,
                ["userName"] = user.UserName,
                ["user"] = JsonConvert.SerializeObject(store.UserDtoFor(t)),
                [".issued"] = t.Issued.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                [".expires"] = t.Expires.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["email"] = user.Email,
                ["sapphireUserId"] = user.UserId,
                ["routingAPIId"] = account.RoutingApiId.ToString(),
                ["account"] = JsonConvert.SerializeObject(account.ToDto())
            });
        });

        app.MapGet("/api/admin/sapphireinfo", (HttpContext ctx) =>
        {
            var account = store.FindAccount(Query(ctx, "accountName"));
            return account == null
                ? Fail<SapphireInfoResponse>(404, $"The account '{Query(ctx, "accountName")}' is not known.")
                : Json(new SapphireInfoResponse { Version = account.SuiteVersion });
        });

        app.MapGet("/api/externallogin/user", (HttpContext ctx) =>
        {
            var t = Caller(ctx);
            if (!string.Equals(t.User.UserName, Query(ctx, "userName"), StringComparison.OrdinalIgnoreCase)
                || !string.Equals(t.Account.Name, Query(ctx, "accountName"), StringComparison.OrdinalIgnoreCase))
                return Fail<UserResponse>(403, $"The token does not belong to '{Query(ctx, "userName")}' of '{Query(ctx, "accountName")}'.");
            return Json(new UserResponse { User = store.UserDtoFor(t), Account = t.Account.ToDto() });
        });

        // ------------------------------------------------------------ gadgets

        app.MapGet("/api/gadget/list", (HttpContext ctx) =>
        {
            var types = int.TryParse(Query(ctx, "gadgetTypes"), out var n) ? (GadgetTypeDto)n : GadgetTypeDto.None;
            return Json(new GadgetListResponse
            {
                Gadgets = store.GadgetsOf(Caller(ctx).User, types)
                    .Select(g => new GadgetDto { Key = g.Id, Value = g.Name, IsInteractive = g.Interactive }).ToList()
            });
        });

        app.MapGet("/api/gadget/columns", (HttpContext ctx) =>
        {
            var g = UserGadget(ctx);
            return g == null
                ? Fail<GadgetColumnsResponse>(404, $"The gadget '{Query(ctx, "gadgetId")}' is not one of your gadgets.")
                : Json(new GadgetColumnsResponse { Columns = store.ColumnsOf(g) });
        });

        app.MapGet("/api/gadget/detail", (HttpContext ctx) =>
        {
            var g = UserGadget(ctx);
            if (g == null) return Fail<GadgetDetailResponse>(404, $"The gadget '{Query(ctx, "gadgetId")}' is not one of your gadgets.");
            int.TryParse(Query(ctx, "index"), out var index);
            if (!int.TryParse(Query(ctx, "maxResults"), out var max) || max <= 0) max = 15;
            long? owner = long.TryParse(Query(ctx, "ownerDbId"), out var id) ? id : null;
            return Json(new GadgetDetailResponse { GadgetData = store.Query(g, index, Math.Min(max, 500), Query(ctx, "searchText"), owner) });
        });

        app.MapPost("/api/gadget/geteditableiteminfo", async (HttpContext ctx) =>
        {
            var req = await Request<EditableItemGetInfoRequest>(ctx, Constants.ContentKeys.RequestObject);
            if (req == null) return Fail<ItemInfoResponse>(400, $"The form field '{Constants.ContentKeys.RequestObject}' must hold the request as JSON.");
            var (rt, record, status, error) = Owner(ctx, req.Owner?.Id, req.Owner?.DbId, req.Owner?.BusinessObjectMetadataId);
            if (record == null) return Fail<ItemInfoResponse>(status, error);
            var field = rt.Field(req.Column?.Name);
            if (field == null) return Fail<ItemInfoResponse>(404, $"{rt.Name} records have no field '{req.Column?.Name}'.");
            return Json(new ItemInfoResponse { LookupValues = field.Lookup.ToList() });
        });

        app.MapPost("/api/gadget/seteditableitem", async (HttpContext ctx) =>
        {
            var req = await Request<EditableItemUpdateRequest>(ctx, Constants.ContentKeys.RequestObject);
            if (req == null) return Fail<SetItemResponse>(400, $"The form field '{Constants.ContentKeys.RequestObject}' must hold the request as JSON.");
            var (rt, record, status, error) = Owner(ctx, req.Owner?.Id, req.Owner?.DbId, req.Owner?.BusinessObjectMetadataId);
            if (record == null) return Fail<SetItemResponse>(status, error);
            var field = rt.Field(req.Column?.Name);
            if (field == null) return Fail<SetItemResponse>(404, $"{rt.Name} records have no field '{req.Column?.Name}'.");
            return store.TrySetValue(record, field, req.NewValue, out error)
                ? Json(new SetItemResponse())
                : Fail<SetItemResponse>(400, error);
        });

        // ------------------------------------------------------------ attachments and models

        app.MapGet("/api/attachment/list", (HttpContext ctx) =>
        {
            var (rt, record, status, error) = OwnerFromQuery(ctx);
            if (record == null) return Fail<AttachmentListResponse>(status, error);
            var root = DataStore.AttachmentRootOf(rt, record);
            return Json(new AttachmentListResponse
            {
                RootFolderPath = root,
                Attachments = root.Length == 0 ? new List<AttachmentDto>() : store.ListAttachments(root)
            });
        });

        app.MapPost("/api/attachment/upload", async (HttpContext ctx) =>
        {
            var req = await Request<AttachmentUploadRequest>(ctx, "Content");
            var file = (await Form(ctx)).Files.FirstOrDefault();
            if (req == null || file == null) return Fail<AttachmentUploadResponse>(400, "The upload needs the request part 'Content' and a file part.");
            var (rt, record, status, error) = Owner(ctx, req.OwnerId, req.OwnerDbId, req.OwnerBusinessObjectMetadataId);
            if (record == null) return Fail<AttachmentUploadResponse>(status, error);
            var root = DataStore.AttachmentRootOf(rt, record);
            if (root.Length == 0) return Fail<AttachmentUploadResponse>(400, $"{rt.Name} records take no attachments.");
            var path = store.ResolveAttachment(root, req.FullPath);
            if (path == null) return Fail<AttachmentUploadResponse>(400, $"'{req.FullPath}' is not a file path inside '{root}'.");
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            await using (var target = File.Create(path))
                await file.CopyToAsync(target);
            return Json(new AttachmentUploadResponse
            {
                Length = new FileInfo(path).Length,
                UploadPath = string.Join('/', req.FullPath.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            });
        });

        app.MapGet("/api/attachment/download", (HttpContext ctx) =>
        {
            var (rt, record, status, error) = OwnerFromQuery(ctx);
            if (record == null) return Fail<AttachmentDownloadResponse>(status, error);
            var wanted = Query(ctx, "attachmentPath");
            var path = store.ResolveAttachment(DataStore.AttachmentRootOf(rt, record), wanted);
            if (path == null || !File.Exists(path)) return Fail<AttachmentDownloadResponse>(404, $"The attachment '{wanted}' was not found.");
            return Json(new AttachmentDownloadResponse { FileName = Path.GetFileName(path), FileContent = File.ReadAllBytes(path) });
        });

        app.MapGet("/api/model/download", (HttpContext ctx) =>
        {
            var (rt, record, status, error) = OwnerFromQuery(ctx);
            if (record == null) return Fail<AttachmentDownloadResponse>(status, error);
            if (rt.ModelRoot == null) return Fail<AttachmentDownloadResponse>(400, $"{rt.Name} records have no model files.");
            var path = store.ModelFileOf(rt, record);
            if (path == null) return Fail<AttachmentDownloadResponse>(404, $"{rt.Name} {record.Id} has no model file.");
            return Json(new AttachmentDownloadResponse { FileName = Path.GetFileNameWithoutExtension(path), FileContent = File.ReadAllBytes(path) });
        });

        // ------------------------------------------------------------ cloud sign-in page

        app.MapGet("/api/ExternalLogin/mobile", (HttpContext ctx) =>
        {
            string accountName = Query(ctx, "accountName"), connectionId = Query(ctx, "connectionId");
            var error = store.FindAccount(accountName) == null ? $"The account '{accountName}' is not known."
                : !hub.IsOpen(connectionId) ? "The app's connection is not open; start the cloud sign-in again." : null;
            return SignInPage(accountName, connectionId, "", error);
        });

        app.MapPost("/api/ExternalLogin/mobile", async (HttpContext ctx) =>
        {
            var form = await Form(ctx);
            string accountName = form["accountName"], connectionId = form["connectionId"], userName = form["userName"];
            var account = store.FindAccount(accountName);
            var user = store.FindUser(account, userName);
            if (account == null || user == null || !user.Cloud || user.Password != form["password"])
                return SignInPage(accountName, connectionId, userName, "The cloud user name or password is incorrect.");
            if (!hub.IsOpen(connectionId))
                return SignInPage(accountName, connectionId, userName, "The app's connection is not open; start the cloud sign-in again.");
            var t = store.IssueToken(account, user);
            hub.Send(connectionId, "UserExternallyAuthenticated", new CloudLoginResponse { CloudUserName = user.UserName, AuthToken = t.Token });
            return Page("Signed in", $"<p id=\"done\">Signed in as {WebUtility.HtmlEncode(user.UserName)}. You can return to the app.</p>");
        });

        Gadget UserGadget(HttpContext ctx) =>
            store.GadgetsOf(Caller(ctx).User, GadgetTypeDto.None).FirstOrDefault(g => string.Equals(g.Id, Query(ctx, "gadgetId"), StringComparison.OrdinalIgnoreCase));

        (RecordType, Record, int, string) OwnerFromQuery(HttpContext ctx) =>
            Owner(ctx, Query(ctx, "ownerId"), long.TryParse(Query(ctx, "ownerDbId"), out var id) ? id : null, Query(ctx, "businessObjectMetadataId"));

        // The record the caller names, when one of the caller's gadgets shows its type.
        (RecordType, Record, int, string) Owner(HttpContext ctx, string ownerId, long? dbId, string metadataId)
        {
            var rt = store.FindRecordType(metadataId);
            if (rt == null) return (null, null, 404, $"The record type '{metadataId}' is not known.");
            if (!store.GadgetsOf(Caller(ctx).User, GadgetTypeDto.None).Any(g => g.RecordType == rt.Id))
                return (rt, null, 403, $"You have no access to {rt.Name} records.");
            var record = dbId == null ? null : store.FindRecord(rt, dbId.Value);
            if (record == null || (!string.IsNullOrWhiteSpace(ownerId) && !string.Equals(ownerId, record.GuidId, StringComparison.OrdinalIgnoreCase)))
                return (rt, null, 404, $"The {rt.Name} record {dbId} ({ownerId}) was not found.");
            return (rt, record, 200, null);
        }
    }

    static IResult SignInPage(string accountName, string connectionId, string userName, string error)
    {
        string E(string s) => WebUtility.HtmlEncode(s ?? "");
        var body = $"""
            <h1>Cloud sign-in to {E(accountName)}</h1>
            {(error == null ? "" : $"<p id=\"error\" style=\"color:red\">{E(error)}</p>")}
            <form method="post" action="/api/ExternalLogin/mobile">
              <input type="hidden" name="accountName" value="{E(accountName)}">
              <input type="hidden" name="connectionId" value="{E(connectionId)}">
              <p><label>User name <input name="userName" value="{E(userName)}"></label></p>
              <p><label>Password <input name="password" type="password"></label></p>
              <p><button type="submit">Sign in</button></p>
            </form>
            """;
        return Page("Cloud sign-in", body);
    }

    static IResult Page(string title, string body) =>
        Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body>{body}</body></html>",
            "text/html", Encoding.UTF8);
}

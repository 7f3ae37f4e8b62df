// Stand-in for the suite's server: its data. Accounts, users, issued tokens, record types with
// their records, gadgets (queries over a record type) and the attachment and model files. Loaded
// from SeedData/seed.json at start; SeedData/Files is copied to a temp working folder, so saved
// values and uploads live for the server's run and the shipped seed is never changed.
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Dtos.Gadgets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LormeNix.ManagementMobile.Server;

public sealed class Account
{
    public string Name { get; set; }
    public string ClientId { get; set; }
    public Guid RoutingApiId { get; set; }
    public string EncryptionKey { get; set; }
    /// <summary>"major.minor.build.revision", answered by admin/sapphireinfo.</summary>
    public string SuiteVersion { get; set; }
    public List<User> Users { get; set; } = new();

    public AccountDto ToDto() => new() { Name = Name, RoutingAPIId = RoutingApiId, AccountEncryptionKey = EncryptionKey };
}

public sealed class User
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Email { get; set; }
    public string UserId { get; set; }
    /// <summary>A cloud user signs in only through the web page (ExternalLogin); others only at /token.</summary>
    public bool Cloud { get; set; }
    public bool IsLicensedForMultiInstance { get; set; }
    /// <summary>Ids of the gadgets this user has.</summary>
    public List<string> Gadgets { get; set; } = new();
}

public sealed class Field
{
    public string Name { get; set; }
    /// <summary>String, Decimal, DateTime, Boolean or Int64 (sent as "System." + this).</summary>
    public string DataType { get; set; } = "String";
    public FieldDisplayType? DisplayType { get; set; }
    public bool Editable { get; set; }
    public bool Hidden { get; set; }
    public string DynamicId { get; set; }
    public List<string> Lookup { get; set; } = new();
    public string Description { get; set; }

    public FieldDisplayType EffectiveDisplayType => DisplayType ?? DataType switch
    {
        "Decimal" or "Int64" => FieldDisplayType.Numeric,
        "DateTime" => FieldDisplayType.DateTime,
        "Boolean" => FieldDisplayType.Bool,
        _ => FieldDisplayType.Text
    };

    public Type ClrType => Type.GetType("System." + DataType, true);
}

public sealed class Record
{
    public long Id { get; set; }
    public string GuidId { get; set; }
    /// <summary>Typed values by field name (string, decimal, DateTime in UTC, bool, long or null).</summary>
    public Dictionary<string, object> Values { get; } = new(StringComparer.OrdinalIgnoreCase);

    public object this[string field] => Values.TryGetValue(field, out var v) ? v : null;
}

public sealed class RecordType
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    /// <summary>Folder (under the working Attachments folder) holding one folder per record id; null = no attachments.</summary>
    public string AttachmentRoot { get; set; }
    /// <summary>Folder (under the working folder) holding one folder per record id with its .mmdl file; null = no models.</summary>
    public string ModelRoot { get; set; }
    public List<Field> Fields { get; set; } = new();
    [JsonProperty("Records")] internal List<JObject> SeedRecords { get; set; } = new();
    [JsonIgnore] public List<Record> Records { get; } = new();

    public Field Field(string name) => Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
}

public sealed class Gadget
{
    public string Id { get; set; }
    public string Name { get; set; }
    public GadgetTypeDto Types { get; set; } = GadgetTypeDto.Mobile;
    public bool Interactive { get; set; }
    public Guid RecordType { get; set; }
    /// <summary>Field names in column order; the hidden Id and GuidId are added at the end when missing.</summary>
    public List<string> Columns { get; set; } = new();
    public List<string> GroupBy { get; set; } = new();
    public List<string> Summary { get; set; } = new();
}

public sealed class IssuedToken
{
    public string Token { get; init; }
    public Account Account { get; init; }
    public User User { get; init; }
    public DateTime Issued { get; init; }
    public DateTime Expires { get; set; }
    public bool IsValid => DateTime.UtcNow < Expires;
}

public sealed class DataStore : IDisposable
{
    static readonly JsonSerializerSettings SeedSettings = new()
    {
        DateParseHandling = DateParseHandling.None,
        FloatParseHandling = FloatParseHandling.Decimal
    };

    readonly ConcurrentDictionary<string, IssuedToken> _tokens = new();

    /// <summary>Lock held while reading or changing records.</summary>
    public object Sync { get; } = new();
    public string SeedFolder { get; }
    /// <summary>Temp copy of SeedData/Files for this run (deleted on Dispose).</summary>
    public string WorkFolder { get; }
    public string AttachmentsFolder => Path.Combine(WorkFolder, "Attachments");
    public IReadOnlyList<Account> Accounts { get; }
    public IReadOnlyList<RecordType> RecordTypes { get; }
    public IReadOnlyList<Gadget> Gadgets { get; }
    public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(12);
    public IReadOnlyCollection<IssuedToken> Tokens => _tokens.Values.ToList();

    sealed class Seed
    {
        public List<Account> Accounts { get; set; } = new();
        public List<RecordType> RecordTypes { get; set; } = new();
        public List<Gadget> Gadgets { get; set; } = new();
    }

    DataStore(string seedFolder)
    {
        SeedFolder = seedFolder;
        var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(seedFolder, "seed.json")), SeedSettings);
        foreach (var rt in seed.RecordTypes)
        {
            if (rt.Field("Id") == null) rt.Fields.Add(new Field { Name = "Id", DataType = "Int64", Hidden = true, Description = "Record id" });
            if (rt.Field("GuidId") == null) rt.Fields.Add(new Field { Name = "GuidId", DataType = "String", Hidden = true, Description = "Record guid" });
            foreach (var o in rt.SeedRecords)
            {
                var r = new Record { Id = o.Value<long>("Id") };
                r.GuidId = o.Value<string>("GuidId") ?? StableGuid($"{rt.Id}/{r.Id}").ToString();
                foreach (var f in rt.Fields)
                {
                    if (f.Name == "Id") { r.Values[f.Name] = r.Id; continue; }
                    if (f.Name == "GuidId") { r.Values[f.Name] = r.GuidId; continue; }
                    if (!TryConvert(f, o.GetValue(f.Name, StringComparison.OrdinalIgnoreCase), out var v, out var error))
                        throw new InvalidDataException($"seed.json, {rt.Name} {r.Id}: {error}");
                    r.Values[f.Name] = v;
                }
                rt.Records.Add(r);
            }
            rt.SeedRecords = null;
        }
        foreach (var g in seed.Gadgets)
        {
            var rt = seed.RecordTypes.Single(t => t.Id == g.RecordType);
            foreach (var hidden in new[] { "Id", "GuidId" })
                if (!g.Columns.Contains(hidden, StringComparer.OrdinalIgnoreCase)) g.Columns.Add(hidden);
            foreach (var c in g.Columns.Concat(g.GroupBy).Concat(g.Summary))
                if (rt.Field(c) == null) throw new InvalidDataException($"seed.json, gadget {g.Name}: no field '{c}' in {rt.Name}");
        }
        Accounts = seed.Accounts;
        RecordTypes = seed.RecordTypes;
        Gadgets = seed.Gadgets;

        WorkFolder = Path.Combine(Path.GetTempPath(), "lormenix-server-" + Guid.NewGuid().ToString("N")[..12]);
        CopyFolder(Path.Combine(seedFolder, "Files"), WorkFolder);
    }

    /// <summary>Loads the seed from seedFolder (default: the SeedData folder beside this assembly).</summary>
    public static DataStore Load(string seedFolder = null) =>
        new(seedFolder ?? Path.Combine(Path.GetDirectoryName(typeof(DataStore).Assembly.Location)!, "SeedData"));

    public void Dispose()
    {
        try { Directory.Delete(WorkFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }

    static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        if (!Directory.Exists(from)) return;
        foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, Path.Combine(to, Path.GetRelativePath(from, file)));
    }

    internal static Guid StableGuid(string text) => new(MD5.HashData(Encoding.UTF8.GetBytes(text)));

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    // ---------------------------------------------------------------- accounts, users, tokens

    public Account FindAccount(string name) => Accounts.FirstOrDefault(a => Same(a.Name, name));

    public User FindUser(Account account, string userName) => account?.Users.FirstOrDefault(u => Same(u.UserName, userName));

    public IssuedToken IssueToken(Account account, User user)
    {
        var now = DateTime.UtcNow;
        now = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        var t = new IssuedToken
        {
            Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant(),
            Account = account, User = user, Issued = now, Expires = now + TokenLifetime
        };
        _tokens[t.Token] = t;
        return t;
    }

    /// <summary>The issued token, or null when unknown or expired.</summary>
    public IssuedToken FindToken(string token) =>
        token != null && _tokens.TryGetValue(token, out var t) && t.IsValid ? t : null;

    /// <summary>Ends every session: the next /api call of any client answers 401.</summary>
    public void ExpireAllTokens()
    {
        foreach (var t in _tokens.Values) t.Expires = DateTime.UtcNow.AddSeconds(-1);
    }

    public UserDto UserDtoFor(IssuedToken t) => new()
    {
        UniqueName = t.User.UserName,
        Email = t.User.Email,
        AccessToken = t.Token,
        Expires = t.Expires,
        SapphireUserId = t.User.UserId,
        SapphireClientId = t.Account.ClientId,
        IsLicensedForMultiInstance = t.User.IsLicensedForMultiInstance,
        Permissions = GadgetsOf(t.User, GadgetTypeDto.Mobile | GadgetTypeDto.Portal)
            .Select(g => FindRecordType(g.RecordType)).Distinct()
            .Select(rt => new PermissionDto { PermissionId = rt.Id.ToString(), Name = rt.Name, Privilege = (int)Privilege.RU })
            .ToList()
    };

    // ---------------------------------------------------------------- gadgets and records

    /// <summary>The user's gadgets whose type shares a flag with types (None = any type).</summary>
    public IEnumerable<Gadget> GadgetsOf(User user, GadgetTypeDto types) =>
        Gadgets.Where(g => user.Gadgets.Contains(g.Id, StringComparer.OrdinalIgnoreCase)
                           && (types == GadgetTypeDto.None || (g.Types & types) != 0));

    public Gadget FindGadget(string id) => Gadgets.FirstOrDefault(g => Same(g.Id, id));

    public RecordType FindRecordType(Guid id) => RecordTypes.FirstOrDefault(t => t.Id == id);

    public RecordType FindRecordType(string id) => Guid.TryParse(id, out var g) ? FindRecordType(g) : null;

    /// <summary>A record by id (ids are unique across record types in the seed).</summary>
    public Record FindRecord(long id) => RecordTypes.SelectMany(t => t.Records).FirstOrDefault(r => r.Id == id);

    public Record FindRecord(RecordType type, long id) => type?.Records.FirstOrDefault(r => r.Id == id);

    /// <summary>A record's stored value (null when unknown).</summary>
    public object GetValue(long recordId, string field)
    {
        lock (Sync) return FindRecord(recordId)?[field];
    }

    public List<DataColumnDto> ColumnsOf(Gadget g)
    {
        var rt = FindRecordType(g.RecordType);
        return g.Columns.Select((name, i) =>
        {
            var f = rt.Field(name);
            var dynamic = !string.IsNullOrEmpty(f.DynamicId);
            return new DataColumnDto(i, f.Name, "System." + f.DataType)
            {
                Id = StableGuid($"{rt.Id}/{f.Name}"),
                BusinessObjectMetadataId = rt.Id,
                FieldName = new string(f.Name.Where(char.IsLetterOrDigit).ToArray()),
                Description = f.Description ?? f.Name,
                IsEditable = f.Editable && !f.Hidden,
                IsSummaryField = g.Summary.Contains(f.Name, StringComparer.OrdinalIgnoreCase),
                IsGroupBy = g.GroupBy.Contains(f.Name, StringComparer.OrdinalIgnoreCase),
                IsQuickFilter = g.Interactive && !f.Hidden && f.DataType == "String",
                IsHidden = f.Hidden,
                Type = dynamic ? "Dynamic" : "Property",
                DisplayType = f.EffectiveDisplayType,
                DynamicId = f.DynamicId,
                DynamicName = dynamic ? f.Name : null,
                GroupName = rt.Name,
                HasLookupValues = f.Lookup.Count > 0
            };
        }).ToList();
    }

    /// <summary>
    /// One page of the gadget's rows: searchText keeps rows whose visible values contain it,
    /// ownerDbId keeps the one record; group-by gadgets sort by their group columns.
    /// </summary>
    public GadgetDataDto Query(Gadget g, int index, int maxResults, string searchText, long? ownerDbId)
    {
        var rt = FindRecordType(g.RecordType);
        var columns = ColumnsOf(g);
        var table = new DataTable(g.Name);
        foreach (var c in columns)
        {
            var col = table.Columns.Add(c.Name, rt.Field(c.Name).ClrType);
            if (col.DataType == typeof(DateTime)) col.DateTimeMode = DataSetDateTime.Utc;
        }
        var dto = new GadgetDataDto
        {
            Id = g.Id, Name = g.Name, BusinessObjectMetadataId = rt.Id.ToString(), Columns = columns, Data = table,
            IdColumnIndex = columns.FindIndex(c => c.Name == "Id")
        };
        lock (Sync)
        {
            IEnumerable<Record> rows = rt.Records;
            if (ownerDbId != null) rows = rows.Where(r => r.Id == ownerDbId);
            var search = searchText?.Trim();
            if (!string.IsNullOrEmpty(search))
                rows = rows.Where(r => columns.Where(c => !c.IsHidden).Any(c =>
                    Format(rt.Field(c.Name), r[c.Name]).Contains(search, StringComparison.OrdinalIgnoreCase)));
            var groupBy = columns.Where(c => c.IsGroupBy).ToList();
            if (groupBy.Count > 0)
            {
                var ordered = rows.OrderBy(r => Format(rt.Field(groupBy[0].Name), r[groupBy[0].Name]), StringComparer.OrdinalIgnoreCase);
                foreach (var c in groupBy.Skip(1))
                    ordered = ordered.ThenBy(r => Format(rt.Field(c.Name), r[c.Name]), StringComparer.OrdinalIgnoreCase);
                rows = ordered;
            }
            var all = rows.ToList();
            dto.ActualTotalResults = all.Count;
            if (maxResults <= 0) maxResults = 15;
            foreach (var r in all.Skip(Math.Max(0, index) * maxResults).Take(maxResults))
            {
                var values = columns.Select(c => r[c.Name] ?? DBNull.Value).ToArray();
                table.Rows.Add(values);
                dto.Rows.Add(values.Select(v => v == DBNull.Value ? null : v).ToArray());
            }
        }
        return dto;
    }

    /// <summary>Text of a value as searched and sorted: dates yyyy-MM-dd, percentages "12.5%", Yes/No.</summary>
    public static string Format(Field f, object value) => value switch
    {
        null => string.Empty,
        DateTime d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        bool b => b ? "Yes" : "No",
        decimal m when f.EffectiveDisplayType == FieldDisplayType.Percentage => (m * 100).ToString("0.##", CultureInfo.InvariantCulture) + "%",
        decimal m => m.ToString("0.##", CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };

    /// <summary>Stores a new value after converting it to the field's type; false with a message when it does not fit.</summary>
    public bool TrySetValue(Record record, Field field, object raw, out string error)
    {
        if (!field.Editable || field.Hidden)
        {
            error = $"'{field.Name}' is read-only.";
            return false;
        }
        if (!TryConvert(field, raw, out var value, out error)) return false;
        lock (Sync) record.Values[field.Name] = value;
        return true;
    }

    /// <summary>
    /// Converts a posted or seeded value to the field's type. Null clears text and dates only.
    /// Numbers accept currency symbols and a "%" (then divided by 100); dates without a zone are
    /// taken as UTC; lookup fields take only one of their values.
    /// </summary>
    public static bool TryConvert(Field f, object raw, out object value, out string error)
    {
        value = null;
        error = null;
        if (raw is JToken token) raw = token is JValue jv ? jv.Value : token.ToString(Formatting.None);
        if (raw is string blank && string.IsNullOrWhiteSpace(blank) && f.DataType != "String") raw = null;
        if (raw == null)
        {
            if (f.DataType is "String" or "DateTime") return true;
            error = $"A value is required for '{f.Name}'.";
            return false;
        }
        var text = (raw is DateTime ? ((DateTime)raw).ToString("o") : Convert.ToString(raw, CultureInfo.InvariantCulture)).Trim();
        switch (f.DataType)
        {
            case "String":
                var s = raw as string ?? text;
                value = s;
                if (f.Lookup.Count == 0 || s.Length == 0) return true;
                value = f.Lookup.FirstOrDefault(l => string.Equals(l, s, StringComparison.OrdinalIgnoreCase));
                if (value != null) return true;
                error = $"'{text}' is not one of the values of '{f.Name}': {string.Join(", ", f.Lookup)}.";
                return false;
            case "Decimal":
                if (raw is decimal or long or int or double)
                {
                    value = Convert.ToDecimal(raw, CultureInfo.InvariantCulture);
                    return true;
                }
                if (TryParseDecimal(text, out var m)) { value = m; return true; }
                break;
            case "Int64":
                if (raw is long or int) { value = Convert.ToInt64(raw); return true; }
                var whole = raw as decimal?;
                if (whole == null && TryParseDecimal(text, out var parsed)) whole = parsed;
                if (whole != null && whole == decimal.Truncate(whole.Value)) { value = (long)whole.Value; return true; }
                break;
            case "Boolean":
                if (raw is bool b) { value = b; return true; }
                switch (text.ToLowerInvariant())
                {
                    case "true" or "yes" or "1": value = true; return true;
                    case "false" or "no" or "0": value = false; return true;
                }
                break;
            case "DateTime":
                if (raw is DateTime dt
                    || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt)
                    || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind, out dt))
                {
                    value = dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                    return true;
                }
                break;
        }
        error = $"'{text}' is not a valid value for '{f.Name}' ({f.EffectiveDisplayType}).";
        return false;
    }

    static bool TryParseDecimal(string text, out decimal value)
    {
        var percent = text.Contains('%');
        var clean = new string(text.Where(c => c != '%' && !char.IsWhiteSpace(c)
                                              && CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.CurrencySymbol).ToArray());
        const NumberStyles styles = NumberStyles.Number | NumberStyles.AllowParentheses;
        if (!decimal.TryParse(clean, styles, CultureInfo.InvariantCulture, out value)
            && !decimal.TryParse(clean, styles, CultureInfo.CurrentCulture, out value))
            return false;
        if (percent) value /= 100;
        return true;
    }

    // ---------------------------------------------------------------- attachments and models

    /// <summary>The record's attachment folder ("Projects/1001"), or "" when its type takes none.</summary>
    public static string AttachmentRootOf(RecordType rt, Record r) => rt.AttachmentRoot == null ? string.Empty : $"{rt.AttachmentRoot}/{r.Id}";

    /// <summary>
    /// The disk path of an attachment path ("Projects/1001/Drawings/a.pdf") that lies strictly
    /// inside root, or null.
    /// </summary>
    public string ResolveAttachment(string root, string path)
    {
        if (string.IsNullOrEmpty(root) || string.IsNullOrWhiteSpace(path)) return null;
        var parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (parts.Any(p => p is "." or "..")) return null;
        if (!string.Join('/', parts).StartsWith(root + "/", StringComparison.Ordinal)) return null;
        return Path.Combine(new[] { AttachmentsFolder }.Concat(parts).ToArray());
    }

    /// <summary>The bytes of an attachment file by its path ("Projects/1001/a.txt"), or null.</summary>
    public byte[] ReadAttachment(string path)
    {
        var full = Path.Combine(new[] { AttachmentsFolder }.Concat(path.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());
        return File.Exists(full) ? File.ReadAllBytes(full) : null;
    }

    /// <summary>The files and folders under root (created when missing), folders first.</summary>
    public List<AttachmentDto> ListAttachments(string root)
    {
        var full = Path.Combine(new[] { AttachmentsFolder }.Concat(root.Split('/')).ToArray());
        Directory.CreateDirectory(full);
        return List(full, root);

        static List<AttachmentDto> List(string dir, string rel)
        {
            var items = Directory.GetDirectories(dir).Select(d => new AttachmentDto
            {
                FileName = Path.GetFileName(d), FullPath = $"{rel}/{Path.GetFileName(d)}", IsDirectory = true,
                Children = List(d, $"{rel}/{Path.GetFileName(d)}")
            }).Concat(Directory.GetFiles(dir).Select(f => new AttachmentDto
            {
                FileName = Path.GetFileName(f), FullPath = $"{rel}/{Path.GetFileName(f)}", Size = new FileInfo(f).Length
            })).ToList();
            items.Sort((a, b) => a.CompareTo(b));
            return items;
        }
    }

    /// <summary>The record's model file (the first .mmdl in ModelRoot/id), or null.</summary>
    public string ModelFileOf(RecordType rt, Record r)
    {
        if (rt.ModelRoot == null) return null;
        var dir = Path.Combine(WorkFolder, rt.ModelRoot, r.Id.ToString(CultureInfo.InvariantCulture));
        return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.mmdl").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
    }
}

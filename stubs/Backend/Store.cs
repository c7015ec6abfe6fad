// Stands in for the delivery-note web service's data and logic: the users, notes, templates and transport
// orders of the data file, the tokens, and the hub calls when the file changes.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using DeliveryNoteWebService.Common;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using Microsoft.AspNetCore.SignalR;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using services.obreto.main.serializeProvider;

namespace Backend
{
    public class Account
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Tenant { get; set; }
        public string VehicleNo { get; set; }
    }

    public class DataFile
    {
        public List<Account> Users { get; set; } = new();
        public List<CommentTemplateDto> CommentTemplates { get; set; } = new();
        public List<ArticleDto> PriceSupplements { get; set; } = new();
        public List<ArticleActivityDto> Activities { get; set; } = new();
        public List<ArticleDto> Skips { get; set; } = new();
        public List<JObject> TransportOrders { get; set; } = new();
        public List<JObject> Notes { get; set; } = new();
    }

    public class Store : IDisposable
    {
        #region Fields

        private static readonly string[] _meta = { "User", "Done", "MasterNoteId", "ModifiedDate", "Attachments" };
        private static readonly Dictionary<string, string> _renamed = new() { ["ConstructionSiteDepatureDateTime"] = "ConstructionSiteDepartureDateTime", ["PumpDuration"] = "PumpDurationTime" };
        private static readonly Dictionary<string, string> _pumpTimes = new() { ["ConstructionSiteDischargingDateTimeBegin"] = "PumpBegin", ["ConstructionSiteDischargingDateTimeEnd"] = "PumpEnd" };
        private readonly object _lock = new();
        private readonly string _path;
        private readonly TimeSpan _tokenLifetime;
        private readonly IHubContext<NoteHub> _hub;
        private readonly SymmetricSecurityKey _key = new(RandomNumberGenerator.GetBytes(32));
        private readonly Dictionary<string, string> _refreshTokens = new();
        private readonly Dictionary<int, JObject> _fileNotes = new();
        private readonly Dictionary<int, JObject> _notes = new();
        private readonly List<Account> _registered = new();
        private readonly FileSystemWatcher _watcher;
        private readonly Timer _reload;
        private DataFile _data;
        private string _templatesJson;
        private DateTime _templatesTime;

        #endregion

        public Store(string path, int tokenMinutes, IHubContext<NoteHub> hub)
        {
            _path = Path.GetFullPath(path ?? throw new ArgumentException("--data <file.json> is required"));
            _tokenLifetime = TimeSpan.FromMinutes(tokenMinutes);
            _hub = hub;
            Load(false);
            _reload = new Timer(_ => Reload());
            _watcher = new FileSystemWatcher(Path.GetDirectoryName(_path), Path.GetFileName(_path)) { EnableRaisingEvents = true };
            _watcher.Changed += (_, _) => _reload.Change(300, Timeout.Infinite);
            _watcher.Created += (_, _) => _reload.Change(300, Timeout.Infinite);
            _watcher.Renamed += (_, _) => _reload.Change(300, Timeout.Infinite);
        }

        public void Dispose()
        {
            _watcher.Dispose();
            _reload.Dispose();
        }

        #region Data file

        private void Reload()
        {
            try
            {
                Load(true);
            }
            catch (Exception e)
            {
                Log($"reload of {_path} failed: {e.Message}");
            }
        }

        private void Load(bool notify)
        {
            var data = JsonConvert.DeserializeObject<DataFile>(File.ReadAllText(_path));
            var calls = new List<(string Method, object[] Args)>();
            lock (_lock)
            {
                _data = data;
                var templates = JsonConvert.SerializeObject(new object[] { data.PriceSupplements, data.Activities, data.Skips });
                if (templates != _templatesJson)
                {
                    _templatesJson = templates;
                    _templatesTime = Now();
                }
                foreach (var n in data.Notes)
                {
                    var id = (int)n["Id"];
                    _fileNotes.TryGetValue(id, out var old);
                    if (old != null && JToken.DeepEquals(old, n))
                    {
                        continue;
                    }
                    _fileNotes[id] = (JObject)n.DeepClone();
                    if (n["ModifiedDate"] == null || old != null && JToken.DeepEquals(old["ModifiedDate"], n["ModifiedDate"]))
                    {
                        // A change within the second of the date served last still gets a later date, or the app would not fetch it.
                        var served = (DateTime?)_notes.GetValueOrDefault(id)?["ModifiedDate"];
                        n["ModifiedDate"] = served >= Now() ? served.Value.AddSeconds(1) : Now();
                    }
                    var pdf = n["PdfFile"] as JObject;
                    var oldPdf = old?["PdfFile"] as JObject;
                    var pdfChanged = old != null && pdf != null && !JToken.DeepEquals(oldPdf, pdf);
                    if (pdf != null && (pdf["ModifiedDate"] == null || pdfChanged && JToken.DeepEquals(oldPdf?["ModifiedDate"], pdf["ModifiedDate"])))
                    {
                        pdf["ModifiedDate"] = Now();
                    }
                    _notes[id] = n;
                    var master = (int?)n["MasterNoteId"] ?? 0;
                    if (notify && _notes.TryGetValue(master, out var pump))
                    {
                        pump["ModifiedDate"] = n["ModifiedDate"];
                    }
                    calls.Add(master > 0 ? ("UpdatePumpNoteWithNewEntryAsync", new object[] { master, id })
                        : pdfChanged ? ("PdfIsUpdatedAsync", new object[] { (int)pdf["Id"], id })
                        : ("NewDeliveryNoteAsync", new object[] { id }));
                }
            }
            Log($"loaded {_path}: {data.Users.Count} users, {_notes.Count} notes, {calls.Count} new or changed");
            if (notify)
            {
                calls.ForEach(x => Notify(x.Method, x.Args));
            }
        }

        private void Notify(string method, params object[] args)
        {
            Log($"hub: {method}({string.Join(", ", args)})");
            _hub.Clients.All.SendCoreAsync(method, args);
        }

        private static void Log(string message) => Console.WriteLine($"backend: {message}");

        #endregion

        #region Accounts and tokens

        private IEnumerable<Account> Users => _data.Users.Concat(_registered.Where(r => !_data.Users.Any(u => Same(u.Email, r.Email))));

        public IResult Login(UserDto body)
        {
            lock (_lock)
            {
                var user = Users.FirstOrDefault(u => Same(u.Email, body?.Email) && u.Password == body.Password);
                return user == null ? Results.Text("Wrong e-mail or password.", statusCode: 400) : Json(Issue(user));
            }
        }

        public IResult Refresh(string refreshToken)
        {
            lock (_lock)
            {
                var user = refreshToken != null && _refreshTokens.Remove(refreshToken, out var mail) ? Users.FirstOrDefault(u => Same(u.Email, mail)) : null;
                return user == null ? Results.Text("Unknown refresh token.", statusCode: 401) : Json(Issue(user));
            }
        }

        public IResult Register(UserDto body)
        {
            lock (_lock)
            {
                if (string.IsNullOrWhiteSpace(body?.Email) || string.IsNullOrEmpty(body.Password))
                {
                    return Results.Text("E-mail and password are required.", statusCode: 400);
                }
                if (Users.Any(u => Same(u.Email, body.Email)))
                {
                    return Results.Text("This e-mail is already registered.", statusCode: 400);
                }
                _registered.Add(new Account { Email = body.Email, Password = body.Password });
                Log($"registered {body.Email}");
                return Results.Ok();
            }
        }

        public IResult PasswordForgotten(string email)
        {
            lock (_lock)
            {
                if (!Users.Any(u => Same(u.Email, email)))
                {
                    return Results.NotFound();
                }
                Log($"password reset requested for {email}");
                return Results.Ok();
            }
        }

        private LoginTokenDto Issue(Account user)
        {
            var claims = new List<Claim> { new(ClaimTypes.Email, user.Email) };
            if (!string.IsNullOrEmpty(user.Tenant))
            {
                claims.Add(new Claim(FenronixClaimTypes.Tenant, user.Tenant));
            }
            if (!string.IsNullOrEmpty(user.VehicleNo))
            {
                claims.Add(new Claim(FenronixClaimTypes.VehicleNo, user.VehicleNo));
            }
            var expires = DateTime.UtcNow.Add(_tokenLifetime);
            var token = new JwtSecurityToken(claims: claims, expires: expires, signingCredentials: new SigningCredentials(_key, SecurityAlgorithms.HmacSha256));
            var refreshToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            _refreshTokens[refreshToken] = user.Email;
            return new LoginTokenDto { AccessToken = new JwtSecurityTokenHandler().WriteToken(token), RefreshToken = refreshToken, Expiration = expires };
        }

        /// <summary>
        /// The e-mail of a valid, unexpired bearer token, else null.
        /// </summary>
        public string UserOf(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer "))
            {
                return null;
            }
            try
            {
                var parameters = new TokenValidationParameters { IssuerSigningKey = _key, ValidateIssuer = false, ValidateAudience = false, ClockSkew = TimeSpan.Zero };
                return new JwtSecurityTokenHandler().ValidateToken(authorization.Substring(7), parameters, out _).FindFirst(ClaimTypes.Email)?.Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Notes

        public IResult MissingNotes(string user, int workType, List<SmallNoteDto> known)
        {
            lock (_lock)
            {
                var done = workType == (int)WorkType.Finished;
                var actions = new List<(ActionType Action, JObject Note)>();
                foreach (var n in _notes.Values.Where(n => Mine(n, user)))
                {
                    var app = known.FirstOrDefault(k => k.BackendDatabaseId == (int)n["Id"]);
                    var modified = (DateTime)n["ModifiedDate"];
                    var pdfModified = (DateTime?)(n["PdfFile"] as JObject)?["ModifiedDate"];
                    var changed = app != null && (!Same(app.ModificationDateTime, modified) || pdfModified != null && !Same(app.PdfModificationDateTime, pdfModified.Value));
                    if (((bool?)n["Done"] ?? false) != done)
                    {
                        if (app != null && !Same(app.ModificationDateTime, modified))
                        {
                            actions.Add((ActionType.Delete, n));
                        }
                    }
                    else if (app == null || changed)
                    {
                        actions.Add((app == null ? ActionType.Insert : ActionType.Update, n));
                    }
                }
                return Json(actions.OrderBy(a => a.Action).ThenBy(a => (int)a.Note["Id"]).Select(a => new
                {
                    NoteType = (DeliveryNoteType)(int)a.Note["NoteType"],
                    ActionType = a.Action,
                    ModifiedDate = (DateTime)a.Note["ModifiedDate"],
                    DeliveryNote = Payload(a.Note)
                }));
            }
        }

        public IResult Update(string user, JObject body) => WithNote(user, (int?)body?["DeliveryNoteId"] ?? 0, n =>
        {
            foreach (var signature in body["Signatures"]?.ToObject<List<SignatureDto>>() ?? new())
            {
                Sign(n, signature);
            }
            if ((body["Timestamps"] ?? body["TimeStamps"]) is JObject times)
            {
                foreach (var p in times.Properties().Where(p => p.Value.Type != JTokenType.Null))
                {
                    n[_renamed.GetValueOrDefault(p.Name, p.Name)] = p.Value is JValue { Value: DateTimeOffset d } ? d.TimeOfDay.ToString() : p.Value.DeepClone();
                    // A pump note's discharging times are its pump times, which it is served with.
                    if ((int)n["NoteType"] == (int)DeliveryNoteType.Pump && _pumpTimes.TryGetValue(p.Name, out var pumpTime))
                    {
                        n[pumpTime] = n[p.Name].DeepClone();
                    }
                }
            }
            if (body["HandwrittenNotice"] is JObject notice)
            {
                n["HandwrittenNotice"] = notice["HandwrittenNotice"];
            }
            if (body["IsMarkedAsDone"]?.Type == JTokenType.Boolean)
            {
                n["Done"] = body["IsMarkedAsDone"];
            }
            return Touch(n);
        });

        public IResult Dependent(string user, int id, SignatureDto signature) =>
            WithNote(user, id, n => Sign(n, signature) ? Touch(n) : Results.Ok());

        /// <summary>
        /// Upserts the surcharges into the note's articles by name; a quantity of -1 removes one.
        /// </summary>
        public IResult Surcharges(string user, int id, List<SurchargeDto> rows) => WithNote(user, id, n =>
        {
            var articles = n["Articles"] as JArray ?? new JArray();
            foreach (var row in rows ?? new())
            {
                var article = (JObject)articles.FirstOrDefault(a => (string)a["Name"] == row.ArticleDescription);
                if (row.Quantity < 0)
                {
                    article?.Remove();
                    continue;
                }
                if (article == null)
                {
                    articles.Add(article = new JObject());
                }
                article["No"] = row.ArticleNo;
                article["Name"] = row.ArticleDescription;
                article["Quantity"] = row.Quantity;
                article["ArticleUnit"] = (int)row.Unit;
                article["ChargeType"] = (int)row.ChargeType;
                article["ArticleType"] = (int)row.Type;
            }
            n["Articles"] = articles;
            return Touch(n);
        });

        /// <summary>
        /// Replaces the note's activities or skips with the rows the app sent.
        /// </summary>
        public IResult SetList<T>(string user, int id, string name, List<T> rows) => WithNote(user, id, n =>
        {
            n[name] = JArray.FromObject(rows ?? new());
            return Touch(n);
        });

        public IResult List(string user, bool withDone)
        {
            lock (_lock)
            {
                return Json(_notes.Values.Where(n => Mine(n, user) && (withDone || !((bool?)n["Done"] ?? false))).Select(n => View(n).ToObject<DeliveryNoteListDto>()));
            }
        }

        public IResult Detail(string user, int id) => WithNote(user, id, n => Json(View(n)));

        public IResult Summary(string user, int id) => WithNote(user, id, n =>
            (int)n["NoteType"] == (int)DeliveryNoteType.Pump ? Json(View(n).ToObject<PumpDeliveryNoteDto>()) : Results.NotFound());

        public IResult Dependents(string user, int id) => WithNote(user, id, n => Json(DependentsOf(id).Select(d => View(d).ToObject<ConcreteDeliveryNoteDto>())));

        public IResult PdfByHash(string user, int id, long hash) => WithNote(user, id, n =>
        {
            var pdf = (n["PdfFile"] as JObject)?.ToObject<DeliveryNotePdfDto>();
            return pdf == null || pdf.GetHashCode() == hash ? Results.NotFound() : Json(pdf);
        });

        public IResult Pdf(string user, long pdfId)
        {
            lock (_lock)
            {
                var pdf = _notes.Values.Where(n => Note((int)n["Id"], user) != null).Select(n => n["PdfFile"] as JObject).FirstOrDefault(p => (long?)p?["Id"] == pdfId);
                return pdf == null ? Results.NotFound() : Results.Text(new ProtoBufSerializeProvider().SerializeObject(pdf.ToObject<DeliveryNotePdfDto>()));
            }
        }

        private IResult WithNote(string user, int id, Func<JObject, IResult> handle)
        {
            lock (_lock)
            {
                var n = Note(id, user);
                return n == null ? Results.NotFound() : handle(n);
            }
        }

        /// <summary>
        /// The note if the user drives it or drives its pump note, else null.
        /// </summary>
        private JObject Note(int id, string user)
        {
            if (!_notes.TryGetValue(id, out var n))
            {
                return null;
            }
            var master = (int?)n["MasterNoteId"] ?? 0;
            return Mine(n, user) || _notes.TryGetValue(master, out var m) && Mine(m, user) ? n : null;
        }

        private IEnumerable<JObject> DependentsOf(int id) => _notes.Values.Where(d => (int?)d["MasterNoteId"] == id);

        /// <summary>
        /// The note as the app reads it: the stored fields without the stand-in's own, plus the flags derived from them.
        /// </summary>
        private JObject View(JObject n)
        {
            var v = (JObject)n.DeepClone();
            _meta.ToList().ForEach(m => v.Remove(m));
            var nested = DependentsOf((int)n["Id"]).Select(d => View(d).ToObject<NestedNoteDto>()).ToList();
            v["IsMarkedAsDone"] = (bool?)n["Done"] ?? false;
            v["DeliveryNoteType"] = n["NoteType"];
            v["Articles"] ??= new JArray();
            v["PdfId"] = (n["PdfFile"] as JObject)?["Id"] ?? 0;
            v["HasCustomerSigned"] = !string.IsNullOrEmpty((string)n["RecipientSignature"]);
            v["HaveInfoText"] = !string.IsNullOrEmpty((string)n["ProductionOrderDeliveryNoteText"]);
            v["HavePriceSupplements"] = n["Articles"] is JArray a && a.Any(x => (int?)x["ArticleType"] == (int)ArticleType.AdditionalCharge);
            v["DependingNoteCount"] = nested.Count;
            if (nested.Count > 0)
            {
                v["NestedNotes"] = JArray.FromObject(nested);
            }
            return v;
        }

        /// <summary>
        /// The note as the DTO of its type, with every value of DeliveryNoteRootDto set.
        /// </summary>
        private object Payload(JObject n)
        {
            var type = (DeliveryNoteType)(int)n["NoteType"] switch
            {
                DeliveryNoteType.Pump => typeof(PumpNoteDto),
                DeliveryNoteType.Concrete => typeof(ConcreteNoteDto),
                DeliveryNoteType.Gravel => typeof(BulkMaterialNoteDto),
                DeliveryNoteType.HourlyPaidTaskDelivery or DeliveryNoteType.Skip => typeof(HourlyPaidTaskDto),
                DeliveryNoteType.Silo => typeof(SiloNoteDto),
                _ => typeof(DeliveryNoteRootDto)
            };
            var dto = View(n).ToObject(type);
            if (dto is PumpNoteDto pump)
            {
                pump.ConstructionSiteDepartureDateTime ??= TimeSpan.Zero;
            }
            return dto;
        }

        private static bool Sign(JObject n, SignatureDto signature)
        {
            if (signature?.Signature == null || signature.Signature.Length == 0)
            {
                return false;
            }
            var role = signature.Role.ToString();
            n[role + "Signature"] = signature.Signature;
            n[role + "SignatureTimestamp"] = Now();
            n[(signature.Role == SignatureRole.Recipient ? "Customer" : role) + "SignatureStatus"] = (int)SignatureStatus.Signed;
            return true;
        }

        /// <summary>
        /// Marks the note, and the pump note it belongs to, as changed now.
        /// </summary>
        private IResult Touch(JObject n)
        {
            n["ModifiedDate"] = Now();
            if (_notes.TryGetValue((int?)n["MasterNoteId"] ?? 0, out var master))
            {
                master["ModifiedDate"] = n["ModifiedDate"];
            }
            return Results.Ok();
        }

        private static bool Mine(JObject n, string user) => Same((string)n["User"], user);

        #endregion

        #region Attachments

        public IResult MissingAttachments(string user, int id, List<int> known) =>
            WithNote(user, id, n => Json(Attachments(n).Where(a => !known.Contains((int)a["BackendId"]))));

        public IResult SaveAttachment(string user, AttachmentDto attachment)
        {
            lock (_lock)
            {
                var n = _notes.Values.FirstOrDefault(x => (string)x["No"] == attachment?.DeliverynoteNo && (string)x["CustomerSystemId"] == attachment.CustomerSystemId);
                if (n == null || Note((int)n["Id"], user) == null)
                {
                    return Results.NotFound();
                }
                if (n["Attachments"] is not JArray list)
                {
                    n["Attachments"] = list = new JArray();
                }
                if (!list.Any(a => (string)a["FileName"] == attachment.FileName))
                {
                    attachment.BackendId = _notes.Values.SelectMany(Attachments).Select(a => (int)a["BackendId"]).DefaultIfEmpty().Max() + 1;
                    list.Add(JObject.FromObject(attachment));
                    Log($"attachment {attachment.FileName} saved for note {n["Id"]}");
                }
                return Results.Ok();
            }
        }

        public IResult DeleteAttachment(string user, int id, string fileName) => WithNote(user, id, n =>
        {
            var attachment = Attachments(n).FirstOrDefault(a => (string)a["FileName"] == fileName);
            attachment?.Remove();
            return attachment == null ? Results.NotFound() : Results.Ok();
        });

        private static JArray Attachments(JObject n) => n["Attachments"] as JArray ?? new JArray();

        #endregion

        #region Templates

        public IResult Comments(string mail)
        {
            lock (_lock)
            {
                var tenants = Tenants(mail);
                return Json(_data.CommentTemplates.Where(t => tenants.Contains(t.TenantName)));
            }
        }

        /// <summary>
        /// Inserts for templates the app lacks, updates for those changed since the app stored them, deletes for those gone.
        /// </summary>
        public IResult Templates<T>(string user, Func<DataFile, List<T>> select, List<SmallNoteDto> known) where T : ArticleDto, new()
        {
            lock (_lock)
            {
                known ??= new();
                var tenants = Tenants(user);
                var mine = select(_data).Where(a => tenants.Contains(a.TenantName)).ToList();
                var actions = mine.Select(a => (App: known.FirstOrDefault(k => k.BackendDatabaseId == a.Id), Article: a))
                    .Where(x => x.App == null || x.App.ModificationDateTime < _templatesTime)
                    .Select(x => new ArticleActionDto<T> { ActionType = x.App == null ? ActionType.Insert : ActionType.Update, Article = x.Article })
                    .Concat(known.Where(k => k.BackendDatabaseId > 0 && !mine.Any(a => a.Id == k.BackendDatabaseId))
                        .Select(k => new ArticleActionDto<T> { ActionType = ActionType.Delete, Article = new T { Id = k.BackendDatabaseId } }));
                return Json(actions);
            }
        }

        private HashSet<string> Tenants(string mail) =>
            _notes.Values.Where(n => Mine(n, mail)).Select(n => (string)n["CustomerSystemId"])
                .Append(Users.FirstOrDefault(u => Same(u.Email, mail))?.Tenant).Where(t => t != null).ToHashSet();

        #endregion

        #region Transport orders

        public IResult HasTransports(string mail)
        {
            lock (_lock)
            {
                return Json(Orders(mail).Any());
            }
        }

        public IResult Transports(string mail, string tenant)
        {
            lock (_lock)
            {
                return Json(Orders(mail).Where(o => string.IsNullOrEmpty(tenant) || o.TenantId == tenant));
            }
        }

        /// <summary>
        /// Creates the bulk-material note of one load for a planned transport order of the user.
        /// </summary>
        public IResult CreateTransportNote(string user, TransportOrderDto body)
        {
            lock (_lock)
            {
                var order = Orders(user).FirstOrDefault(o => o.OrderNumber == body?.OrderNumber);
                if (order == null)
                {
                    return Json(new { IsError = true, StatusCode = 404, Message = "ErrorTransportOrderCreation" });
                }
                var id = _notes.Keys.DefaultIfEmpty().Max() + 1;
                var now = Now();
                var n = JObject.FromObject(new BulkMaterialNoteDto
                {
                    Id = id,
                    No = $"T{id}",
                    NoteType = DeliveryNoteType.Gravel,
                    DeliveryType = DeliveryType.Delivery,
                    DayOrderNo = order.OrderNumber,
                    CustomerSystemId = order.TenantId,
                    CustomerNo = order.CustomerNo,
                    CustomerAddressLine1 = order.CustomerAddressLine1,
                    CustomerAddressLine2 = order.CustomerAddressLine2,
                    CustomerStreet = order.CustomerStreet,
                    CustomerPostalCode = order.CustomerPostalCode,
                    CustomerLocation = order.CustomerLocation,
                    ConstructionSiteNo = order.ConstructionSiteNo,
                    ConstructionSiteAddressLine1 = order.ConstructionSiteAddressLine1,
                    ConstructionSiteStreet = order.ConstructionSiteStreet,
                    ConstructionSitePostalCode = order.ConstructionSitePostalCode,
                    ConstructionSiteLocation = order.ConstructionSiteLocation,
                    ConstructionSiteContactPhone = order.ConstructionSitePhone,
                    ConstructionSiteUnloadingpointName = order.UnloadingPointText,
                    ConstructionSiteUnloadingpointLatitude = order.UnloadingPointLatitude,
                    ConstructionSiteUnloadingpointLongitude = order.UnloadingPointLongitude,
                    PlantName = order.UnloadingPointText,
                    VehicleNo = order.VehicleNo,
                    VehicleLicenseNumber = order.VehicleSignPlate,
                    ConcreteSpecificationName = order.SortMaterialName,
                    DeliveryQuantity = order.OrderQuantity,
                    QuantityUnit = order.OrderQuantityUnit,
                    ProductionDateTime = now,
                    DeliveryDate = now.Date,
                    OperatorSignatureStatus = SignatureStatus.Signed,
                    DriverSignatureStatus = SignatureStatus.NotSigned,
                    CustomerSignatureStatus = SignatureStatus.NotSigned,
                    Articles = new()
                });
                n["User"] = user;
                n["ModifiedDate"] = now;
                _notes[id] = n;
                Notify("NewDeliveryNoteAsync", id);
                return Json(new { IsError = false, StatusCode = 200, Message = (string)null });
            }
        }

        private IEnumerable<TransportOrderDto> Orders(string mail) =>
            _data.TransportOrders.Where(o => Same((string)o["User"], mail)).Select(o => o.ToObject<TransportOrderDto>()).Where(o => o.OrderTil >= DateTime.Today);

        #endregion

        #region Helpers

        private static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static bool Same(DateTime a, DateTime b) => Math.Abs((a - b).TotalSeconds) < 1;

        private static DateTime Now() => new(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);

        #endregion
    }
}

// Stands in for the delivery-note web service: the REST routes under /api and the SignalR hub
// /deliverynotehub that the app calls (001 Service/Routes.cs, RestService.cs, SignalRConnectionProvider.cs).
// Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080 --data <file.json> [--token-minutes 60]
//
// The data file (sample: sample-data.json) holds, with the 003 DTO shapes:
//   "Users":            [ { "Email", "Password", "Tenant" (tenant claim, optional), "VehicleNo" (optional) } ]
//   "CommentTemplates": [ CommentTemplateDto ]
//   "PriceSupplements": [ ArticleDto ], "Activities": [ ArticleActivityDto ], "Skips": [ ArticleDto ]
//   "TransportOrders":  [ TransportOrderDto + "User" (driver's e-mail) ]
//   "Notes":            [ DeliveryNoteRootDto, or the fields of its subtype for the NoteType (PdfFile is a
//                         DeliveryNotePdfDto with Base64 PDFData), + "User" (driver's e-mail), "Done" (bool),
//                         "MasterNoteId" (the pump note of a dependent note), "ModifiedDate" (optional),
//                         "Attachments" ([ AttachmentDto ], optional) ]
// A date-time given as a time of day only ("07:30:00") means today. Templates are served for the tenants
// (CustomerSystemId) of the user's notes. What the app sends changes the data in memory only. When the file
// changes on disk, notes that are new or differ from their last version in the file replace the live ones
// (ModifiedDate set to now unless the file changed it) and the hub calls the app.
using DeliveryNoteWebService.Common.Dtos;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class BackendServer
    {
        private static readonly JsonSerializerSettings _settings = new() { DateParseHandling = DateParseHandling.DateTimeOffset };

        public static void Main(string[] args) => Create(args).Run();

        /// <summary>
        /// Builds the server from command-line style arguments (--urls, --data, --token-minutes).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSignalR();
            builder.Services.AddSingleton(sp => new Store(builder.Configuration["data"],
                int.Parse(builder.Configuration["token-minutes"] ?? "60"), sp.GetRequiredService<IHubContext<NoteHub>>()));
            var app = builder.Build();
            var s = app.Services.GetRequiredService<Store>();

            app.MapHub<NoteHub>("/deliverynotehub");
            app.MapGet("/api/v1.1/deliverynotes/IsBackendAvailable", () => Results.Ok());
            app.MapPost("/api/v1.7/login", async Task<IResult> (HttpContext c) => s.Login(await Body<UserDto>(c)));
            app.MapPost("/api/v1.7/login/v2", async Task<IResult> (HttpContext c) => s.Login(await Body<UserDto>(c)));
            app.MapPost("/api/v1.7/RefreshAccessToken", async Task<IResult> (HttpContext c) => s.Refresh((string)(await Body<JObject>(c))?["refresh_token"]));
            app.MapPost("/api/register", async Task<IResult> (HttpContext c) => s.Register(await Body<UserDto>(c)));
            app.MapPost("/api/v1.1/User/{email}/passwordForgotten", (string email) => s.PasswordForgotten(email));

            var api = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) =>
            {
                var user = s.UserOf(ctx.HttpContext.Request.Headers.Authorization);
                if (user == null)
                {
                    return Results.Unauthorized();
                }
                ctx.HttpContext.Items["user"] = user;
                return await next(ctx);
            });
            api.MapPost("/v2.5/note/GetMissingNotes", async (HttpContext c, int workType) => s.MissingNotes(Me(c), workType, await Body<List<SmallNoteDto>>(c) ?? new()));
            foreach (var version in new[] { "v1.1", "v2.1" })
            {
                api.MapPost($"/{version}/UpdateDeliveryNote", async Task<IResult> (HttpContext c) => s.Update(Me(c), await Body<JObject>(c)));
                api.MapPost($"/{version}/UpdateDeliveryNote/dependentNote/{{id:int}}", async (HttpContext c, int id) => s.Dependent(Me(c), id, await Body<SignatureDto>(c)));
            }
            api.MapGet("/v1.1/Tenant/tenant/commentTemplates/{userMail}", (string userMail) => s.Comments(userMail));
            api.MapPost("/v1.5/Tenant/GetPriceSupplements", async Task<IResult> (HttpContext c) => s.Templates(Me(c), d => d.PriceSupplements, await Body<List<SmallNoteDto>>(c)));
            api.MapPost("/v1.8/Tenant/activities", async Task<IResult> (HttpContext c) => s.Templates(Me(c), d => d.Activities, await Body<List<SmallNoteDto>>(c)));
            api.MapPost("/v1.8/Tenant/skips", async Task<IResult> (HttpContext c) => s.Templates(Me(c), d => d.Skips, await Body<List<SmallNoteDto>>(c)));
            api.MapPost("/v1.5/Tenant/note/{noteId:int}/priceSupplements", async (HttpContext c, int noteId) => s.Surcharges(Me(c), noteId, await Body<List<SurchargeDto>>(c)));
            api.MapPost("/v1.8/Tenant/note/{noteId:int}/activities", async (HttpContext c, int noteId) => s.SetList(Me(c), noteId, "Activities", await Body<List<ActivityDto>>(c)));
            api.MapPost("/v1.8/Tenant/note/{noteId:int}/skips", async (HttpContext c, int noteId) => s.SetList(Me(c), noteId, "Skips", await Body<List<SkipDto>>(c)));
            api.MapPost("/v2.3/Attachment", async Task<IResult> (HttpContext c) => s.SaveAttachment(Me(c), await Body<AttachmentDto>(c)));
            api.MapPost("/v2.3/Attachment/DeliveryNote/{id:int}/user/{userMail}/missing", async (HttpContext c, int id) => s.MissingAttachments(Me(c), id, await Body<List<int>>(c) ?? new()));
            api.MapPost("/v2.3/Attachment/DeliveryNote/{id:int}/user/{userMail}/delete/{fileName}", (HttpContext c, int id, string fileName) => s.DeleteAttachment(Me(c), id, fileName));
            api.MapGet("/v2.3/BulkDelivery/HasPlannedTransports/{userMail}", (string userMail) => s.HasTransports(userMail));
            api.MapGet("/v2.3/BulkDelivery/PlannedTransports/{userMail}/{tenantNo?}", (string userMail, string tenantNo) => s.Transports(userMail, tenantNo));
            api.MapPost("/v2.3/BulkDelivery/v2", async Task<IResult> (HttpContext c) => s.CreateTransportNote(Me(c), await Body<TransportOrderDto>(c)));
            api.MapGet("/v1.1/deliverynotes", (HttpContext c, bool? withDoneFlag) => s.List(Me(c), withDoneFlag == true));
            api.MapGet("/v1.1/deliverynotes/{id:int}", (HttpContext c, int id) => s.Detail(Me(c), id));
            api.MapGet("/v1.1/deliverynotes/{id:int}/summary", (HttpContext c, int id) => s.Summary(Me(c), id));
            api.MapGet("/v1.1/deliverynotes/{id:int}/dependent", (HttpContext c, int id) => s.Dependents(Me(c), id));
            api.MapGet("/v1.2/DeliveryNoteFile/DeliveryNote/{id:int}/hash/{hash:long}", (HttpContext c, int id, long hash) => s.PdfByHash(Me(c), id, hash));
            api.MapGet("/v1.9/DeliveryNoteFile/pdf/{pdfId:long}", (HttpContext c, long pdfId) => s.Pdf(Me(c), pdfId));
            return app;
        }

        private static string Me(HttpContext c) => (string)c.Items["user"];

        private static async Task<T> Body<T>(HttpContext c) =>
            JsonConvert.DeserializeObject<T>(await new StreamReader(c.Request.Body).ReadToEndAsync(), _settings);
    }

    /// <summary>
    /// The hub takes no calls from the app; the server calls NewDeliveryNoteAsync, UpdatePumpNoteWithNewEntryAsync and PdfIsUpdatedAsync.
    /// </summary>
    public class NoteHub : Hub
    {
    }
}

// Stand-in for the app's server: the brand proxy (/index.php/...) and the organisation servers
// (/org/{id}/api/...) on one ASP.NET Core minimal API bound to 127.0.0.1, with in-memory state
// loaded from a JSON data file. Each area maps its calls in its own file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Communication.Models;

namespace ParentsBackend
{
    public static class Backend
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>
        /// Usage: ParentsBackend [data-file] [--urls http://127.0.0.1:PORT]. Without a data file
        /// the sample beside the program is loaded.
        /// </summary>
        public static void Main(string[] args)
        {
            bool hasDataFile = args.Length > 0 && !args[0].StartsWith("--", StringComparison.Ordinal);
            string dataFile = hasDataFile ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            // The data file is not a setting: the server's settings are the other arguments.
            Build(hasDataFile ? args.Skip(1).ToArray() : args, dataFile).Run();
        }

        /// <summary>
        /// Starts the server on 127.0.0.1:port with the state of the data file; dispose the result
        /// to stop it.
        /// </summary>
        public static WebApplication Start(int port, string dataFile)
        {
            var app = Build(new[] { "--urls", $"http://127.0.0.1:{port}" }, dataFile);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static WebApplication Build(string[] args, string dataFile)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls(DefaultUrl);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton(Store.Load(dataFile));

            var app = builder.Build();
            ProxyEndpoints.Map(app.MapGroup("/index.php"));
            var organization = app.MapGroup("/org/{orgId:int}/api").AddEndpointFilter(RequireSession);
            AccountEndpoints.Map(organization);
            ParentEndpoints.Map(organization);
            ChildrenEndpoints.Map(organization);
            ScheduleEndpoints.Map(organization);
            MessageEndpoints.Map(organization);
            DocumentEndpoints.Map(organization);
            // Stored files (photos, document links) as a storage server hands them out, without a
            // session.
            app.MapGet("/files/{name}", (string name, Store store) =>
            {
                lock (store.Files)
                    return store.Files.TryGetValue(name, out var bytes) ? File(name, bytes) : Error(HttpStatusCode.NotFound, "No such file");
            });
            return app;
        }

        /// <summary>
        /// Organisation calls need the bearer token of a parent of that organisation.
        /// </summary>
        private static async ValueTask<object> RequireSession(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
        {
            var http = context.HttpContext;
            var store = http.RequestServices.GetRequiredService<Store>();
            var parent = store.ParentOf(http.Request);
            if (parent == null)
                return Error(HttpStatusCode.Unauthorized, "Not logged in");
            if (!parent.OrganizationIds.Contains(OrganizationId(http)))
                return Error(HttpStatusCode.Forbidden, "Not a parent of this organisation");
            await store.Gate.WaitAsync();
            try
            {
                return await next(context);
            }
            finally
            {
                store.Gate.Release();
            }
        }

        public static int OrganizationId(HttpContext http)
        {
            return int.Parse((string)http.Request.RouteValues["orgId"]);
        }

        /// <summary>
        /// The parent of the request's session (organisation calls always have one).
        /// </summary>
        public static ParentRecord Session(HttpContext http)
        {
            return http.RequestServices.GetRequiredService<Store>().ParentOf(http.Request);
        }

        public static async Task<T> ReadJson<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        /// <summary>
        /// The address of a stored file; a value that already is an address stays as it is.
        /// </summary>
        public static string FileUrl(HttpRequest request, string name)
        {
            return string.IsNullOrEmpty(name) || name.Contains("://") ? name : $"{request.Scheme}://{request.Host}/files/{Uri.EscapeDataString(name)}";
        }

        /// <summary>
        /// Stores an uploaded file under a new name and returns the name.
        /// </summary>
        public static string SaveFile(Store store, string prefix, byte[] bytes, string fileName)
        {
            string name = $"{prefix}-{Guid.NewGuid():N}{Path.GetExtension(fileName)}";
            lock (store.Files)
                store.Files[name] = bytes;
            return name;
        }

        public static IResult File(string name, byte[] bytes)
        {
            string type = Path.GetExtension(name).ToLowerInvariant() switch
            {
                ".pdf" => "application/pdf",
                ".jpg" or ".jpeg" => "image/jpeg",
                ".png" => "image/png",
                _ => "application/octet-stream"
            };
            return Results.Bytes(bytes, type, name);
        }

        private static readonly JsonSerializerSettings FormSettings = new JsonSerializerSettings
        {
            Error = (sender, args) => args.ErrorContext.Handled = true
        };

        /// <summary>
        /// Sets the model's members from the form fields of the same JSON name; a field whose text
        /// does not fit the member (an empty number) leaves it as it was.
        /// </summary>
        public static void Populate(object model, IFormCollection form, params string[] skip)
        {
            var json = new JObject();
            foreach (var field in form.Where(f => f.Key != "culture" && !skip.Contains(f.Key)))
                json[field.Key] = field.Value.ToString();
            JsonConvert.PopulateObject(json.ToString(), model, FormSettings);
            // A birth date is kept as yyyy-MM-dd, whichever form the app sent.
            if (model is UserModel user && ParseDate(user.Birthdate) is var day && day != DateTime.MinValue)
                user.Birthdate = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static int FormInt(IFormCollection form, string key)
        {
            return int.TryParse(form[key], out int value) ? value : 0;
        }

        public static T Copy<T>(T model)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(model));
        }

        /// <summary>
        /// A date as the app sends it (dd-MM-yyyy, yyyy-MM-dd, a date and time) or as the data file
        /// gives it (also "+N"/"-N": days from today). Text that is no date gives DateTime.MinValue.
        /// </summary>
        public static DateTime ParseDate(string text)
        {
            text = text?.Trim() ?? string.Empty;
            if ((text.StartsWith('+') || text.StartsWith('-')) && int.TryParse(text, out int days))
                return DateTime.Today.AddDays(days);
            if (DateTime.TryParseExact(text, new[] { "dd-MM-yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                || DateTime.TryParse(text, out date))
                return date.Date;
            return DateTime.MinValue;
        }

        /// <summary>
        /// "morning" or "afternoon" from the forms the app sends (morning, Morning, 1, the
        /// translated word).
        /// </summary>
        public static string ParseDayPart(string text)
        {
            text = text?.Trim().ToLowerInvariant() ?? string.Empty;
            return text == "2" || text.Contains("after") || text.Contains("middag") ? "afternoon" : "morning";
        }

        public static IResult Json(object model, HttpStatusCode status = HttpStatusCode.OK)
        {
            return Results.Content(JsonConvert.SerializeObject(model), "application/json", Encoding.UTF8, (int)status);
        }

        public static IResult Error(HttpStatusCode status, string message)
        {
            return Json(new ResponseBase { Success = false, Message = message }, status);
        }

        public static IResult Ok()
        {
            return Json(new ResponseBase { Success = true });
        }
    }
}

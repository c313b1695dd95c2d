// Stand-in for the app's server: the brand proxy (/index.php/...) and the organisation servers
// (/org/{id}/api/...) on one ASP.NET Core minimal API bound to 127.0.0.1, with in-memory state
// loaded from a JSON data file. Each area maps its calls in its own file.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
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
            string dataFile = args.Length > 0 && !args[0].StartsWith("--", StringComparison.Ordinal)
                ? args[0]
                : Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            Build(args, dataFile).Run();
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
            return await next(context);
        }

        public static int OrganizationId(HttpContext http)
        {
            return int.Parse((string)http.Request.RouteValues["orgId"]);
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

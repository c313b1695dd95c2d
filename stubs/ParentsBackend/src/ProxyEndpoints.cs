// Stand-in for the app's server: the brand proxy's calls (log-in, password, registration).
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Parents.SoldeDex.Communication.Models;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class ProxyEndpoints
    {
        public static void Map(RouteGroupBuilder proxy)
        {
            // Log-in: checks the credentials, opens a session and lists the parent's
            // organisations with the address of their server (this server).
            proxy.MapPost("show-organizations", async (HttpRequest request, Store store) =>
            {
                var form = await request.ReadFormAsync();
                var parent = store.FindParent(form["email"]);
                if (parent == null || parent.Password == null || parent.Password != form["password"])
                    return Error(HttpStatusCode.Unauthorized, "Wrong e-mail address or password");
                return Json(new LoginModel
                {
                    Success = true,
                    Token = store.OpenSession(parent),
                    Organizations = store.Organizations.Where(o => parent.OrganizationIds.Contains(o.Id))
                        .Select(o => ForParent(o, request)).ToList()
                });
            });

            // Forgotten password: a reset mail goes to a known address; an unknown one is refused
            // in the answer.
            proxy.MapGet("change-password", (string email, Store store) =>
            {
                var parent = store.FindParent(email);
                if (parent == null)
                    return Json(new ForgotModel { Success = false, Message = "No account with this e-mail address" });
                lock (store)
                    store.PasswordResetMails.Add(parent.Profile.Email);
                return Json(new ForgotModel { Success = true, Message = "A reset link has been sent" });
            });

            proxy.MapPost("reset-password", async (HttpRequest request, Store store) =>
            {
                var parent = store.ParentOf(request);
                if (parent == null)
                    return Error(HttpStatusCode.Unauthorized, "Not logged in");
                var form = await request.ReadFormAsync();
                if (store.FindParent(form["email"]) != parent)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                if (parent.Password != form["old_password"])
                    return Error(HttpStatusCode.BadRequest, "The current password is wrong");
                lock (store)
                    parent.Password = form["password"];
                return Json(new LoginModel { Success = true });
            });

            // The brand's about text, for the about page before log-in.
            proxy.MapGet("get-about", (Store store) => Json(new GetAboutResponse { Success = true, About = store.About }));

            proxy.MapGet("show-invite", (Store store) =>
                store.Invite == null ? Error(HttpStatusCode.NotFound, "No invitation") : Json(store.Invite));

            // The organisations in a city that offer a type of care, each with its locations for it.
            proxy.MapGet("show-location/{typeOfCare}/{city}", (string typeOfCare, string city, Store store) =>
                Json(store.Organizations
                    .Where(o => o.City == city)
                    .SelectMany(o => o.TypesOfCare.Where(t => t.TypeOfCareName == typeOfCare)
                        .Select(t => new LocationModel { Id = o.Id, Name = o.Name, Locations = t.Locations.Select(l => l.Name).ToList() }))
                    .ToList()));

            // Registration: a new parent without a password, in the organisation named on the form.
            proxy.MapPost("add-invite", async (HttpRequest request, Store store) =>
            {
                var form = await request.ReadFormAsync();
                lock (store)
                {
                    if (string.IsNullOrEmpty(form["email"]) || store.FindParent(form["email"]) != null)
                        return Error(HttpStatusCode.Conflict, "This e-mail address cannot be registered");
                    var profile = new UserModel
                    {
                        Id = store.Parents.Select(p => p.Profile.Id).DefaultIfEmpty().Max() + 1,
                        Email = form["email"],
                        FirstName = form["first_name"],
                        Phone = form["phone"],
                        City = form["city"]
                    };
                    var parent = new ParentRecord { Profile = profile };
                    parent.OrganizationIds.AddRange(store.Organizations.Where(o => o.Name == form["organization"]).Select(o => o.Id));
                    store.Parents.Add(parent);
                    return Json(profile);
                }
            });

            proxy.MapPost("add-password/{email}", async (string email, HttpRequest request, Store store) =>
            {
                var form = await request.ReadFormAsync();
                var parent = store.FindParent(email);
                if (parent == null)
                    return Error(HttpStatusCode.NotFound, "No account with this e-mail address");
                lock (store)
                    parent.Password = form["password"];
                return Json(new LocationModel());
            });
        }

        private static OrganizationModel ForParent(OrganizationRecord organization, HttpRequest request)
        {
            return new OrganizationModel
            {
                Id = organization.Id,
                Name = organization.Name,
                City = organization.City,
                LogoPath = organization.LogoPath,
                Url = $"{request.Scheme}://{request.Host}/org/{organization.Id}",
                IsAllowedInvoices = organization.IsAllowedInvoices,
                IsAllowedYearlyReports = organization.IsAllowedYearlyReports,
                IsAllowedScheduleEmployees = organization.IsAllowedScheduleEmployees,
                IsAllowedMedicalInfo = organization.IsAllowedMedicalInfo,
                IsAllowedAdditionalInfo = organization.IsAllowedAdditionalInfo
            };
        }
    }
}

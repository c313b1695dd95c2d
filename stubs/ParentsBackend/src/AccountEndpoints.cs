// Stand-in for the app's server: an organisation server's calls about the parent's account and
// the app itself (profile, disclaimer, theme, about, salutations, push token, report, removal).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Parents.SoldeDex.Communication.Models;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class AccountEndpoints
    {
        public static void Map(RouteGroupBuilder organization)
        {
            organization.MapGet("parents/show-parent", (string email, int organization_id, HttpContext http, Store store) =>
            {
                var parent = store.ParentOf(http.Request);
                if (store.FindParent(email) != parent || organization_id != OrganizationId(http))
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                return Json(ParentEndpoints.Profile(http, store, parent));
            });

            organization.MapGet("parents/disclaimer/is-agree/{parentId:int}", (int parentId, HttpContext http, Store store) =>
            {
                var parent = OwnAccount(http, store, parentId);
                return parent == null
                    ? Error(HttpStatusCode.Forbidden, "Not your account")
                    : Json(new IsAgreeDisclaimerResponse { Success = true, Data = parent.AgreedDisclaimers.Contains(OrganizationId(http)) });
            });

            organization.MapGet("parents/disclaimer/get-disclaimer/{culture}", (string culture, HttpContext http, Store store) =>
                Json(new GetDisclaimerResponse { Success = true, Disclaimer = Organization(http, store).Disclaimer }));

            organization.MapPost("parents/disclaimer/agree", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = OwnAccount(http, store, int.TryParse(form["id"], out int id) ? id : 0);
                if (parent == null)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                lock (store)
                {
                    if (!parent.AgreedDisclaimers.Contains(OrganizationId(http)))
                        parent.AgreedDisclaimers.Add(OrganizationId(http));
                }
                return Json(new AcceptDisclaimerResponse { Success = true });
            });

            // The theme does not depend on the screen density or platform here.
            organization.MapGet("get-theme/{dpi}/{platform}", (HttpContext http, Store store) =>
                Json(Organization(http, store).Theme ?? new GetThemeResponse { Success = true }));

            organization.MapGet("get-about", (HttpContext http, Store store) =>
                Json(new GetAboutResponse { Success = true, About = Organization(http, store).About }));

            organization.MapGet("salutations", (Store store) =>
                Json(new GetSalutationsResponse { Success = true, Salutations = store.Salutations }));

            organization.MapPost("parents/push/add-token", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = store.ParentOf(http.Request);
                parent.PushTokens.RemoveAll(t => t.GetValueOrDefault("token") == form["token"]);
                parent.PushTokens.Add(form.ToDictionary(f => f.Key, f => f.Value.ToString()));
                return Json(new SendRequestResponse { Success = true });
            });

            organization.MapPost("save-report", async (HttpContext http, Store store) =>
            {
                using var reader = new StreamReader(http.Request.Body);
                var report = JsonConvert.DeserializeObject<SendReportRequest>(await reader.ReadToEndAsync());
                if (report == null)
                    return Error(HttpStatusCode.BadRequest, "No report");
                lock (store)
                    store.Reports.Add(report);
                return Ok();
            });

            // Removes the parent's account; its sessions end with it.
            organization.MapPost("parent/delete-mobile", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = store.ParentOf(http.Request);
                if (store.FindParent(form["email"]) != parent)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                lock (store)
                    store.Parents.Remove(parent);
                store.CloseSessions(parent);
                return Ok();
            });
        }

        private static OrganizationRecord Organization(HttpContext http, Store store)
        {
            return store.Organizations.First(o => o.Id == OrganizationId(http));
        }

        /// <summary>
        /// The logged-in parent when the id is that parent's own, else null.
        /// </summary>
        private static ParentRecord OwnAccount(HttpContext http, Store store, int parentId)
        {
            var parent = store.ParentOf(http.Request);
            return parent.Profile.Id == parentId ? parent : null;
        }
    }
}

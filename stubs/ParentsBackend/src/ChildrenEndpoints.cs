// Stand-in for the app's server: an organisation server's calls about the children (profile,
// schools, new child, medical and additional info, photos).
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Parents.SoldeDex.Communication.Models;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class ChildrenEndpoints
    {
        private static readonly string[] Weekdays = { "monday", "tuesday", "wednesday", "thursday", "friday", "saturday", "sunday" };

        public static void Map(RouteGroupBuilder organization)
        {
            organization.MapGet("children/show/{id:int}", (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var school = store.Schools.FirstOrDefault(s => s.Id == child.Profile.SchoolId);
                var level = school?.Levels.FirstOrDefault(l => l.Id == child.Profile.LevelId);
                return Json(new ChildModel
                {
                    Child = Child(http, child),
                    Schools = Schools(store, school?.City ?? child.Profile.City),
                    Levels = school?.Levels.Select(l => new IdNameModel<int?> { Id = l.Id, Name = l.Name }).ToList(),
                    Classes = level?.Classes,
                    Cities = store.Schools.Select(s => s.City).Distinct().Select(c => new IdNameModel<string> { Id = c, Name = c }).ToList()
                });
            });

            organization.MapGet("depdrop/get-schools-by-city", (string city, Store store) =>
                Json(new GetSchoolsByCityResponse { Success = true, Schools = Schools(store, city) }));

            organization.MapGet("depdrop/get-levels-by-school", (int school_id, Store store) =>
            {
                var school = store.Schools.FirstOrDefault(s => s.Id == school_id);
                return school == null
                    ? Error(HttpStatusCode.NotFound, "No such school")
                    : Json(new GetLevelsBySchoolResponse { Success = true, AvailableLevels = school.Levels.Select(l => new IdNameModel<int?> { Id = l.Id, Name = l.Name }).ToList() });
            });

            organization.MapGet("depdrop/get-classes-by-level", (int level_id, Store store) =>
            {
                var level = store.Schools.SelectMany(s => s.Levels).FirstOrDefault(l => l.Id == level_id);
                return level == null
                    ? Error(HttpStatusCode.NotFound, "No such level")
                    : Json(new GetClassesByLevelResponse { Success = true, AvailableClasses = level.Classes });
            });

            organization.MapGet("children/show-type/{organizationName}", (string organizationName, HttpContext http, Store store) =>
            {
                var parent = Session(http);
                var organisation = store.Organizations.FirstOrDefault(o => o.Name == organizationName && parent.OrganizationIds.Contains(o.Id));
                return organisation == null ? Error(HttpStatusCode.NotFound, "No such organisation") : Json(organisation.TypesOfCare);
            });

            // A new child of the parent in this organisation, on a traject of its own.
            organization.MapPost("children/create", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = Session(http);
                if (FormInt(form, "parent_id") != parent.Profile.Id)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var profile = new UserModel { Id = Store.NextId(store.Children.Select(c => c.Profile.Id)) };
                Populate(profile, form, "id", "parent_id", "photo");
                profile.LocationId1 = form["locations[1]"];
                profile.LocationId2 = form["locations[2]"];
                profile.LocationId3 = form["locations[3]"];
                foreach (var day in Weekdays)
                    for (int part = 1; part <= 2; part++)
                        typeof(UserModel).GetProperty(char.ToUpperInvariant(day[0]) + day.Substring(1) + part).SetValue(profile, FormInt(form, $"draft[{day}{part}]"));
                var types = store.Organizations.First(o => o.Id == OrganizationId(http)).TypesOfCare;
                if (string.IsNullOrWhiteSpace(profile.FirstName) && profile.IsExpectedBirthday == 0)
                    return Error(HttpStatusCode.BadRequest, "The first name is required");
                if (types.Count > 0 && types.All(t => t.TypeOfCareName != profile.TypeOfCare))
                    return Error(HttpStatusCode.BadRequest, "Choose a type of care");
                var child = new ChildRecord
                {
                    ParentIds = { parent.Profile.Id },
                    OrganizationId = OrganizationId(http),
                    TrajectId = Store.NextId(store.Children.Select(c => c.TrajectId)),
                    Profile = profile
                };
                store.Children.Add(child);
                return Json(Child(http, child));
            });

            organization.MapPut("children/{id:int}", async (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var changed = Copy(child.Profile);
                Populate(changed, await http.Request.ReadFormAsync(), "id", "photo");
                if (changed.SchoolId != null && store.Schools.All(s => s.Id != changed.SchoolId))
                    return Error(HttpStatusCode.BadRequest, "No such school");
                child.Profile = changed;
                return Json(Child(http, child));
            });

            organization.MapPost("children/upload-image/{id:int}", async (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                string name = await ParentEndpoints.SaveUpload(http, store, "logo", "child");
                if (name == null)
                    return Error(HttpStatusCode.BadRequest, "No photo");
                child.Profile.UserPhoto = name;
                return Ok();
            });

            organization.MapGet("children/{id:int}/medical-info", (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                return child == null
                    ? Error(HttpStatusCode.NotFound, "No such child")
                    : Json(new GetMedicalInfoResponse { Success = true, Data = child.MedicalInfo });
            });

            // A change by the parent waits for an employee's confirmation again.
            organization.MapPost("children/{id:int}/update-medical-info", async (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var form = await http.Request.ReadFormAsync();
                var parent = Session(http).Profile;
                var info = child.MedicalInfo;
                info.GeneralMedicalInfo = form["general_info"];
                info.AllergiesNotes = form["notes_allergies"];
                info.InjectionsNotes = form["notes_injections"];
                info.IsVaccinationProgram = form["vaccination_program"] == "1";
                info.IsAllowedShare = form["allowed_share"] == "1";
                info.ChangedDateString = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                info.ChangedByParent = $"{parent.FirstName} {parent.LastName}".Trim();
                info.ChangedByParentId = parent.Id;
                info.ConfirmedDateString = null;
                info.ConfirmedByEmployee = null;
                return Json(info);
            });

            organization.MapGet("children/{id:int}/consent", (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var items = store.Consents.Select(c => new InfoItem { Id = c.Id, Name = c.Name, IsAssigned = child.Consents.Contains(c.Id) });
                return Json(new GetChildAdditionalInfoResponse { Success = true, Data = new ObservableCollection<InfoItem>(items) });
            });

            organization.MapPost("children/{id:int}/consent/update", async (int id, HttpContext http, Store store) =>
            {
                var child = OwnChild(http, store, id);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var ids = (await ReadJson<UpdateAdditionalInfoPayload>(http.Request))?.AvailableInfoIds;
                if (ids == null || ids.Any(i => store.Consents.All(c => c.Id != i)))
                    return Error(HttpStatusCode.BadRequest, "Unknown consent");
                child.Consents = ids.Distinct().ToList();
                return Json(new SendRequestResponse { Success = true });
            });

            // The child's photos, newest first; a start id gives the ones after it.
            organization.MapPost("children/show-image-by-children", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var child = OwnChild(http, store, FormInt(form, "child_id"));
                if (child == null || FormInt(form, "parent_id") != Session(http).Profile.Id)
                    return Error(HttpStatusCode.NotFound, "No such child");
                int startId = FormInt(form, "start_id");
                var photos = store.Photos.Where(p => p.ChildId == child.Profile.Id).OrderByDescending(p => p.Id).ToList();
                return Json(new ChildPhotos
                {
                    Count = photos.Count,
                    Images = photos.Where(p => startId == 0 || p.Id < startId).Take(Math.Max(FormInt(form, "limit"), 1))
                        .Select(p => new GalleryItem { Id = p.Id, Photo = FileUrl(http.Request, p.File), Text = p.Text }).ToList()
                });
            });
        }

        public static UserModel Child(HttpContext http, ChildRecord child)
        {
            var profile = Copy(child.Profile);
            profile.UserPhoto = FileUrl(http.Request, profile.UserPhoto);
            return profile;
        }

        /// <summary>
        /// A child of the logged-in parent in this organisation, or null.
        /// </summary>
        public static ChildRecord OwnChild(HttpContext http, Store store, int id)
        {
            return store.ChildrenOf(Session(http), OrganizationId(http)).FirstOrDefault(c => c.Profile.Id == id);
        }

        private static System.Collections.Generic.List<IdNameModel<int?>> Schools(Store store, string city)
        {
            return store.Schools.Where(s => string.Equals(s.City, city, StringComparison.OrdinalIgnoreCase))
                .Select(s => new IdNameModel<int?> { Id = s.Id, Name = s.Name }).ToList();
        }
    }
}

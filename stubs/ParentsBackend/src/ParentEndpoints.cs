// Stand-in for the app's server: an organisation server's calls about the parent's profile, the
// children's addresses and the contact persons.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Communication.Models;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class ParentEndpoints
    {
        public static void Map(RouteGroupBuilder organization)
        {
            organization.MapPut("parents/{parentId:int}", async (int parentId, HttpContext http, Store store) =>
            {
                var parent = Session(http);
                if (parent.Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var form = await http.Request.ReadFormAsync();
                Populate(parent.Profile, form, "id", "email", "password", "photo");
                var profile = parent.Profile;
                profile.Cities ??= new System.Collections.Generic.List<string>();
                profile.Nationalities ??= new System.Collections.Generic.List<string>();
                if (!string.IsNullOrEmpty(profile.City) && !profile.Cities.Contains(profile.City))
                    profile.Cities.Add(profile.City);
                if (!string.IsNullOrEmpty(profile.Nationality) && !profile.Nationalities.Contains(profile.Nationality))
                    profile.Nationalities.Add(profile.Nationality);
                return Json(Profile(http, store, parent));
            });

            organization.MapPost("parents/upload-image/{parentId:int}", async (int parentId, HttpContext http, Store store) =>
            {
                var parent = Session(http);
                if (parent.Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                parent.Profile.UserPhoto = await SaveUpload(http, store, "logo", "parent");
                return parent.Profile.UserPhoto == null ? Error(HttpStatusCode.BadRequest, "No photo") : Ok();
            });

            organization.MapPost("upload-photo", async (HttpContext http, Store store) =>
            {
                string name = await SaveUpload(http, store, "photo", "upload");
                return name == null
                    ? Error(HttpStatusCode.BadRequest, "No photo")
                    : Json(new UploadPhotoResponse { Success = true, Message = FileUrl(http.Request, name) });
            });

            organization.MapPost("parents/{parentId:int}/children/update-addresses", async (int parentId, HttpContext http, Store store) =>
            {
                var parent = Session(http);
                if (parent.Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var body = await ReadJson<JObject>(http.Request);
                var ids = body?["children_ids"]?.ToObject<int[]>() ?? Array.Empty<int>();
                var children = store.ChildrenOf(parent, OrganizationId(http)).Where(c => ids.Contains(c.Profile.Id)).ToList();
                if (ids.Length == 0 || children.Count != ids.Distinct().Count())
                    return Error(HttpStatusCode.NotFound, "Choose your own children");
                foreach (var child in children.Select(c => c.Profile))
                {
                    child.Street = (string)body["street"];
                    child.HouseNumber = (string)body["house_number"];
                    child.HouseNumberAddition = (string)body["house_number_addition"];
                    child.Zipcode = (string)body["zipcode"];
                    child.City = (string)body["city"];
                }
                return Ok();
            });

            organization.MapGet("parents/{parentId:int}/get-contact-persons", (int parentId, HttpContext http, Store store) =>
            {
                if (Session(http).Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                return Json(new ContactPersonsResponse
                {
                    Success = true,
                    ContactPersons = store.ContactPersons.Where(p => p.ParentId == parentId).Select(p => ContactPerson(http, p)).ToList(),
                    Roles = store.Roles
                });
            });

            organization.MapPost("contact-person", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = Session(http);
                if (FormInt(form, "parent_id") != parent.Profile.Id)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var person = new ContactPersonModel { Id = Store.NextId(store.ContactPersons.Select(p => p.Id)), ParentId = parent.Profile.Id };
                var error = Fill(person, form, store);
                if (error != null)
                    return error;
                store.ContactPersons.Add(person);
                return Json(ContactPerson(http, person));
            });

            organization.MapPut("contact-person/{id:int}", async (int id, HttpContext http, Store store) =>
            {
                var person = OwnContactPerson(http, store, id);
                if (person == null)
                    return Error(HttpStatusCode.NotFound, "No such contact person");
                var changed = Copy(person);
                var error = Fill(changed, await http.Request.ReadFormAsync(), store);
                if (error != null)
                    return error;
                store.ContactPersons[store.ContactPersons.IndexOf(person)] = changed;
                return Json(ContactPerson(http, changed));
            });

            organization.MapPost("contact-person/upload-image/{id:int}", async (int id, HttpContext http, Store store) =>
            {
                var person = OwnContactPerson(http, store, id);
                if (person == null)
                    return Error(HttpStatusCode.NotFound, "No such contact person");
                person.Photo = await SaveUpload(http, store, "logo", "contact");
                return person.Photo == null ? Error(HttpStatusCode.BadRequest, "No photo") : Ok();
            });

            organization.MapPost("parents/{parentId:int}/remove-contact-person", async (int parentId, HttpContext http, Store store) =>
            {
                if (Session(http).Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var person = OwnContactPerson(http, store, FormInt(await http.Request.ReadFormAsync(), "contact_person_id"));
                if (person == null)
                    return Error(HttpStatusCode.NotFound, "No such contact person");
                store.ContactPersons.Remove(person);
                return Ok();
            });
        }

        /// <summary>
        /// The parent's profile with the children of this organisation and the photo's address.
        /// </summary>
        public static UserModel Profile(HttpContext http, Store store, ParentRecord parent)
        {
            var profile = Copy(parent.Profile);
            profile.UserPhoto = FileUrl(http.Request, profile.UserPhoto);
            profile.Children = store.ChildrenOf(parent, OrganizationId(http)).Select(c => ChildrenEndpoints.Child(http, c)).ToList();
            return profile;
        }

        /// <summary>
        /// The file of the multipart part with the key, stored; null when there is none.
        /// </summary>
        public static async Task<string> SaveUpload(HttpContext http, Store store, string key, string prefix)
        {
            if (!http.Request.HasFormContentType)
                return null;
            var file = (await http.Request.ReadFormAsync()).Files[key];
            if (file == null || file.Length == 0)
                return null;
            using var data = new MemoryStream();
            await file.CopyToAsync(data);
            return SaveFile(store, prefix, data.ToArray(), file.FileName.Trim('"'));
        }

        private static ContactPersonModel OwnContactPerson(HttpContext http, Store store, int id)
        {
            return store.ContactPersons.FirstOrDefault(p => p.Id == id && p.ParentId == Session(http).Profile.Id);
        }

        /// <summary>
        /// Takes the form into the person: the flags as "0"/"1", the role's name; a name and a
        /// known role are required.
        /// </summary>
        private static IResult Fill(ContactPersonModel person, IFormCollection form, Store store)
        {
            Populate(person, form, "id", "parent_id", "is_emergency", "photo");
            person.CanTakeBringChildren = Flag(person.CanTakeBringChildren);
            person.IsActive = Flag(person.IsActive);
            if (form.ContainsKey("is_emergency"))
                person.IsEmergency = Flag(form["is_emergency"]) == "1";
            var role = store.Roles.FirstOrDefault(r => r.Id.ToString() == person.RoleId);
            if (string.IsNullOrWhiteSpace(person.FirstName) || string.IsNullOrWhiteSpace(person.LastName))
                return Error(HttpStatusCode.BadRequest, "First and last name are required");
            if (role == null)
                return Error(HttpStatusCode.BadRequest, "Choose a role");
            person.RoleName = role.Name;
            return null;
        }

        private static string Flag(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ? "1" : "0";
        }

        private static ContactPersonModel ContactPerson(HttpContext http, ContactPersonModel person)
        {
            var copy = Copy(person);
            copy.Photo = FileUrl(http.Request, copy.Photo);
            return copy;
        }
    }
}

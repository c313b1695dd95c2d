/*
 * Declares the user-side models: parents and children with their personal, address and placement
 * data, contact persons, organisations, registration and add-child forms, info answers, school
 * lookups and photo galleries. Every class is a Newtonsoft target, and most use
 * SnakeCaseNamingStrategy. JsonProperty renames properties whose key differs from their name, such
 * as mobile for MobilePhone. School, level and class lookups share IdNameModel<int?>, matching the
 * nullable SchoolId, LevelId and ClassId of UserModel. Cities use IdNameModel<string>.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Parents.SoldeDex.Communication.Common;

namespace Parents.SoldeDex.Communication.Models
{
    /// <summary>
    /// A parent or a child. Dates are text as the server sends them; the 0/1 flags are text or
    /// numbers as the app reads them.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class UserModel : IModelBase
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Initials { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// A number here, while ContactPersonModel keeps its Gender as text.
        /// </summary>
        public int Gender { get; set; }
        /// <summary>
        /// Read from date_birth and kept as the server's text, with no date parsing.
        /// </summary>
        [JsonProperty("date_birth")]
        public string Birthdate { get; set; }
        public string Nationality { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string HouseNumberAddition { get; set; }
        public string Zipcode { get; set; }
        public string City { get; set; }
        [JsonProperty("mobile")]
        public string MobilePhone { get; set; }
        /// <summary>
        /// Phone is read from the phone key, next to the renamed mobile and emergency_number.
        /// </summary>
        public string Phone { get; set; }
        [JsonProperty("emergency_number")]
        public string EmergencyPhone { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string Salutation { get; set; }
        /// <summary>
        /// Sent and received as plain text, like every other field of this model.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Read from the photo key.
        /// </summary>
        [JsonProperty("photo")]
        public string UserPhoto { get; set; }
        /// <summary>
        /// The permission is text, not a bool, so checks compare the server's string values.
        /// </summary>
        public string PhotoPermission { get; set; }
        /// <summary>
        /// Nullable, so a child with no school, level or class keeps null instead of 0. The
        /// pickers' IdNameModel&lt;int?&gt; ids match these.
        /// </summary>
        public int? SchoolId { get; set; }
        public int? LevelId { get; set; }
        public int? ClassId { get; set; }
        /// <summary>
        /// Each mentor carries only a name.
        /// </summary>
        public IList<Mentor> Mentors { get; set; }
        /// <summary>
        /// Read from expected_date_of_birth into an int flag, not a date.
        /// </summary>
        [JsonProperty("expected_date_of_birth")]
        public int IsExpectedBirthday { get; set; }
        public string TypeOfCare { get; set; }
        /// <summary>
        /// Three location choices, each kept as text.
        /// </summary>
        public string LocationId1 { get; set; }
        public string LocationId2 { get; set; }
        public string LocationId3 { get; set; }
        public string PreferredPlacementDate { get; set; }
        /// <summary>
        /// Fourteen ints, two for each weekday from Monday1 to Sunday2, each read under its own
        /// key.
        /// </summary>
        public int Monday1 { get; set; }
        public int Monday2 { get; set; }
        public int Tuesday1 { get; set; }
        public int Tuesday2 { get; set; }
        public int Wednesday1 { get; set; }
        public int Wednesday2 { get; set; }
        public int Thursday1 { get; set; }
        public int Thursday2 { get; set; }
        public int Friday1 { get; set; }
        public int Friday2 { get; set; }
        public int Saturday1 { get; set; }
        public int Saturday2 { get; set; }
        public int Sunday1 { get; set; }
        public int Sunday2 { get; set; }
        /// <summary>
        /// A list of the same type, so a parent's answer can nest each child's full record,
        /// children included.
        /// </summary>
        public List<UserModel> Children { get; set; }
        /// <summary>
        /// Plain strings, unlike ChildModel.Cities, which pairs an id with a name.
        /// </summary>
        public List<string> Cities { get; set; }
        public List<string> Nationalities { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ChildModel
    {
        /// <summary>
        /// The child record comes together with the choice lists that its school, level, class and
        /// city fields are picked from.
        /// </summary>
        public UserModel Child { get; set; }
        public List<IdNameModel<int?>> Schools { get; set; }
        public List<IdNameModel<int?>> Levels { get; set; }
        public List<IdNameModel<int?>> Classes { get; set; }
        /// <summary>
        /// City ids are text, so this list uses IdNameModel&lt;string&gt;.
        /// </summary>
        public List<IdNameModel<string>> Cities { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class IdNameModel<T>
    {
        /// <summary>
        /// Id takes the type argument: int? for schools, levels and classes, and string for cities.
        /// </summary>
        public T Id { get; set; }
        public string Name { get; set; }

        // Suggestion lists show and filter items by their text.
        public override string ToString() => Name;
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ContactPersonModel : IModelBase
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        /// <summary>
        /// Read from relation_id as text, while RoleModel.Id is an int, so matching a role needs a
        /// conversion.
        /// </summary>
        [JsonProperty("relation_id")]
        public string RoleId { get; set; }
        public string RoleName { get; set; }
        public string Initials { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string HouseNumberAddition { get; set; }
        public string Zipcode { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Photo { get; set; }
        [JsonProperty("date_of_birth")]
        public string Birthdate { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// can_bring and active both arrive as text, not bool, so comparisons are made against the
        /// server's strings.
        /// </summary>
        [JsonProperty("can_bring")]
        public string CanTakeBringChildren { get; set; }
        [JsonProperty("active")]
        public string IsActive { get; set; }
        /// <summary>
        /// The one bool of the contact, read from is_emergency.
        /// </summary>
        public bool IsEmergency { get; set; }
    }

    public class ContactPersonsResponse : ResponseBase
    {
        public List<ContactPersonModel> ContactPersons { get; set; }
        /// <summary>
        /// The role list arrives with the contacts, so role names can be shown next to them.
        /// </summary>
        public List<RoleModel> Roles { get; set; }
    }

    /// <summary>
    /// An organisation the parent belongs to; Url is the address of its own server.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class OrganizationModel : IModelBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string LogoPath { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Each IsAllowed flag is a JSON bool under its snake_case key, such as
        /// is_allowed_invoices.
        /// </summary>
        public bool IsAllowedInvoices { get; set; }
        public bool IsAllowedYearlyReports { get; set; }
        public bool IsAllowedScheduleEmployees { get; set; }
        public bool IsAllowedMedicalInfo { get; set; }
        public bool IsAllowedAdditionalInfo { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class RoleModel : IModelBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class SalutationModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// An invitation to register, with the choices the form offers.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class RegisterModel : IModelBase
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string ChildName { get; set; }
        public string Phone { get; set; }
        public string City { get; set; }
        public string Organization { get; set; }
        public string TypeOfCare { get; set; }
        public string Location1 { get; set; }
        public string Location2 { get; set; }
        public string Location3 { get; set; }
        /// <summary>
        /// Type and city choices are plain strings, while organisations and locations come as
        /// ValueItem objects with a value key.
        /// </summary>
        public List<string> TypeItems { get; set; }
        public List<string> CityItems { get; set; }
        public List<ValueItem> OrganizationItems { get; set; }
        public List<ValueItem> LocationItems { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class LocationModel : IModelBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Location names as plain strings, with no ids.
        /// </summary>
        public List<string> Locations { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class AddChildDataModel : IModelBase
    {
        public int Id { get; set; }
        public string TypeOfCareName { get; set; }
        /// <summary>
        /// Locations here carry an id and a name, unlike LocationModel's strings.
        /// </summary>
        public List<AddChildLocationModel> Locations { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class AddChildLocationModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class InfoItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a missing or null is_assigned stays null rather than false.
        /// </summary>
        public bool? IsAssigned { get; set; }
    }

    public class GetMedicalInfoResponse : ResponseBase
    {
        /// <summary>
        /// MedicalInfo is the type that GetMedicalInfoUpdateString turns into a form body.
        /// </summary>
        public MedicalInfo Data { get; set; }
    }

    public class GetChildAdditionalInfoResponse : ResponseBase
    {
        /// <summary>
        /// An ObservableCollection, so a list bound to it sees items added or removed.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<InfoItem> Data { get; set; }
    }

    public class GetSchoolsByCityResponse : ResponseBase
    {
        /// <summary>
        /// Schools, levels and classes come back as the same IdNameModel&lt;int?&gt; items that
        /// ChildModel lists.
        /// </summary>
        public List<IdNameModel<int?>> Schools { get; set; }
    }

    public class GetLevelsBySchoolResponse : ResponseBase
    {
        public List<IdNameModel<int?>> AvailableLevels { get; set; }
    }

    public class GetClassesByLevelResponse : ResponseBase
    {
        public List<IdNameModel<int?>> AvailableClasses { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ChildPhotos
    {
        /// <summary>
        /// Count is read from the JSON, not taken from Images, so it can differ from Images.Count.
        /// </summary>
        public List<GalleryItem> Images { get; set; }
        public int Count { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GalleryItem : IModelBase
    {
        public int Id { get; set; }
        /// <summary>
        /// The photo is text, like the other image paths in these models.
        /// </summary>
        public string Photo { get; set; }
        public string Text { get; set; }
    }
}

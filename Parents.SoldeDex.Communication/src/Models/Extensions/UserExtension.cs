/*
 * Builds form-encoded request bodies from a UserModel or ContactPersonModel, one method per kind
 * of request. Each method appends key=value pairs in a fixed order, each ending with "&", and
 * passes values through ToContent, so null becomes an empty value and reserved characters are
 * percent-escaped; keys are written as they stand. The finished text, still ending in "&", is
 * handed to AddCultureToContent and that result is returned. A model with FirstName "a b" and a
 * null MiddleName yields "first_name=a%20b&middle_name=&".
 */
using System;
using System.Text;
using Parents.SoldeDex.Communication.Extensions;

namespace Parents.SoldeDex.Communication.Models.Extensions
{
    public static class UserExtension
    {
        /// <summary>
        /// Stripped from phone numbers before escaping; left in, EscapeDataString would send it as
        /// %2B.
        /// </summary>
        private const string Plus = "+";

        /// <summary>
        /// Parent profile body: names, gender, birthdate, nationality, address, three phone numbers
        /// stripped of "+", social security number and salutation, in that order.
        /// </summary>
        public static string GetParentUpdateString(this UserModel model)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append($"initials={model.Initials.ToContent()}&");
            stringBuilder.Append($"first_name={model.FirstName.ToContent()}&");
            stringBuilder.Append($"middle_name={model.MiddleName.ToContent()}&");
            stringBuilder.Append($"last_name={model.LastName.ToContent()}&");
            stringBuilder.Append($"gender={model.Gender.ToContent()}&");
            // The model keeps the birthdate in the server's yyyy-MM-dd.
            stringBuilder.Append($"date_birth={model.Birthdate.ToContent()}&");
            stringBuilder.Append($"nationality={model.Nationality.ToContent()}&");
            stringBuilder.Append($"street={model.Street.ToContent()}&");
            stringBuilder.Append($"house_number={model.HouseNumber.ToContent()}&");
            stringBuilder.Append($"house_number_addition={model.HouseNumberAddition.ToContent()}&");
            stringBuilder.Append($"zipcode={model.Zipcode.ToContent()}&");
            stringBuilder.Append($"city={model.City.ToContent()}&");
            // With ?. a null number short-circuits the whole chain to null, which interpolates as
            // nothing, so the key is still sent with an empty value, as ToContent would give; "+12
            // 34" becomes "12%2034".
            stringBuilder.Append($"mobile={model.MobilePhone?.Replace(Plus, string.Empty).ToContent()}&");
            stringBuilder.Append($"phone={model.Phone?.Replace(Plus, string.Empty).ToContent()}&");
            stringBuilder.Append($"emergency_number={model.EmergencyPhone?.Replace(Plus, string.Empty).ToContent()}&");
            stringBuilder.Append($"social_security_number={model.SocialSecurityNumber.ToContent()}&");
            stringBuilder.Append($"salutation={model.Salutation.ToContent()}&");

            return stringBuilder.ToString().AddCultureToContent();
        }

        /// <summary>
        /// Child update body: unlike the parent body it carries photo permission and the school,
        /// level and class ids, and no address or phone fields.
        /// </summary>
        public static string GetChildUpdateString(this UserModel model)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append($"initials={model.Initials.ToContent()}&");
            stringBuilder.Append($"first_name={model.FirstName.ToContent()}&");
            stringBuilder.Append($"middle_name={model.MiddleName.ToContent()}&");
            stringBuilder.Append($"last_name={model.LastName.ToContent()}&");
            stringBuilder.Append($"photo_permission={model.PhotoPermission.ToContent()}&");
            stringBuilder.Append($"social_security_number={model.SocialSecurityNumber.ToContent()}&");
            stringBuilder.Append($"school_id={model.SchoolId.ToContent()}&");
            stringBuilder.Append($"level_id={model.LevelId.ToContent()}&");
            stringBuilder.Append($"class_id={model.ClassId.ToContent()}&");
            // Birthdate passes through ToContent only, not ToServerDateContent, so it is sent as
            // stored without reformatting.
            stringBuilder.Append($"date_birth={model.Birthdate.ToContent()}&");
            stringBuilder.Append($"gender={model.Gender.ToContent()}&");

            return stringBuilder.ToString().AddCultureToContent();
        }

        public static string CreateChildString(this UserModel model)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // parent_id is the model's Id written as its ToString text, without ToContent
            // escaping.
            stringBuilder.Append($"parent_id={model.Id}&");
            stringBuilder.Append($"initials={model.Initials.ToContent()}&");
            stringBuilder.Append($"first_name={model.FirstName.ToContent()}&");
            stringBuilder.Append($"middle_name={model.MiddleName.ToContent()}&");
            stringBuilder.Append($"last_name={model.LastName.ToContent()}&");
            stringBuilder.Append($"street={model.Street.ToContent()}&");
            stringBuilder.Append($"house_number={model.HouseNumber.ToContent()}&");
            stringBuilder.Append($"house_number_addition={model.HouseNumberAddition.ToContent()}&");
            stringBuilder.Append($"zipcode={model.Zipcode.ToContent()}&");
            stringBuilder.Append($"city={model.City.ToContent()}&");
            stringBuilder.Append($"gender={model.Gender.ToContent()}&");
            // The key is expected_date_of_birth but the value is IsExpectedBirthday, sent as its
            // ToString text, so a bool gives True or False.
            stringBuilder.Append($"expected_date_of_birth={model.IsExpectedBirthday.ToContent()}&");
            stringBuilder.Append($"date_birth={model.Birthdate.ToContent()}&");
            stringBuilder.Append($"nationality={model.Nationality.ToContent()}&");
            stringBuilder.Append($"type_of_care={model.TypeOfCare.ToContent()}&");
            // All three location slots are sent; a null one goes out with an empty value, as
            // "locations[2]=&". Brackets in keys are written literally, not escaped.
            stringBuilder.Append($"locations[1]={model.LocationId1.ToContent()}&");
            stringBuilder.Append($"locations[2]={model.LocationId2.ToContent()}&");
            stringBuilder.Append($"locations[3]={model.LocationId3.ToContent()}&");
            // The preferred date is sent as stored, only escaped.
            stringBuilder.Append($"preferred_placement_date={model.PreferredPlacementDate.ToContent()}&");
            // Fourteen draft keys follow, two per weekday from Monday to Sunday, suffixed 1 and 2;
            // each value is escaped like any other.
            stringBuilder.Append($"draft[monday1]={model.Monday1.ToContent()}&");
            stringBuilder.Append($"draft[monday2]={model.Monday2.ToContent()}&");
            stringBuilder.Append($"draft[tuesday1]={model.Tuesday1.ToContent()}&");
            stringBuilder.Append($"draft[tuesday2]={model.Tuesday2.ToContent()}&");
            stringBuilder.Append($"draft[wednesday1]={model.Wednesday1.ToContent()}&");
            stringBuilder.Append($"draft[wednesday2]={model.Wednesday2.ToContent()}&");
            stringBuilder.Append($"draft[thursday1]={model.Thursday1.ToContent()}&");
            stringBuilder.Append($"draft[thursday2]={model.Thursday2.ToContent()}&");
            stringBuilder.Append($"draft[friday1]={model.Friday1.ToContent()}&");
            stringBuilder.Append($"draft[friday2]={model.Friday2.ToContent()}&");
            stringBuilder.Append($"draft[saturday1]={model.Saturday1.ToContent()}&");
            stringBuilder.Append($"draft[saturday2]={model.Saturday2.ToContent()}&");
            stringBuilder.Append($"draft[sunday1]={model.Sunday1.ToContent()}&");
            stringBuilder.Append($"draft[sunday2]={model.Sunday2.ToContent()}&");

            return stringBuilder.ToString().AddCultureToContent();
        }

        /// <summary>
        /// Creation body for a contact person; relation_id is taken from RoleId, and can_bring
        /// sends CanTakeBringChildren as its own ToString text.
        /// </summary>
        public static string CreateContactPersonString(this ContactPersonModel model)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // parent_id is interpolated directly, without escaping.
            stringBuilder.Append($"parent_id={model.ParentId}&");
            stringBuilder.Append($"initials={model.Initials.ToContent()}&");
            stringBuilder.Append($"first_name={model.FirstName.ToContent()}&");
            stringBuilder.Append($"middle_name={model.MiddleName.ToContent()}&");
            stringBuilder.Append($"last_name={model.LastName.ToContent()}&");
            stringBuilder.Append($"street={model.Street.ToContent()}&");
            stringBuilder.Append($"house_number={model.HouseNumber.ToContent()}&");
            stringBuilder.Append($"house_number_addition={model.HouseNumberAddition.ToContent()}&");
            stringBuilder.Append($"zipcode={model.Zipcode.ToContent()}&");
            stringBuilder.Append($"city={model.City.ToContent()}&");
            stringBuilder.Append($"gender={model.Gender.ToContent()}&");
            stringBuilder.Append($"relation_id={model.RoleId.ToContent()}&");
            stringBuilder.Append($"email={model.Email.ToContent()}&");
            stringBuilder.Append($"phone={model.Phone.ToContent()}&");
            stringBuilder.Append($"can_bring={model.CanTakeBringChildren.ToContent()}&");
            stringBuilder.Append($"active={model.IsActive.ToContent()}&");
            stringBuilder.Append($"date_of_birth={model.Birthdate.ToContent()}&");
            // Convert.ToInt16 sends the flag as a number: true becomes 1 and false 0, rather than
            // True or False.
            stringBuilder.Append($"is_emergency={Convert.ToInt16(model.IsEmergency).ToContent()}&");

            return stringBuilder.ToString().AddCultureToContent();
        }

        /// <summary>
        /// Same keys and order as CreateContactPersonString; it differs only in passing can_bring
        /// through Convert.ToInt16, so that flag also goes out as 1 or 0.
        /// </summary>
        public static string UpdateContactPersonString(this ContactPersonModel model)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append($"parent_id={model.ParentId}&");
            stringBuilder.Append($"initials={model.Initials.ToContent()}&");
            stringBuilder.Append($"first_name={model.FirstName.ToContent()}&");
            stringBuilder.Append($"middle_name={model.MiddleName.ToContent()}&");
            stringBuilder.Append($"last_name={model.LastName.ToContent()}&");
            stringBuilder.Append($"street={model.Street.ToContent()}&");
            stringBuilder.Append($"house_number={model.HouseNumber.ToContent()}&");
            stringBuilder.Append($"house_number_addition={model.HouseNumberAddition.ToContent()}&");
            stringBuilder.Append($"zipcode={model.Zipcode.ToContent()}&");
            stringBuilder.Append($"city={model.City.ToContent()}&");
            stringBuilder.Append($"gender={model.Gender.ToContent()}&");
            stringBuilder.Append($"relation_id={model.RoleId.ToContent()}&");
            stringBuilder.Append($"email={model.Email.ToContent()}&");
            stringBuilder.Append($"phone={model.Phone.ToContent()}&");
            stringBuilder.Append($"can_bring={Convert.ToInt16(model.CanTakeBringChildren).ToContent()}&");
            stringBuilder.Append($"active={model.IsActive.ToContent()}&");
            stringBuilder.Append($"date_of_birth={model.Birthdate.ToContent()}&");
            stringBuilder.Append($"is_emergency={Convert.ToInt16(model.IsEmergency).ToContent()}&");

            return stringBuilder.ToString().AddCultureToContent();
        }
    }
}

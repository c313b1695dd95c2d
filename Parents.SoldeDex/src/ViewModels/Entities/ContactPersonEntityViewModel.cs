/*
 * Turns a ContactPersonModel into bindable properties and adds derived, display-only values:
 * FullName, FullAddress, HouseNumberWithAddition, StatusName and Role. Most values live on the
 * shared Entity, and several numeric or flag fields are stored there as strings that IntConverter
 * and the bool converters translate. Each setter raises change events for its own property and for
 * every derived property built from it, so bound labels update when a part changes. IsMainParent
 * and IsSecondParent are the exception: they are kept in private fields on this view model, not on
 * the model, and they only affect how Role is displayed.
 */
using System;
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class ContactPersonEntityViewModel : BaseEntityViewModel<ContactPersonModel>
    {
        public ContactPersonEntityViewModel(ContactPersonModel entity = null) : base(entity)
        {

        }

        public Int32 Id
        {
            get
            {
                return Entity.Id;
            }
            set
            {
                if (Id == value)
                    return;
                Entity.Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public Int32 ParentId
        {
            get
            {
                return Entity.ParentId;
            }
            set
            {
                if (ParentId == value)
                    return;
                Entity.ParentId = value;
                OnPropertyChanged(nameof(ParentId));
            }
        }

        /// <summary>
        /// The model stores the role id as a string. The getter parses it with IntConverter, and
        /// the setter writes the number's text, for example 3 becomes "3".
        /// </summary>
        public Int32 RoleId
        {
            get
            {
                return IntConverter(Entity.RoleId);
            }
            set
            {
                if (RoleId == value)
                    return;
                Entity.RoleId = value.ToString();
                OnPropertyChanged(nameof(RoleId));
            }
        }

        public String Birthdate
        {
            get
            {
                return Entity.Birthdate;
            }
            set
            {
                if (String.Equals(Birthdate, value))
                    return;
                Entity.Birthdate = value;
                OnPropertyChanged(nameof(Birthdate));
            }
        }

        public String RoleName
        {
            get
            {
                return Entity.RoleName;
            }
            set
            {
                if (String.Equals(RoleName, value))
                    return;
                Entity.RoleName = value;
                OnPropertyChanged(nameof(RoleName));
                // Role includes RoleName, so a bound role label must be told to refresh as well.
                OnPropertyChanged(nameof(Role));
            }
        }

        public String Photo
        {
            get
            {

                // Only null falls back to the default-user resource; an empty string is returned
                // as it is.
                return Entity.Photo ?? AppResourcesService.Instance.GetValue("SystemDefaultUser");
            }
            set
            {
                // The guard compares against the getter, which includes the fallback. So assigning
                // the default-user text while no photo is stored leaves Entity.Photo null.
                if (String.Equals(Photo, value))
                    return;
                Entity.Photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        public String Initials
        {
            get
            {
                return Entity.Initials;
            }
            set
            {
                if (String.Equals(Initials, value))
                    return;
                Entity.Initials = value;
                OnPropertyChanged(nameof(Initials));
            }
        }


        public String FirstName
        {
            get
            {
                return Entity.FirstName;
            }
            set
            {
                if (String.Equals(FirstName, value))
                    return;
                Entity.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
                // FullName is built from the three name parts, so each name setter also announces
                // that FullName changed.
                OnPropertyChanged(nameof(FullName));
            }
        }


        public String MiddleName
        {
            get
            {
                return Entity.MiddleName;
            }
            set
            {
                if (String.Equals(MiddleName, value))
                    return;
                Entity.MiddleName = value;
                OnPropertyChanged(nameof(MiddleName));
                OnPropertyChanged(nameof(FullName));
            }
        }


        public String LastName
        {
            get
            {
                return Entity.LastName;
            }
            set
            {
                if (String.Equals(LastName, value))
                    return;
                Entity.LastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(FullName));
            }
        }

        public String GenderString
        {
            get
            {
                // Gender is stored as text. It is parsed with IntConverter and cast to Gender, and
                // any number outside the enum shows as an empty string.
                switch ((Gender)IntConverter(Entity.Gender))
                {
                    case Gender.Female:
                        return AppResourcesService.Instance.GetValue("AdultFemale");
                    case Gender.Male:
                        return AppResourcesService.Instance.GetValue("AdultMale");
                    case Gender.NotSpecified:
                        return AppResourcesService.Instance.GetValue("GenderNotSpecified");
                    default:
                        return String.Empty;
                }
            }
            set
            {
                if (String.Equals(GenderString, value))
                    return;

                // Maps the adult texts back to gender numbers stored as strings. The three checks
                // do not overlap as long as the resource texts are distinct.
                if(String.Equals(value, AppResourcesService.Instance.GetValue("AdultFemale")))
                    Entity.Gender = ((int)Gender.Female).ToString();
                if (String.Equals(value, AppResourcesService.Instance.GetValue("AdultMale")))
                    Entity.Gender = ((int)Gender.Male).ToString();
                if (String.Equals(value, AppResourcesService.Instance.GetValue("GenderNotSpecified")))
                    Entity.Gender = ((int)Gender.NotSpecified).ToString();
                // A text that matches none of the three resources leaves Entity.Gender unchanged,
                // but the change event still fires.
                OnPropertyChanged(nameof(GenderString));
            }
        }

        public String Street
        {
            get
            {
                return Entity.Street;
            }
            set
            {
                if (String.Equals(Street, value))
                    return;
                Entity.Street = value;
                OnPropertyChanged(nameof(Street));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public String HouseNumber
        {
            get
            {
                return Entity.HouseNumber;
            }
            set
            {
                if (String.Equals(HouseNumber, value))
                    return;
                Entity.HouseNumber = value;
                OnPropertyChanged(nameof(HouseNumber));
                // A change to the house number also changes both the combined number and the
                // address, so all three events are raised.
                OnPropertyChanged(nameof(HouseNumberWithAddition));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public String HouseNumberAddition
        {
            get
            {
                return Entity.HouseNumberAddition;
            }
            set
            {
                if (String.Equals(HouseNumberAddition, value))
                    return;
                Entity.HouseNumberAddition = value;
                OnPropertyChanged(nameof(HouseNumberAddition));
                OnPropertyChanged(nameof(HouseNumberWithAddition));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public String HouseNumberWithAddition
        {
            get
            {
                // The parts are joined with no separator: "12" and "A" give "12A". A null part
                // becomes empty, so the result is never null.
                return $"{HouseNumber}{HouseNumberAddition}";
            }
        }

        public String Zipcode
        {
            get
            {
                return Entity.Zipcode;
            }
            set
            {
                if (String.Equals(Zipcode, value))
                    return;
                Entity.Zipcode = value;
                OnPropertyChanged(nameof(Zipcode));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public String City
        {
            get
            {
                return Entity.City;
            }
            set
            {
                if (String.Equals(City, value))
                    return;
                Entity.City = value;
                OnPropertyChanged(nameof(City));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public String Email
        {
            get
            {
                return Entity.Email;
            }
            set
            {
                if (String.Equals(Email, value))
                    return;
                Entity.Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public String Phone
        {
            get
            {
                return Entity.Phone;
            }
            set
            {
                if (String.Equals(Phone, value))
                    return;
                Entity.Phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public Boolean CanTakeBringChildren
        {
            get
            {
                // The model stores this flag as a string. It is parsed to a number and then to a
                // bool, and the setter does the reverse, ending with ToString().
                return IntToBoolConverter(IntConverter(Entity.CanTakeBringChildren));
            }
            set
            {
                if (CanTakeBringChildren == value)
                    return;
                Entity.CanTakeBringChildren = BoolToIntConverter(value).ToString();
                OnPropertyChanged(nameof(CanTakeBringChildren));
            }
        }

        public Boolean IsActive
        {
            get
            {
                return IntToBoolConverter(IntConverter(Entity.IsActive));
            }
            set
            {
                if (IsActive == value)
                    return;
                Entity.IsActive = BoolToIntConverter(value).ToString();
                OnPropertyChanged(nameof(IsActive));
                // StatusName is derived from IsActive, so it is refreshed here too.
                OnPropertyChanged(nameof(StatusName));
            }
        }

        public Boolean IsEmergencyContact
        {
            get
            {
                // Unlike the other flags, IsEmergency is already a bool on the model and is passed
                // straight through.
                return Entity.IsEmergency;
            }
            set
            {
                if (IsEmergencyContact == value)
                    return;
                Entity.IsEmergency = value;
                OnPropertyChanged(nameof(IsEmergencyContact));
            }
        }

        public String StatusName
        {
            get
            {
                // Shows one of two resource texts depending on IsActive.
                return IsActive ? AppResourcesService.Instance.GetValue("StatusActive") : AppResourcesService.Instance.GetValue("StatusInactive");
            }
            set
            {
                if (String.Equals(StatusName, value))
                    return;

                // Only the exact "StatusActive" resource text makes the contact active. Any other
                // text, including null, sets IsActive to false. IsActive's setter raises
                // StatusName itself when the value flips, and the line below raises it again.
                IsActive = String.Equals(AppResourcesService.Instance.GetValue("StatusActive"), value);

                OnPropertyChanged(nameof(StatusName));
            }
        }

        /// <summary>
        /// Kept only on this view model, not on Entity, so it is not part of the wrapped model's
        /// data.
        /// </summary>
        private Boolean _IsMainParent;

        public Boolean IsMainParent
        {
            get
            {
                return _IsMainParent;
            }
            set
            {
                if (_IsMainParent == value)
                    return;
                _IsMainParent = value;
                // Role's text depends on this flag, so its label must be refreshed.
                OnPropertyChanged(nameof(Role));
                OnPropertyChanged(nameof(IsMainParent));
            }
        }

        private Boolean _IsSecondParent;

        public Boolean IsSecondParent
        {
            get
            {
                return _IsSecondParent;
            }
            set
            {
                if (_IsSecondParent == value)
                    return;
                _IsSecondParent = value;
                OnPropertyChanged(nameof(Role));
                OnPropertyChanged(nameof(IsSecondParent));
            }
        }

        public String FullName
        {
            get
            {
                // The middle name is added only when it has text: "First Middle Last" or else
                // "First Last". A null first or last name becomes an empty part, which leaves a
                // stray space.
                if (!String.IsNullOrEmpty(MiddleName))
                    return $"{FirstName} {MiddleName} {LastName}";
                return $"{FirstName} {LastName}";
            }
        }

        public String FullAddress
        {
            get
            {
                var fullAddress = String.Empty;
                var postcode = String.Empty;
                // Builds the postcode part: a zipcode and city are joined by two spaces, with the
                // city in upper case, for example "1234" and "Town" give "1234  TOWN". If only one
                // is present, that one is used alone.
                if (!String.IsNullOrEmpty(Zipcode) && !String.IsNullOrEmpty(City))
                    postcode = Zipcode + "  " + City.ToUpperInvariant();
                else if (String.IsNullOrEmpty(Zipcode) && !String.IsNullOrEmpty(City))
                    postcode = City.ToUpperInvariant();
                else if (!String.IsNullOrEmpty(Zipcode) && String.IsNullOrEmpty(City))
                    postcode = Zipcode;
                // The pieces are taken in a fixed order: street, then number with addition, then
                // postcode.
                var addressList = new List<string> { Street, HouseNumberWithAddition, postcode };
                foreach (var address in addressList)
                {
                    // While the result is still empty, the next piece replaces it even if that
                    // piece is empty too. This skips missing leading parts without adding extra
                    // spaces. After that, only non-empty pieces are added, each after one space.
                    if (String.IsNullOrEmpty(fullAddress))
                        fullAddress = address;
                    else if (!String.IsNullOrEmpty(address))
                        fullAddress = String.Join(" ", fullAddress, address);
                }

                // Example: "Main St", "12A", "1234  TOWN" gives "Main St 12A 1234  TOWN". The last
                // two pieces are never null, so the result is at worst an empty string.
                return fullAddress;
            }
        }

        public String Role
        {
            get
            {
                // If both flags are set, the main-parent label wins. The label is put before
                // RoleName with ", " when a role name exists.
                if (IsMainParent)
                {
                    if (String.IsNullOrEmpty(RoleName))
                        return AppResourcesService.Instance.GetValue("MainParent");
                    else
                        return $"{AppResourcesService.Instance.GetValue("MainParent")}, {RoleName}";
                }
                else if (IsSecondParent)
                {
                    if (String.IsNullOrEmpty(RoleName))
                        return AppResourcesService.Instance.GetValue("SecondParent");
                    else
                        return $"{AppResourcesService.Instance.GetValue("SecondParent")}, {RoleName}";
                }

                // A contact who is neither parent shows RoleName as it is, which may be null.
                return RoleName;
            }
        }
    }
}

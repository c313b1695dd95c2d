/*
 * Edits one user's profile over a UserModel, with every property reading and writing the wrapped
 * entity directly, so the model holds the current values. Setters compare the new value with the
 * current one, using ordinal comparison for strings, and raise a change event only on a
 * difference. They also announce the computed properties that depend on them: FullName on name
 * edits, and HouseNumberWithAddition and FullAddress on address edits. Some properties translate
 * between storage and display forms: gender number to localized label, server date to app date,
 * the "1"/"0" photo flag to a bool, and a missing photo to a default resource.
 */
using System;
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Common;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;
using SelviLia.Framework.Ui.ViewModel;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class UserEntityViewModel : BaseEntityViewModel<UserModel>
    {
        /// <summary>
        /// Anything but "1", null included, means no photo permission. The property assignment
        /// changes nothing, because its setter compares against the same stored string; the next
        /// line does the rewrite. For a stored "yes", the flag reads false, the setter returns
        /// early, and "0" is then written.
        /// </summary>
        public UserEntityViewModel(UserModel entity = null) : base(entity)
        {
            PhotoPermission = entity?.PhotoPermission == "1";
            if (Entity != null) Entity.PhotoPermission = PhotoPermission ? "1" : "0";
        }

        #region Fields

        private bool _photoPermission;

        #endregion


        #region Properties

        public int? SchoolId
        {
            get => Entity.SchoolId;
            set
            {
                // These ids are nullable. Setting null over a number counts as a change, because
                // nullable equality treats null and a number as different.
                if (SchoolId == value) return;
                Entity.SchoolId = value;
                OnPropertyChanged(nameof(SchoolId));
            }
        }

        public int? LevelId
        {
            get => Entity.LevelId;
            set
            {
                if (LevelId == value) return;
                Entity.LevelId = value;
                OnPropertyChanged(nameof(LevelId));
            }
        }

        public int? ClassId
        {
            get => Entity.ClassId;
            set
            {
                if (ClassId == value) return;
                Entity.ClassId = value;
                OnPropertyChanged(nameof(ClassId));
            }
        }

        public IList<Mentor> Mentors
        {
            get => Entity.Mentors;
            set
            {
                // Unless the list type overrides Equals, this is reference identity, so assigning
                // a new list with the same mentors still raises a change event.
                if (Equals(Mentors, value)) return;
                Entity.Mentors = value;
                OnPropertyChanged(nameof(Mentors));
            }
        }

        public int Id
        {
            get => Entity.Id;
            set
            {
                if (Id == value)
                    return;
                Entity.Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Photo
        {
            // Only null falls back to the SystemDefaultUser resource; an empty string is returned
            // as it is. The setter compares against this fallback-aware value, so assigning the
            // default resource value while UserPhoto is null does nothing and leaves it null.
            get => Entity.UserPhoto ?? AppResourcesService.Instance.GetValue("SystemDefaultUser");
            set
            {
                if (string.Equals(Photo, value, StringComparison.Ordinal))
                    return;
                Entity.UserPhoto = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        public string Initials
        {
            get => Entity.Initials;
            set
            {
                if (string.Equals(Initials, value, StringComparison.Ordinal))
                    return;
                Entity.Initials = value;
                OnPropertyChanged(nameof(Initials));
            }
        }

        public string FirstName
        {
            get => Entity.FirstName;
            set
            {
                if (string.Equals(FirstName, value, StringComparison.Ordinal))
                    return;
                Entity.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
                // FullName is computed from the three name parts, so each name setter announces it
                // as well.
                OnPropertyChanged(nameof(FullName));
            }
        }

        public string MiddleName
        {
            get => Entity.MiddleName;
            set
            {
                if (string.Equals(MiddleName, value, StringComparison.Ordinal))
                    return;
                Entity.MiddleName = value;
                OnPropertyChanged(nameof(MiddleName));
                OnPropertyChanged(nameof(FullName));
            }
        }

        public string LastName
        {
            get => Entity.LastName;
            set
            {
                if (string.Equals(LastName, value, StringComparison.Ordinal))
                    return;
                Entity.LastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(FullName));
            }
        }

        public virtual string GenderString
        {
            get
            {
                // Casts the stored number to Gender. A number that matches none of the three cases
                // gives an empty string rather than an exception.
                switch ((Gender) Entity.Gender)
                {
                    case Gender.Female:
                        return AppResourcesService.Instance.GetValue("AdultFemale");
                    case Gender.Male:
                        return AppResourcesService.Instance.GetValue("AdultMale");
                    case Gender.Unknown:
                        return AppResourcesService.Instance.GetValue("GenderNotSpecified");
                }

                return string.Empty;
            }
            // Maps a label (the adult or the child wording) back to the gender's number; an
            // unknown label leaves the entity as it is.
            set
            {
                // The comparison is against the current adult-wording label, so a child-wording
                // label for the same gender is not equal. With Female stored, assigning the
                // ChildFemale text writes Female again and raises the event.
                if (string.Equals(GenderString, value, StringComparison.Ordinal))
                    return;
                if (value == AppResourcesService.Instance.GetValue("AdultFemale") || value == AppResourcesService.Instance.GetValue("ChildFemale"))
                    Entity.Gender = (int)Gender.Female;
                if (value == AppResourcesService.Instance.GetValue("AdultMale") || value == AppResourcesService.Instance.GetValue("ChildMale"))
                    Entity.Gender = (int)Gender.Male;
                if (value == AppResourcesService.Instance.GetValue("GenderNotSpecified"))
                    Entity.Gender = (int)Gender.Unknown;
                OnPropertyChanged(nameof(GenderString));
            }
        }

        public string Birthdate
        {
            // The entity keeps the server's yyyy-MM-dd; the app shows and sets dd-MM-yyyy.
            get => Entity.Birthdate.ToAppDateContent();
            set
            {
                // The comparison uses the app format, so assigning the same displayed date does
                // nothing and nothing is reformatted.
                if (string.Equals(Birthdate, value, StringComparison.Ordinal))
                    return;
                Entity.Birthdate = value.ToServerDateContent();
                OnPropertyChanged(nameof(Birthdate));
            }
        }

        public string Nationality
        {
            get => Entity.Nationality;
            set
            {
                if (string.Equals(Nationality, value, StringComparison.Ordinal))
                    return;
                Entity.Nationality = value;
                OnPropertyChanged(nameof(Nationality));
            }
        }

        public string Street
        {
            get => Entity.Street;
            set
            {
                if (string.Equals(Street, value, StringComparison.Ordinal))
                    return;
                Entity.Street = value;
                OnPropertyChanged(nameof(Street));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public string HouseNumber
        {
            get => Entity.HouseNumber;
            set
            {
                if (string.Equals(HouseNumber, value, StringComparison.Ordinal))
                    return;
                Entity.HouseNumber = value;
                OnPropertyChanged(nameof(HouseNumber));
                OnPropertyChanged(nameof(HouseNumberWithAddition));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public string HouseNumberAddition
        {
            get => Entity.HouseNumberAddition;
            set
            {
                if (string.Equals(HouseNumberAddition, value, StringComparison.Ordinal))
                    return;
                Entity.HouseNumberAddition = value;
                OnPropertyChanged(nameof(HouseNumberAddition));
                OnPropertyChanged(nameof(HouseNumberWithAddition));
                OnPropertyChanged(nameof(FullAddress));
            }
        }
        /// <summary>
        /// The parts are joined with no separator, so "12" and "A" give "12A". A null part
        /// contributes nothing, so the result is never null.
        /// </summary>
        public string HouseNumberWithAddition => HouseNumber + HouseNumberAddition;

        public string Zipcode
        {
            get => Entity.Zipcode;
            set
            {
                if (string.Equals(Zipcode, value, StringComparison.Ordinal))
                    return;
                Entity.Zipcode = value;
                OnPropertyChanged(nameof(Zipcode));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public string City
        {
            get => Entity.City;
            set
            {
                if (string.Equals(City, value, StringComparison.Ordinal))
                    return;
                Entity.City = value;
                OnPropertyChanged(nameof(City));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        public string MobilePhone
        {
            get => Entity.MobilePhone;
            set
            {
                if (string.Equals(MobilePhone, value, StringComparison.Ordinal))
                    return;
                Entity.MobilePhone = value;
                OnPropertyChanged(nameof(MobilePhone));
            }
        }

        public string Phone
        {
            get => Entity.Phone;
            set
            {
                if (string.Equals(Phone, value, StringComparison.Ordinal))
                    return;
                Entity.Phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public string EmergencyPhone
        {
            get => Entity.EmergencyPhone;
            set
            {
                if (string.Equals(EmergencyPhone, value, StringComparison.Ordinal))
                    return;
                Entity.EmergencyPhone = value;
                OnPropertyChanged(nameof(EmergencyPhone));
            }
        }

        public string SocialSecurityNumber
        {
            get => Entity.SocialSecurityNumber;
            set
            {
                if (string.Equals(SocialSecurityNumber, value, StringComparison.Ordinal))
                    return;
                Entity.SocialSecurityNumber = value;
                OnPropertyChanged(nameof(SocialSecurityNumber));
            }
        }

        public string Password
        {
            get => Entity.Password;
            set
            {
                if (string.Equals(Password, value, StringComparison.Ordinal))
                    return;
                Entity.Password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool PhotoPermission
        {
            get => Entity.PhotoPermission == "1";
            set
            {
                // Compares with the flag read from the entity string, then writes back "1" or "0",
                // the same two values the constructor normalizes to.
                if (PhotoPermission == value)
                    return;
                _photoPermission = value;
                Entity.PhotoPermission = value ? "1" : "0";
                OnPropertyChanged(nameof(PhotoPermission));
            }
        }

        public string Salutation
        {
            get => Entity.Salutation;
            set
            {
                if (string.Equals(Salutation, value, StringComparison.Ordinal))
                    return;
                Entity.Salutation = value;
                OnPropertyChanged(nameof(Salutation));
            }
        }

        public string FullName
        {
            get
            {
                // A null or empty middle name is left out, so no double space appears: "A", "",
                // "B" gives "A B". A null first or last name still leaves its separating space.
                if (!string.IsNullOrEmpty(MiddleName))
                    return $"{FirstName} {MiddleName} {LastName}";
                return $"{FirstName} {LastName}";
            }
        }

        public string FullAddress
        {
            get
            {
                var result = string.Empty;
                var zipCity = string.Empty;
                // Zipcode and city are joined with two spaces and the city is upper-cased. If only
                // one of them is present it is used alone, and if neither is, this part stays
                // empty.
                if (!string.IsNullOrEmpty(Zipcode) && !string.IsNullOrEmpty(City))
                    zipCity = Zipcode + "  " + City.ToUpperInvariant();
                else if (string.IsNullOrEmpty(Zipcode) && !string.IsNullOrEmpty(City))
                    zipCity = City.ToUpperInvariant();
                else if (!string.IsNullOrEmpty(Zipcode) && string.IsNullOrEmpty(City))
                    zipCity = Zipcode;
                var parts = new List<string> { Street, HouseNumberWithAddition, zipCity };
                // Parts are joined with single spaces and empty parts are skipped. Street "Main",
                // number "12A", zipcode "1234 AB" and city "Town" give "Main 12A 1234 AB  TOWN";
                // with an empty street, the number starts the result.
                foreach (var part in parts)
                {
                    if (string.IsNullOrEmpty(result))
                        result = part;
                    else
                    {
                        if (!string.IsNullOrEmpty(part))
                            result = $"{result} {part}";
                    }
                }

                // Never null: the zip-and-city part is at worst an empty string, and it takes the
                // result's place whenever the result is still empty.
                return result;
            }
        }

        #endregion
    }
}

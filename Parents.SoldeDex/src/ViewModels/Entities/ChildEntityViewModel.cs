/*
 * Wraps a child's UserModel so a form can bind to it: each property reads from or writes to the
 * shared Entity, and inherited converters turn the model's stored values into bool or int? and
 * back. Setters compare the new value with what the getter returns and return early when they
 * match, so change events fire only on real changes. The model stays the only place the data
 * lives; this class adds no fields of its own. GenderString and the static GenderValue map between
 * the model's Gender number and child-specific texts looked up in AppResourcesService.
 */
using System;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class ChildEntityViewModel : UserEntityViewModel
    {
        public ChildEntityViewModel(UserModel child = null) : base(child)
        {

        }

        /// <summary>
        /// Overrides the base text with child wording. The stored number is cast straight to
        /// Gender, so a value that is not one of the three enum members falls to the default case.
        /// </summary>
        public override String GenderString
        {
            get
            {
                switch ((Gender)Entity.Gender)
                {
                    case Gender.Female:
                        return AppResourcesService.Instance.GetValue("ChildFemale");
                    case Gender.Male:
                        return AppResourcesService.Instance.GetValue("ChildMale");
                    case Gender.NotSpecified:
                        return AppResourcesService.Instance.GetValue("GenderNotSpecified");
                    // An unknown gender number gives an empty string rather than an error. Passing
                    // this empty text to GenderValue returns NotSpecified, so the original number
                    // is lost on a round trip.
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// The Gender value of a text that GenderString shows; any other text means not specified.
        /// </summary>
        public static int GenderValue(string genderString)
        {
            // Each check looks up the resource again and compares it exactly, case included. A
            // text only maps back if it came from the same resources GenderString uses.
            if (genderString == AppResourcesService.Instance.GetValue("ChildFemale"))
                return (int)Gender.Female;
            if (genderString == AppResourcesService.Instance.GetValue("ChildMale"))
                return (int)Gender.Male;
            return (int)Gender.NotSpecified;
        }

        /// <summary>
        /// SchoolId, LevelId and ClassId are stored on the model as nullable ints and passed
        /// through unchanged; null means no value is chosen.
        /// </summary>
        public int? SchoolId
        {
            get
            {
                return Entity.SchoolId;
            }
            set
            {
                // The guard uses the getter, so setting the value it already holds (null to null
                // included) raises no PropertyChanged event.
                if (SchoolId == value)
                    return;
                Entity.SchoolId = value;
                OnPropertyChanged(nameof(SchoolId));
            }
        }

        public int? LevelId
        {
            get
            {
                return Entity.LevelId;
            }
            set
            {
                if (LevelId == value)
                    return;
                Entity.LevelId = value;
                OnPropertyChanged(nameof(LevelId));
            }
        }

        public int? ClassId
        {
            get
            {
                return Entity.ClassId;
            }
            set
            {
                if (ClassId == value)
                    return;
                Entity.ClassId = value;
                OnPropertyChanged(nameof(ClassId));
            }
        }

        /// <summary>
        /// The model keeps this flag in the form BoolToIntConverter produces, and
        /// IntToBoolConverter reads it back. The setter's guard therefore compares bools, not
        /// stored values.
        /// </summary>
        public Boolean IsExpectedBirthday
        {
            get
            {
                return IntToBoolConverter(Entity.IsExpectedBirthday);
            }
            set
            {
                if (IsExpectedBirthday == value)
                    return;
                Entity.IsExpectedBirthday = BoolToIntConverter(value);
                OnPropertyChanged(nameof(IsExpectedBirthday));
            }
        }

        public String TypeOfCare
        {
            get
            {
                return Entity.TypeOfCare;
            }
            set
            {
                // The static String.Equals accepts nulls on either side, so replacing null with
                // null is treated as no change.
                if (String.Equals(TypeOfCare, value))
                    return;
                Entity.TypeOfCare = value;
                OnPropertyChanged(nameof(TypeOfCare));
            }
        }

        public Int32? LocationId1
        {
            get
            {
                // The model holds the location id as a string. A null or empty string reads as
                // null, and any other text goes through IntConverter.
                return string.IsNullOrEmpty(Entity.LocationId1) ? (Int32?)null : IntConverter(Entity.LocationId1);
            }
            set
            {
                if (LocationId1 == value)
                    return;
                // Writes the number as text (for example 42 is stored as "42"); null clears the
                // stored string to null rather than to empty.
                Entity.LocationId1 = value?.ToString();
                OnPropertyChanged(nameof(LocationId1));
            }
        }

        public Int32? LocationId2
        {
            get
            {
                return string.IsNullOrEmpty(Entity.LocationId2) ? (Int32?)null : IntConverter(Entity.LocationId2);
            }
            set
            {
                if (LocationId2 == value)
                    return;
                Entity.LocationId2 = value?.ToString();
                OnPropertyChanged(nameof(LocationId2));
            }
        }

        public Int32? LocationId3
        {
            get
            {
                return string.IsNullOrEmpty(Entity.LocationId3) ? (Int32?)null : IntConverter(Entity.LocationId3);
            }
            set
            {
                if (LocationId3 == value)
                    return;
                Entity.LocationId3 = value?.ToString();
                OnPropertyChanged(nameof(LocationId3));
            }
        }

        /// <summary>
        /// Stored and bound as plain text; nothing here parses or checks the date format.
        /// </summary>
        public String PreferredPlacementDate
        {
            get
            {
                return Entity.PreferredPlacementDate;
            }
            set
            {
                if (String.Equals(PreferredPlacementDate, value))
                    return;
                Entity.PreferredPlacementDate = value;
                OnPropertyChanged(nameof(PreferredPlacementDate));
            }
        }

        /// <summary>
        /// Each weekday has two separate flags (…1 and …2), all stored the same way as
        /// IsExpectedBirthday: through BoolToIntConverter on write and IntToBoolConverter on read.
        /// </summary>
        public Boolean Monday1
        {
            get
            {
                return IntToBoolConverter(Entity.Monday1);
            }
            set
            {
                if (Monday1 == value)
                    return;
                Entity.Monday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Monday1));
            }
        }

        public Boolean Monday2
        {
            get
            {
                return IntToBoolConverter(Entity.Monday2);
            }
            set
            {
                if (Monday2 == value)
                    return;
                Entity.Monday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Monday2));
            }
        }

        /// <summary>
        /// Changing one day flag raises an event only for that property; no other property here
        /// depends on the day flags.
        /// </summary>
        public Boolean Tuesday1
        {
            get
            {
                return IntToBoolConverter(Entity.Tuesday1);
            }
            set
            {
                if (Tuesday1 == value)
                    return;
                Entity.Tuesday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Tuesday1));
            }
        }

        public Boolean Tuesday2
        {
            get
            {
                return IntToBoolConverter(Entity.Tuesday2);
            }
            set
            {
                if (Tuesday2 == value)
                    return;
                Entity.Tuesday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Tuesday2));
            }
        }

        public Boolean Wednesday1
        {
            get
            {
                return IntToBoolConverter(Entity.Wednesday1);
            }
            set
            {
                if (Wednesday1 == value)
                    return;
                Entity.Wednesday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Wednesday1));
            }
        }

        public Boolean Wednesday2
        {
            get
            {
                return IntToBoolConverter(Entity.Wednesday2);
            }
            set
            {
                if (Wednesday2 == value)
                    return;
                Entity.Wednesday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Wednesday2));
            }
        }

        public Boolean Thursday1
        {
            get
            {
                return IntToBoolConverter(Entity.Thursday1);
            }
            set
            {
                if (Thursday1 == value)
                    return;
                Entity.Thursday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Thursday1));
            }
        }

        public Boolean Thursday2
        {
            get
            {
                return IntToBoolConverter(Entity.Thursday2);
            }
            set
            {
                if (Thursday2 == value)
                    return;
                Entity.Thursday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Thursday2));
            }
        }

        public Boolean Friday1
        {
            get
            {
                return IntToBoolConverter(Entity.Friday1);
            }
            set
            {
                if (Friday1 == value)
                    return;
                Entity.Friday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Friday1));
            }
        }

        public Boolean Friday2
        {
            get
            {
                return IntToBoolConverter(Entity.Friday2);
            }
            set
            {
                if (Friday2 == value)
                    return;
                Entity.Friday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Friday2));
            }
        }

        public Boolean Saturday1
        {
            get
            {
                return IntToBoolConverter(Entity.Saturday1);
            }
            set
            {
                if (Saturday1 == value)
                    return;
                Entity.Saturday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Saturday1));
            }
        }

        public Boolean Saturday2
        {
            get
            {
                return IntToBoolConverter(Entity.Saturday2);
            }
            set
            {
                if (Saturday2 == value)
                    return;
                Entity.Saturday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Saturday2));
            }
        }

        public Boolean Sunday1
        {
            get
            {
                return IntToBoolConverter(Entity.Sunday1);
            }
            set
            {
                if (Sunday1 == value)
                    return;
                Entity.Sunday1 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Sunday1));
            }
        }

        /// <summary>
        /// The last of the fourteen day flags. Adding another day field means adding a matching
        /// property with the same guard and converters.
        /// </summary>
        public Boolean Sunday2
        {
            get
            {
                return IntToBoolConverter(Entity.Sunday2);
            }
            set
            {
                if (Sunday2 == value)
                    return;
                Entity.Sunday2 = BoolToIntConverter(value);
                OnPropertyChanged(nameof(Sunday2));
            }
        }
    }
}

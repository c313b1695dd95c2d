/*
 * Backs a registration form over a RegisterModel. The person's and child's details, type of care,
 * city, organization and up to three locations are written straight into the wrapped entity, which
 * is the only storage. Each setter raises a change event only when the value differs by ordinal
 * comparison. The picker option lists also come from the entity: type and city lists are handed
 * out as the entity's own lists, while organization and location items are projected to their
 * Value strings.
 */
using Parents.SoldeDex.Communication.Common;
using Parents.SoldeDex.Communication.Models;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using SelviLia.Framework.Ui.ViewModel;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class RegisterEntityViewModel : BaseEntityViewModel<RegisterModel>
    {
        public RegisterEntityViewModel(RegisterModel entity = null) : base(entity) { }

        #region Properties

        /// <summary>
        /// Id follows the same compare, write and notify pattern as the string fields, using
        /// integer equality.
        /// </summary>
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

        /// <summary>
        /// These return the entity's own lists, so adding to them changes the model directly and
        /// raises no event here.
        /// </summary>
        public List<string> TypeItems => Entity.TypeItems;
        public List<string> CityItems => Entity.CityItems;

        /// <summary>
        /// Builds a new array of each item's Value on every read, so editing that array changes
        /// nothing in the entity. LINQ's Select throws if the entity's item list is null.
        /// </summary>
        public string[] OrganizationItems => Entity.OrganizationItems.Select(x => x.Value).ToArray();
        public string[] LocationItems => Entity.LocationItems.Select(x => x.Value).ToArray();

        public string FirstName
        {
            get => Entity.FirstName;
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and is written and announced. The same holds for every string setter below.
                if (string.Equals(FirstName, value, System.StringComparison.Ordinal))
                    return;
                Entity.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string Email
        {
            get => Entity.Email;
            set
            {
                if (string.Equals(Email, value, System.StringComparison.Ordinal))
                    return;
                Entity.Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Phone
        {
            get => Entity.Phone;
            set
            {
                if (string.Equals(Phone, value, System.StringComparison.Ordinal))
                    return;
                Entity.Phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public string ChildName
        {
            get => Entity.ChildName;
            set
            {
                if (string.Equals(ChildName, value, System.StringComparison.Ordinal))
                    return;
                Entity.ChildName = value;
                OnPropertyChanged(nameof(ChildName));
            }
        }

        public string TypeOfCare
        {
            get => Entity.TypeOfCare;
            set
            {
                if (string.Equals(TypeOfCare, value, System.StringComparison.Ordinal))
                    return;
                Entity.TypeOfCare = value;
                OnPropertyChanged(nameof(TypeOfCare));
            }
        }

        public string City
        {
            get => Entity.City;
            set
            {
                if (string.Equals(City, value, System.StringComparison.Ordinal))
                    return;
                Entity.City = value;
                OnPropertyChanged(nameof(City));
            }
        }

        public string Organization
        {
            get => Entity.Organization;
            set
            {
                if (string.Equals(Organization, value, System.StringComparison.Ordinal))
                    return;
                Entity.Organization = value;
                OnPropertyChanged(nameof(Organization));
            }
        }

        /// <summary>
        /// The three location choices are separate entity fields, and nothing here checks that they
        /// differ from one another.
        /// </summary>
        public string Location1
        {
            get => Entity.Location1;
            set
            {
                if (string.Equals(Location1, value, System.StringComparison.Ordinal))
                    return;
                Entity.Location1 = value;
                OnPropertyChanged(nameof(Location1));
            }
        }

        public string Location2
        {
            get => Entity.Location2;
            set
            {
                if (string.Equals(Location2, value, System.StringComparison.Ordinal))
                    return;
                Entity.Location2 = value;
                OnPropertyChanged(nameof(Location2));
            }
        }

        public string Location3
        {
            get => Entity.Location3;
            set
            {
                if (string.Equals(Location3, value, System.StringComparison.Ordinal))
                    return;
                Entity.Location3 = value;
                OnPropertyChanged(nameof(Location3));
            }
        }

        #endregion
    }
}

/*
 * Form for a new contact person: its fields become a ContactPersonEntityViewModel that
 * ContactPersonCreateSignal sends. The constructor sets the validation texts, loads the pick lists
 * from the managers and registers the listeners, so signal answers arrive even though OnInitialize
 * is not used. Every property setter goes through Set, which raises a change only for a new value.
 * On success the parent's contact persons are asked for again before the page closes; on failure
 * the error is shown, and IsBusy is cleared either way.
 */
namespace Parents.SoldeDex.ViewModels.ContactPersons
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using SelviLia.Framework.Extensibility;
    using SelviLia.Framework.Mobile.Signaling;
    using SelviLia.Framework.Mobile.Signaling.Attributes;
    using SelviLia.Framework.Ui.Commands;

    using SoldeDex.Managers;
    using SoldeDex.Services;
    using SoldeDex.Signals;

    using ViewModels.Entities;

    /// <summary>
    /// Form for a new contact person: the fields become a ContactPersonEntityViewModel that
    /// ContactPersonCreateSignal sends; on success the list is fetched again and the page closes.
    /// </summary>
    public class ContactPersonCreateViewModel : BaseMenuViewModel
    {
        /// <summary>
        /// Plain backing fields for the form; each is written only through Set, which decides
        /// whether a change is raised.
        /// </summary>
        private ValidationManager _validationManager;
        private string _photo;
        private string _initials;
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private string _gender;
        private string _birthdate;
        private string _role;
        private string _street;
        private string _houseNumber;
        private string _houseNumberAddition;
        private string _zipcode;
        private string _city;
        private string _email;
        private string _phone;
        private string _status;
        private bool _isEmergencyContact;
        private bool _canTakeBringChildren;

        public ContactPersonCreateViewModel() : base(AppResourcesService.Instance.GetValue("ContactPersonProfileTitle"))
        {
            // Each validator gets its error text from resources; the view decides which fields
            // each one checks.
            this.ValidationManager = new ValidationManager
            {
                EmptyStringValidator = { Error = AppResourcesService.Instance.GetValue("ValidationEmptyField") },
                EmailValidator = { Error = AppResourcesService.Instance.GetValue("ValidationEmail") },
                PhoneValidator = { Error = AppResourcesService.Instance.GetValue("ValidationPhone") }
            };

            var contactPersonManager = ServiceContainerManager.Default.Resolve<ContactPersonManager>();
            // The pick lists are taken once, at construction, and do not change while the form is
            // open.
            this.Genders = contactPersonManager.Genders;
            this.Statuses = contactPersonManager.Statuses;
            // Roles are shown by name only; the chosen name goes on as RoleName.
            this.Roles = contactPersonManager.Roles.Select(x => x.Name).ToList();
            this.Cities = ServiceContainerManager.Default.Resolve<ParentManager>().Cities;
            // Statuses must not be empty, since First throws on an empty list; the form starts
            // with the first status.
            this.Status = this.Statuses.First();

            // The page never initializes its view model, it only clears the listeners when it
            // disappears.
            this.SignalDispatcher.InitializeListeners(this);
        }

        /// <summary>
        /// Get-only, so these lists keep the values set in the constructor.
        /// </summary>
        public List<string> Genders { get; }

        public List<string> Statuses { get; }

        public List<string> Roles { get; }

        public List<string> Cities { get; }

        public ValidationManager ValidationManager
        {
            get => this._validationManager;
            set => this.Set(ref this._validationManager, value);
        }

        public string Photo
        {
            get => this._photo;
            set => this.Set(ref this._photo, value);
        }

        public string Initials
        {
            get => this._initials;
            set => this.Set(ref this._initials, value);
        }

        public string FirstName
        {
            get => this._firstName;
            set => this.Set(ref this._firstName, value);
        }

        public string MiddleName
        {
            get => this._middleName;
            set => this.Set(ref this._middleName, value);
        }

        public string LastName
        {
            get => this._lastName;
            set => this.Set(ref this._lastName, value);
        }

        public string Gender
        {
            get => this._gender;
            set => this.Set(ref this._gender, value);
        }

        public string Birthdate
        {
            get => this._birthdate;
            set => this.Set(ref this._birthdate, value);
        }

        public string Role
        {
            get => this._role;
            set => this.Set(ref this._role, value);
        }

        public string Street
        {
            get => this._street;
            set => this.Set(ref this._street, value);
        }

        public string HouseNumber
        {
            get => this._houseNumber;
            set => this.Set(ref this._houseNumber, value);
        }

        public string HouseNumberAddition
        {
            get => this._houseNumberAddition;
            set => this.Set(ref this._houseNumberAddition, value);
        }

        public string Zipcode
        {
            get => this._zipcode;
            set => this.Set(ref this._zipcode, value);
        }

        public string City
        {
            get => this._city;
            set => this.Set(ref this._city, value);
        }

        public string Email
        {
            get => this._email;
            set => this.Set(ref this._email, value);
        }

        public string Phone
        {
            get => this._phone;
            set => this.Set(ref this._phone, value);
        }

        public string Status
        {
            get => this._status;
            set => this.Set(ref this._status, value);
        }

        public bool IsEmergencyContact
        {
            get => this._isEmergencyContact;
            set => this.Set(ref this._isEmergencyContact, value);
        }

        public bool CanTakeBringChildren
        {
            get => this._canTakeBringChildren;
            set => this.Set(ref this._canTakeBringChildren, value);
        }

        public ICommand PhotoCommand => new DelegateCommand(this.OnPhoto, true);

        /// <summary>
        /// A new command object is made on every read of the property.
        /// </summary>
        public ICommand SaveCommand => new DelegateCommand(this.OnSave, true);

        private void Set<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Uses the type's default equality, so setting FirstName to "Ann" twice raises one
            // change event.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            // CallerMemberName fills in the calling property's name, so callers pass only the
            // field and value.
            this.OnPropertyChanged(propertyName);
        }

        private async void OnPhoto(object obj)
        {
            var result = await ServiceContainerManager.Default.Resolve<MediaManager>().ChoosePhoto();
            // A cancelled or empty choice keeps the current photo.
            if (!string.IsNullOrEmpty(result))
            {
                this.Photo = result;
            }
        }

        private void OnSave(object obj)
        {
            if (!this.ValidationManager.Validate())
            {
                // On failed validation nothing is sent and IsBusy stays false.
                return;
            }

            this.IsBusy = true;
            // Gender, role and status go over as their display texts, in the String and Name
            // properties.
            var contactPerson = new ContactPersonEntityViewModel
            {
                Photo = this.Photo,
                Initials = this.Initials,
                FirstName = this.FirstName,
                MiddleName = this.MiddleName,
                LastName = this.LastName,
                GenderString = this.Gender,
                Birthdate = this.Birthdate,
                RoleName = this.Role,
                Street = this.Street,
                HouseNumber = this.HouseNumber,
                HouseNumberAddition = this.HouseNumberAddition,
                Zipcode = this.Zipcode,
                City = this.City,
                Email = this.Email,
                Phone = this.Phone,
                StatusName = this.Status,
                IsEmergencyContact = this.IsEmergencyContact,
                CanTakeBringChildren = this.CanTakeBringChildren
            };
            // The result reaches the listeners below; IsBusy stays true until the Finalizer
            // listener runs.
            this.SignalDispatcher.SendSignal(new ContactPersonCreateSignal(contactPerson));
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void ContactPersonCreateSignalSuccess(ContactPersonCreateSignal signal)
        {
            // The list is fetched again for the parent's id before the page closes, so the list
            // page can show the new person.
            this.SignalDispatcher.SendSignal(new GetContactPersonsSignal(ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id));
            // Navigation is started without awaiting it.
            NavigationService.GetInstance().PopAsync();
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void ContactPersonCreateSignalFail(ContactPersonCreateSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void ContactPersonCreateSignalFinalizer(ContactPersonCreateSignal signal)
        {
            // Runs after either outcome, so the form is usable again after an error.
            this.IsBusy = false;
        }
    }
}

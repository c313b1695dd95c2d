/*
 * Backs the contact person detail page, which switches between a read-only profile mode and an
 * edit mode through IsProfileInfo and IsProfileUpdate. RefreshProfile copies the ContactPerson
 * entity into the bindable fields. OnSave validates them and copies them back before sending a
 * ContactPersonUpdateSignal, and OnCancel discards edits by refreshing again. Remove and update go
 * out as signals whose listeners, registered in OnInitialize and cleared in Dispose, toggle
 * IsBusy, reload the contact list and navigate. ContactPerson must be set before RefreshProfile,
 * OnSave or OnRemove run, since each dereferences it.
 */
namespace Parents.SoldeDex.ViewModels.ContactPersons
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using SelviLia.Framework.Extensibility;
    using SelviLia.Framework.Mobile.Signaling;
    using SelviLia.Framework.Mobile.Signaling.Attributes;
    using SelviLia.Framework.Ui.Commands;

    using SoldeDex;
    using SoldeDex.Interfaces;
    using SoldeDex.Managers;
    using SoldeDex.Services;
    using SoldeDex.Signals;

    using ViewModels.Entities;

    /// <summary>
    /// Each command property builds a new DelegateCommand on every read. Raising PropertyChanged
    /// with a command's name therefore makes a binding fetch a fresh instance, and the setters
    /// below use this to refresh SaveCommand, CancelCommand and the others.
    /// </summary>
    public class ContactPersonDetailViewModel : BaseMenuViewModel
    {
        #region Fields

        private ContactPersonEntityViewModel _contactPerson;

        /// <summary>
        /// Holds the validators configured in the constructor. OnSave gates on its Validate, and
        /// OnUpdate calls SetAllToTrue on it.
        /// </summary>
        private ValidationManager _validationManager;

        private string _phone;

        private string _city;

        /// <summary>
        /// Mirrors City after RefreshProfile. Unlike the other string fields, its setter has no
        /// equality guard.
        /// </summary>
        private string _selectedCity;

        private string _zipcode;

        private string _houseNumberAddition;

        private string _houseNumber;

        private string _street;

        private string _gender;

        private string _lastName;

        private string _middleName;

        private string _firstName;

        private string _initials;

        private string _photo;

        private string _fullName;

        private string _fullAddress;

        private string _role;

        private string _birthdate;

        private string _email;

        private string _status;

        /// <summary>
        /// These two flags select profile or edit mode. OnUpdate and OnCancel flip them together;
        /// both stay false until OnInitialize sets IsProfileInfo.
        /// </summary>
        private bool _isProfileInfo;

        private bool _isProfileUpdate;

        private bool _canTakeBringChildren;

        /// <summary>
        /// Option lists filled in OnInitialize and set to null in Dispose.
        /// </summary>
        private List<string> _genders;

        private List<string> _cities;

        private List<string> _statuses;

        private List<string> _roles;

        /// <summary>
        /// Main and second parents keep their stored status and CanTakeBringChildren on save, and
        /// they get a null Status in RefreshProfile.
        /// </summary>
        private bool _isMainParent;

        private bool _isSecondParent;

        private bool _isEmergencyContact;

        #endregion

        #region Constructors

        public ContactPersonDetailViewModel() : base(AppResourcesService.Instance.GetValue("ContactPersonProfileTitle"))
        {
            // The nested object initializers set Error on the validator instances the
            // ValidationManager already holds, rather than replacing those instances, so each
            // validator reports a localized message.
            this.ValidationManager = new ValidationManager
            {
                EmptyStringValidator =
                                            {
                                                Error =
                                                    AppResourcesService.Instance.GetValue(
                                                        "ValidationEmptyField")
                                            },
                EmailValidator = { Error = AppResourcesService.Instance.GetValue("ValidationEmail") },
                PhoneValidator = { Error = AppResourcesService.Instance.GetValue("ValidationPhone") }
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolved from the service container on every read rather than cached in a field.
        /// </summary>
        public ParentManager ParentManager => ServiceContainerManager.Default.Resolve<ParentManager>();

        public ContactPersonManager ContactPersonManager => ServiceContainerManager.Default.Resolve<ContactPersonManager>();

        public ContactPersonEntityViewModel ContactPerson
        {
            get => this._contactPerson;

            set
            {
                if (Equals(this._contactPerson, value))
                {
                    return;
                }

                this._contactPerson = value;
                // The command names are raised so that bindings re-read them and pick up new
                // command instances after the entity changes.
                this.OnPropertyChanged(nameof(this.RemoveCommand));
                this.OnPropertyChanged(nameof(this.CancelCommand));
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public ValidationManager ValidationManager
        {
            get => this._validationManager;

            set
            {
                if (Equals(this._validationManager, value))
                {
                    return;
                }

                this._validationManager = value;
                this.OnPropertyChanged(nameof(this.UpdateCommand));
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public bool IsProfileInfo
        {
            get => this._isProfileInfo;

            set
            {
                if (this._isProfileInfo == value)
                {
                    return;
                }

                this._isProfileInfo = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsProfileUpdate
        {
            get => this._isProfileUpdate;
            set
            {
                if (this._isProfileUpdate == value)
                {
                    return;
                } 

                this._isProfileUpdate = value;
                this.OnPropertyChanged();
            }
        }

        public string Photo
        {
            get => this._photo;

            set
            {
                // The ordinal comparison skips notification when the value is unchanged, including
                // when both values are null.
                if (string.Equals(this._photo, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._photo = value;
                // Each editable field also raises SaveCommand so that the save button's binding
                // re-reads it after any edit.
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Initials
        {
            get => this._initials;

            set
            {
                if (string.Equals(this._initials, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._initials = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string FirstName
        {
            get => this._firstName;

            set
            {
                if (string.Equals(this._firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._firstName = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string MiddleName
        {
            get => this._middleName;
            set
            {
                if (string.Equals(this._middleName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._middleName = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string LastName
        {
            get => this._lastName;

            set
            {
                if (string.Equals(this._lastName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._lastName = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// FullName and FullAddress are display-only. They are set from the entity in
        /// RefreshProfile, do not raise SaveCommand and are not copied back in OnSave.
        /// </summary>
        public string FullName
        {
            get => this._fullName;

            set
            {
                if (string.Equals(this._fullName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._fullName = value;
                this.OnPropertyChanged();
            }
        }

        public string Role
        {
            get => this._role;

            set
            {
                if (string.Equals(this._role, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._role = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Birthdate
        {
            get => this._birthdate;

            set
            {
                if (string.Equals(this._birthdate, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._birthdate = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Gender
        {
            get => this._gender;

            set
            {
                if (string.Equals(this._gender, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._gender = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Street
        {
            get => this._street;

            set
            {
                if (string.Equals(this._street, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._street = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string HouseNumber
        {
            get => this._houseNumber;

            set
            {
                if (string.Equals(this._houseNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._houseNumber = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string HouseNumberAddition
        {
            get => this._houseNumberAddition;

            set
            {
                if (string.Equals(this._houseNumberAddition, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._houseNumberAddition = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Zipcode
        {
            get => this._zipcode;

            set
            {
                if (string.Equals(this._zipcode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zipcode = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string City
        {
            get => this._city;

            set
            {
                if (string.Equals(this._city, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._city = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The city chosen from the suggestions; the saved city counts as chosen.
        /// </summary>
        public string SelectedCity
        {
            get => this._selectedCity;

            set
            {
                // Without an equality check, assigning the same value still raises
                // PropertyChanged.
                this._selectedCity = value;
                this.OnPropertyChanged();
            }
        }

        public string FullAddress
        {
            get => this._fullAddress;

            set
            {
                if (string.Equals(this._fullAddress, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._fullAddress = value;
                this.OnPropertyChanged();
            }
        }

        public string Email
        {
            get => this._email;

            set
            {
                if (string.Equals(this._email, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._email = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Phone
        {
            get => this._phone;
            
            set
            {
                if (string.Equals(this._phone, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._phone = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public bool CanTakeBringChildren
        {
            get => this._canTakeBringChildren;
            set
            {
                if (this._canTakeBringChildren == value)
                {
                    return;
                }

                this._canTakeBringChildren = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public string Status
        {
            get => this._status;
            set
            {
                if (string.Equals(this._status, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._status = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        public List<string> Genders
        {
            get => this._genders; 
            set
            {
                // Equals on List<string> compares references, so a new list with the same items
                // still replaces the old one and notifies.
                if (Equals(this.Genders, value))
                {
                    return;
                } 

                this._genders = value;
                this.OnPropertyChanged();
            }
        }

        public List<string> Cities
        {
            get => this._cities;

            set
            {
                if (Equals(this.Cities, value))
                {
                    return;
                } 

                this._cities = value;
                this.OnPropertyChanged();
            }
        }

        public List<string> Roles
        {
            get => this._roles; 
            set
            {
                if (Equals(this.Roles, value))
                {
                    return;
                }

                this._roles = value;
                this.OnPropertyChanged();
            }
        }

        public List<string> Statuses
        {
            get => this._statuses; 
            set
            {
                if (Equals(this.Statuses, value))
                {
                    return;
                }

                this._statuses = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsMainParent
        {
            get => this._isMainParent; 
            set
            {
                if (this._isMainParent == value)
                {
                    return;
                }

                this._isMainParent = value;
                this.OnPropertyChanged(nameof(this.CancelCommand));
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
                // IsUpdateEnabled is computed from both parent flags, so each parent-flag setter
                // raises it by name.
                this.OnPropertyChanged(nameof(this.IsUpdateEnabled));
            }
        }

        public bool IsSecondParent
        {
            get => this._isSecondParent;
            set
            {
                if (this._isSecondParent == value)
                {
                    return;
                }

                this._isSecondParent = value;
                this.OnPropertyChanged(nameof(this.CancelCommand));
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(this.IsUpdateEnabled));
            }
        }

        public bool IsEmergencyContact
        {
            get => this._isEmergencyContact;
            set
            {
                if (this._isEmergencyContact == value)
                {
                    return;
                }

                this._isEmergencyContact = value;
                this.OnPropertyChanged(nameof(this.SaveCommand));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only for contacts that are neither main nor second parent; for example,
        /// IsMainParent true gives false.
        /// </summary>
        public bool IsUpdateEnabled => !this.IsMainParent && !this.IsSecondParent;

        #endregion

        #region Commands

        public ICommand UpdateCommand => new DelegateCommand(this.OnUpdate, false);
        public ICommand RemoveCommand => new DelegateCommand(this.OnRemove, false);
        public ICommand PhotoCommand => new DelegateCommand(this.OnPhoto, true);
        public ICommand CancelCommand => new DelegateCommand(this.OnCancel, true);
        public ICommand SaveCommand => new DelegateCommand(this.OnSave, true);
        #endregion

        #region Methods

        /// <summary>
        /// Fills the pickers, registers this instance with SignalDispatcher and starts in profile
        /// mode. Roles is projected to names, giving a new list on each call.
        /// </summary>
        public void OnInitialize()
        {
            this.Genders = this.ContactPersonManager.Genders;
            this.Cities = this.ParentManager.Cities;
            this.Statuses = this.ContactPersonManager.Statuses;
            this.Roles = this.ContactPersonManager.Roles.Select(x => x.Name).ToList();

            // Paired with ClearListeners(this) in Dispose.
            this.SignalDispatcher.InitializeListeners(this);
            this.IsProfileInfo = true;
            this.IsBusy = false;
        }

        /// <summary>
        /// Unregisters this instance from SignalDispatcher and drops the option lists. Setting each
        /// list to null also raises PropertyChanged for it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.SignalDispatcher.ClearListeners(this);
            this.Genders = null;
            this.Cities = null;
            this.Statuses = null;
            this.Roles = null;
        }

        /// <summary>
        /// Enters edit mode. Field values are not reloaded here; they are whatever RefreshProfile
        /// last copied from the entity.
        /// </summary>
        private void OnUpdate(object obj)
        {
            this.ValidationManager.SetAllToTrue();
            this.IsProfileInfo = false;
            this.IsProfileUpdate = true;
        }

        /// <summary>
        /// Sends the removal with the parent profile's id and this contact's id. The
        /// RemoveContactPersonSignal listeners below set IsBusy, reload the list and pop the page.
        /// </summary>
        private void OnRemove(object obj)
        {
            this.SignalDispatcher.SendSignal(new RemoveContactPersonSignal(ParentManager.ParentProfile.Id, this.ContactPerson.Id));
        }

        /// <summary>
        /// Acts only in edit mode. The chosen entry, take photo or choose from gallery, is passed
        /// unchanged to MediaManager.SelectPhoto.
        /// </summary>
        private async void OnPhoto(object obj)
        {
            if (!this.IsProfileUpdate)
            {
                return;
            }

            var photoAction = new[] { MediaManager.MediaTakePhoto, MediaManager.MediaChooseFromGallery };
            var action = await ViewManager.ShowAlertDisplayActionSheet(null, AppResourcesService.Instance.GetValue("Cancel"), null, photoAction);

            // A null action and the Cancel label both stop here without touching Photo.
            if (action == null || string.Equals(action, AppResourcesService.Instance.GetValue("Cancel")))
            {
                return;
            }

            var result = await ServiceContainerManager.Default.Resolve<MediaManager>().SelectPhoto(action);

            // A null or empty result keeps the current photo.
            if (!string.IsNullOrEmpty(result))
            {
                this.Photo = result;
            }
        }

        /// <summary>
        /// Leaves edit mode and overwrites every editable field from ContactPerson, discarding
        /// unsaved changes. It also runs after a successful update to return to profile mode with
        /// the saved values.
        /// </summary>
        private void OnCancel(object obj)
        {
            this.IsProfileUpdate = false;
            this.IsProfileInfo = true;
            this.RefreshProfile();
        }

        /// <summary>
        /// Returns when validation fails, before IsBusy is set. Otherwise it copies the fields into
        /// the entity in place and sends ContactPersonUpdateSignal carrying that same entity; the
        /// update signal's Finalizer listener clears IsBusy.
        /// </summary>
        private void OnSave(object obj)
        {
            if (!this.ValidationManager.Validate())
            {
                return;
            }

            this.IsBusy = true;

            this.ContactPerson.Initials = this.Initials;
            this.ContactPerson.FirstName = this.FirstName;
            this.ContactPerson.MiddleName = this.MiddleName;
            this.ContactPerson.LastName = this.LastName;
            this.ContactPerson.GenderString = this.Gender;
            this.ContactPerson.RoleName = this.Role;
            this.ContactPerson.Street = this.Street;
            this.ContactPerson.HouseNumber = this.HouseNumber;
            this.ContactPerson.HouseNumberAddition = this.HouseNumberAddition;
            this.ContactPerson.Zipcode = this.Zipcode;
            this.ContactPerson.City = this.City;
            this.ContactPerson.Email = this.Email;
            this.ContactPerson.Phone = this.Phone;
            // For main or second parents the entity keeps its own status and CanTakeBringChildren,
            // because RefreshProfile does not load those into the form for them. For example, with
            // IsMainParent true, StatusName stays as it was even though Status is null.
            this.ContactPerson.StatusName = this.IsMainParent || this.IsSecondParent
                ? this.ContactPerson.StatusName
                : this.Status;
            this.ContactPerson.CanTakeBringChildren = this.IsMainParent || this.IsSecondParent ? this.ContactPerson.CanTakeBringChildren : this.CanTakeBringChildren;
            this.ContactPerson.Photo = this.Photo;
            this.ContactPerson.Birthdate = this.Birthdate;
            this.ContactPerson.IsEmergencyContact = this.IsEmergencyContact;

            this.SignalDispatcher.SendSignal(new ContactPersonUpdateSignal(this.ContactPerson));
        }

        /// <summary>
        /// Public so that callers can load the form after setting ContactPerson. It reads every
        /// field from the entity, so ContactPerson must be non-null.
        /// </summary>
        public void RefreshProfile()
        {
            this.Photo = this.ContactPerson.Photo;
            this.Initials = this.ContactPerson.Initials;
            this.FirstName = this.ContactPerson.FirstName;
            this.MiddleName = this.ContactPerson.MiddleName;
            this.LastName = this.ContactPerson.LastName;
            this.Gender = this.ContactPerson.GenderString;
            this.Birthdate = this.ContactPerson.Birthdate;
            this.Role = this.ContactPerson.RoleName;
            this.Street = this.ContactPerson.Street;
            this.HouseNumber = this.ContactPerson.HouseNumber;
            this.HouseNumberAddition = this.ContactPerson.HouseNumberAddition;
            this.Zipcode = this.ContactPerson.Zipcode;
            this.City = this.ContactPerson.City;
            this.SelectedCity = this.City;
            this.Email = this.ContactPerson.Email;
            this.Phone = this.ContactPerson.Phone;
            this.FullName = this.ContactPerson.FullName;
            this.FullAddress = this.ContactPerson.FullAddress;
            // The parent flags are set before the checks below because those checks read them.
            this.IsMainParent = this.ContactPerson.IsMainParent;
            this.IsSecondParent = this.ContactPerson.IsSecondParent;
            this.IsEmergencyContact = this.ContactPerson.IsEmergencyContact;

            // For parents, CanTakeBringChildren is not loaded and keeps whatever value the field
            // already had.
            if (!this.IsMainParent && !this.IsSecondParent)
            {
                this.CanTakeBringChildren = this.ContactPerson.CanTakeBringChildren;
            }

            // Parents get a null Status; any other contact gets the entity's StatusName.
            this.Status = this.IsMainParent || this.IsSecondParent ? null : this.ContactPerson.StatusName;
        }
        #endregion

        #region Signals
        #region RemoveContactPersonSignal

        /// <summary>
        /// The BeforeSignal and Finalizer pair brackets the remove request with IsBusy, whatever
        /// its outcome.
        /// </summary>
        [SignalListener(ExecutionStage.BeforeSignal)]
        private void RemoveContactPersonBeforeSignal(RemoveContactPersonSignal signal)
        {
            this.IsBusy = true;
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void RemoveContactPersonSuccessSignal(RemoveContactPersonSignal signal)
        {
            // On success the list is requested again for the same parent so the list page shows
            // the change, and then this page is popped; PopAsync is not awaited.
            this.SignalDispatcher.SendSignal(new GetContactPersonsSignal(this.ParentManager.ParentProfile.Id));
            NavigationService.GetInstance().PopAsync();
        }

        /// <summary>
        /// Failure has an empty handler; the Finalizer still clears IsBusy.
        /// </summary>
        [SignalListener(ExecutionStage.OnFail)]
        private void RemoveContactPersonSignalFail(RemoveContactPersonSignal signal)
        {
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void RemoveContactPersonFinalizerSignal(RemoveContactPersonSignal signal)
        {
            this.IsBusy = false;
        }

        #endregion

        #region ContactPersonUpdateSignal

        /// <summary>
        /// After a successful update the list is requested again and an alert is shown. The action
        /// passed with the alert calls OnCancel(null), which returns to profile mode and reloads
        /// the form from the updated entity.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void ContactPersonProfileUpdateSignalSuccess(ContactPersonUpdateSignal signal)
        {
            this.SignalDispatcher.SendSignal(new GetContactPersonsSignal(this.ParentManager.ParentProfile.Id));
            ViewManager.ShowAlertThenExecuteAction(
                string.Empty,
                AppResourcesService.Instance.GetValue("ContactPersonUpdateSuccess"),
                AppResourcesService.Instance.GetValue("Ok"),
                    () => this.OnCancel(null));
        }

        /// <summary>
        /// On failure the page stays in edit mode with the user's values and shows the error for
        /// the signal.
        /// </summary>
        [SignalListener(ExecutionStage.OnFail)]
        private void ContactPersonProfileUpdateSignalOnFail(ContactPersonUpdateSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        /// <summary>
        /// Clears the IsBusy that OnSave set.
        /// </summary>
        [SignalListener(ExecutionStage.Finalizer)]
        private void ContactPersonProfileUpdateSignalFinalizer(ContactPersonUpdateSignal signal)
        {
            this.IsBusy = false;
        }
        #endregion
        #endregion
    }
}

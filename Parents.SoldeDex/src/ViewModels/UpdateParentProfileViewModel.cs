/*
 * Backs the screen where parents edit their own profile. On construction it sets up field
 * validation, loads the choice lists and copies every field of ParentManager.ParentProfile into
 * its own string properties, so edits stay local until they are saved. Saving validates the
 * fields, builds a new UserEntityViewModel from those properties and sends it as a
 * ParentProfileUpdateSignal. The listener methods then either confirm success and then reload and
 * go back, or show the error, and a final stage clears the busy flag. Cancelling discards the
 * edits by reloading from the manager and navigating back.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.ViewModels.Entities;
using SelviLia.Framework.Extensibility;

namespace Parents.SoldeDex.ViewModels
{
    public class UpdateParentProfileViewModel : BaseMenuViewModel
    {
        #region Private Fields

        /// <summary>
        /// The profile as loaded from ParentManager; its Id is reused on save, while the edited
        /// values live in the separate fields below.
        /// </summary>
        private UserEntityViewModel _parentProfile;
        private ValidationManager _validationManager;

        private string _socialSecurityNumber;
        private string _emergencyPhone;
        private string _phone;
        private string _mobilePhone;
        private string _city;
        /// <summary>
        /// Kept apart from _city: RefreshProfile seeds it from City, and OnSave sends City, not
        /// this value.
        /// </summary>
        private string _selectedCity;
        private string _zipcode;
        private string _houseNumberAddition;
        private string _houseNumber;
        private string _street;
        private string _nationality;
        private string _gender;
        private string _birthday;
        private string _lastName;
        private string _middleName;
        private string _firstName;
        private string _initials;
        private string _photoPath;
        private string _fullName;
        private string _fullAddress;
        private string _password;
        private string _salutation;

        /// <summary>
        /// Option lists supplied by ParentManager in OnInitialize; Dispose sets three of them back
        /// to null.
        /// </summary>
        private List<string> _genders;
        private List<string> _cities;
        private List<string> _nationalities;
        private List<string> _salutations;

        #endregion

        #region Public Properties

        public UserEntityViewModel ParentProfile
        {
            get
            {
                return _parentProfile;
            }
            set
            {
                if (Equals(_parentProfile, value))
                {
                    return;
                }
                _parentProfile = value;
                // The command getters build a new DelegateCommand on every read, so raising their
                // names makes bindings fetch fresh instances.
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged(nameof(CancelCommand));
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (string.Equals(_password, value))
                {
                    return;
                }
                _password = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// OnSave calls Validate() on this manager before doing anything else, and replacing the
        /// manager re-raises SaveCommand as well.
        /// </summary>
        public ValidationManager ValidationManager
        {
            get
            {
                return _validationManager;
            }
            set
            {
                if (Equals(_validationManager, value))
                {
                    return;
                }
                _validationManager = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string PhotoPath
        {
            get
            {
                return _photoPath;
            }
            set
            {
                // The comparison is ordinal and handles null, so assigning the same text raises
                // nothing, while a real change raises SaveCommand and then this property; every
                // editable text field here follows the same pattern.
                if (string.Equals(_photoPath, value))
                {
                    return;
                }
                _photoPath = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string Initials
        {
            get
            {
                return _initials;
            }
            set
            {
                if (string.Equals(_initials, value))
                {
                    return;
                }
                _initials = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                if (string.Equals(_firstName, value))
                {
                    return;
                }
                _firstName = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string MiddleName
        {
            get
            {
                return _middleName;
            }
            set
            {
                if (string.Equals(_middleName, value))
                {
                    return;
                }
                _middleName = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (string.Equals(_lastName, value))
                {
                    return;
                }
                _lastName = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string Gender
        {
            get
            {
                return _gender;
            }
            set
            {
                if (string.Equals(_gender, value))
                {
                    return;
                }
                _gender = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Held as text and copied to and from the profile's Birthdate unchanged; no date parsing
        /// happens in this class.
        /// </summary>
        public string Birthday
        {
            get
            {
                return _birthday;
            }
            set
            {
                if (string.Equals(_birthday, value))
                {
                    return;
                }
                _birthday = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string Nationality
        {
            get
            {
                return _nationality;
            }
            set
            {
                if (string.Equals(_nationality, value))
                {
                    return;
                }
                _nationality = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string Street
        {
            get
            {
                return _street;
            }
            set
            {
                if (string.Equals(_street, value))
                {
                    return;
                }
                _street = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string HouseNumber
        {
            get
            {
                return _houseNumber;
            }
            set
            {
                if (string.Equals(_houseNumber, value))
                {
                    return;
                }
                _houseNumber = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string HouseNumberAddition
        {
            get
            {
                return _houseNumberAddition;
            }
            set
            {
                if (string.Equals(_houseNumberAddition, value))
                {
                    return;
                }
                _houseNumberAddition = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string Zipcode
        {
            get
            {
                return _zipcode;
            }
            set
            {
                if (string.Equals(_zipcode, value))
                {
                    return;
                }
                _zipcode = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                if (string.Equals(_city, value))
                {
                    return;
                }
                _city = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The city chosen from the suggestions; the saved city counts as chosen.
        /// </summary>
        public string SelectedCity
        {
            get
            {
                return _selectedCity;
            }
            set
            {
                // There is no equality check here, so every assignment raises PropertyChanged even
                // when the value is the same, and SaveCommand is not raised.
                _selectedCity = value;
                OnPropertyChanged();
            }
        }

        public string MobilePhone
        {
            get
            {
                return _mobilePhone;
            }
            set
            {
                if (string.Equals(_mobilePhone, value))
                {
                    return;
                }
                _mobilePhone = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                if (string.Equals(_phone, value))
                {
                    return;
                }
                _phone = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string EmergencyPhone
        {
            get
            {
                return _emergencyPhone;
            }
            set
            {
                if (string.Equals(_emergencyPhone, value))
                {
                    return;
                }
                _emergencyPhone = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public string SocialSecurityNumber
        {
            get
            {
                return _socialSecurityNumber;
            }
            set
            {
                if (string.Equals(_socialSecurityNumber, value))
                {
                    return;
                }
                _socialSecurityNumber = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// FullName and FullAddress are display-only: RefreshProfile fills them, OnSave does not
        /// send them, and they raise no SaveCommand change.
        /// </summary>
        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                if (string.Equals(_fullName, value))
                {
                    return;
                }
                _fullName = value;
                OnPropertyChanged();
            }
        }

        public string FullAddress
        {
            get
            {
                return _fullAddress;
            }
            set
            {
                if (string.Equals(_fullAddress, value))
                {
                    return;
                }
                _fullAddress = value;
                OnPropertyChanged();
            }
        }

        public List<string> Genders
        {
            get
            {
                return _genders;
            }
            set
            {
                // Equals compares list references, so a new list with the same items still
                // replaces the old one and notifies.
                if (Equals(Genders, value))
                {
                    return;
                }
                _genders = value;
                OnPropertyChanged();
            }
        }

        public List<string> Cities
        {
            get
            {
                return _cities;
            }
            set
            {
                if (Equals(Cities, value))
                {
                    return;
                }
                _cities = value;
                OnPropertyChanged();
            }
        }

        public List<string> Nationalities
        {
            get
            {
                return _nationalities;
            }
            set
            {
                if (Equals(Nationalities, value))
                {
                    return;
                }
                _nationalities = value;
                OnPropertyChanged();
            }
        }

        public string Salutation
        {
            get
            {
                return _salutation;
            }
            set
            {
                if (string.Equals(_salutation, value))
                {
                    return;
                }
                _salutation = value;
                OnPropertyChanged(nameof(SaveCommand));
                OnPropertyChanged();
            }
        }

        public List<string> Salutations
        {
            get
            {
                return _salutations;
            }
            set
            {
                if (Equals(Salutations, value))
                {
                    return;
                }
                _salutations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resolved from the service container on every read rather than stored.
        /// </summary>
        public ParentManager ParentManager => ServiceContainerManager.Default.Resolve<ParentManager>();
        /// <summary>
        /// Each read returns a new command object bound to the matching handler below.
        /// </summary>
        public ICommand PhotoCommand => new DelegateCommand(OnPhoto);
        public ICommand SaveCommand => new DelegateCommand(OnSave);
        public ICommand CancelCommand => new DelegateCommand(OnCancel);

        #endregion

        #region Constructors

        /// <summary>
        /// The same localized screen title is passed as both base constructor arguments.
        /// </summary>
        public UpdateParentProfileViewModel() : base(AppResourcesService.Instance.GetValue("ParentProfileUpdate"), AppResourcesService.Instance.GetValue("ParentProfileUpdate"))
        {
            // The nested initializers set Error on validator objects that ValidationManager
            // already holds rather than creating new ones, so those members must be non-null after
            // its constructor; the manager is assigned before OnInitialize loads any field.
            ValidationManager = new ValidationManager
            {
                EmptyStringValidator =
                {
                    Error = AppResourcesService.Instance.GetValue("ValidationEmptyField")
                },
                PhoneValidator =
                {
                    Error = AppResourcesService.Instance.GetValue("ValidationPhone")
                }
            };
            OnInitialize();
        }

        #endregion

        #region Methods

        public void OnInitialize()
        {
            // The choice lists are assigned before RefreshProfile fills in the selected values.
            Genders = ParentManager.Genders;
            Cities = ParentManager.Cities;
            Nationalities = ParentManager.Nationalities;
            Salutations = ParentManager.Salutations;

            // Listeners are registered before any save can send a signal, and Dispose removes them
            // again.
            SignalDispatcher.InitializeListeners(this);
            RefreshProfile();
            // The screen ends up not busy once loading has finished.
            IsBusy = false;
        }

        public override void Dispose()
        {
            // After the base disposal, the listeners are cleared and the Genders, Cities and
            // Nationalities lists are dropped.
            base.Dispose();
            SignalDispatcher.ClearListeners(this);
            Genders = null;
            Cities = null;
            Nationalities = null;
        }

        private async void OnPhoto(object obj)
        {
            // Offers the take-photo and choose-from-gallery options with a localized Cancel
            // button; the label the user picks is passed on to SelectPhoto as is.
            var action = await ViewManager.ShowAlertDisplayActionSheet(null, AppResourcesService.Instance.GetValue("Cancel"), null, MediaManager.MediaTakePhoto, MediaManager.MediaChooseFromGallery);
            // A dismissed sheet (null) or the Cancel label leaves the photo unchanged.
            if (action == null || string.Equals(action, AppResourcesService.Instance.GetValue("Cancel")))
            {
                return;
            }
            var path = await ServiceContainerManager.Default.Resolve<MediaManager>().SelectPhoto(action);
            // A null or empty path keeps the current photo.
            if (!string.IsNullOrEmpty(path))
            {
                PhotoPath = path;
            }
        }

        private void OnSave(object obj)
        {
            // Invalid input stops here before the busy flag is set, so no signal is sent and
            // nothing needs resetting.
            if (!ValidationManager.Validate())
            {
                return;
            }

            // Cleared again only by the Finalizer-stage listener for the update signal.
            IsBusy = true;

            // A new view model is built instead of editing ParentProfile, so the loaded profile is
            // left untouched; Id comes from the loaded profile and everything else from the edited
            // fields, with City (not SelectedCity) sent as the city and PhotoPath as Photo.
            var userModel = new UserEntityViewModel
            {
                Id = ParentProfile.Id,
                Initials = Initials,
                FirstName = FirstName,
                MiddleName = MiddleName,
                LastName = LastName,
                GenderString = Gender,
                Birthdate = Birthday,
                Nationality = Nationality,
                Street = Street,
                HouseNumber = HouseNumber,
                HouseNumberAddition = HouseNumberAddition,
                Zipcode = Zipcode,
                City = City,
                MobilePhone = MobilePhone,
                Phone = Phone,
                EmergencyPhone = EmergencyPhone,
                SocialSecurityNumber = SocialSecurityNumber,
                Photo = PhotoPath,
                Salutation = Salutation
            };

            // The result is handled in the signal listener methods below, not in this method.
            SignalDispatcher.SendSignal(new ParentProfileUpdateSignal(userModel));
        }

        private void OnCancel(object obj)
        {
            // Reloading from ParentManager.ParentProfile throws away unsaved edits before the
            // screen is left.
            RefreshProfile();
            NavigationService.GetInstance().SendBackButtonPressed();
        }

        private void RefreshProfile()
        {
            // This must come first, because every line below reads through ParentProfile.
            ParentProfile = ParentManager.ParentProfile;
            Initials = ParentProfile.Initials;
            FirstName = ParentProfile.FirstName;
            MiddleName = ParentProfile.MiddleName;
            LastName = ParentProfile.LastName;
            Gender = ParentProfile.GenderString;
            Birthday = ParentProfile.Birthdate;
            Nationality = ParentProfile.Nationality;
            Street = ParentProfile.Street;
            HouseNumber = ParentProfile.HouseNumber;
            HouseNumberAddition = ParentProfile.HouseNumberAddition;
            Zipcode = ParentProfile.Zipcode;
            City = ParentProfile.City;
            SelectedCity = City;
            MobilePhone = ParentProfile.MobilePhone;
            Phone = ParentProfile.Phone;
            EmergencyPhone = ParentProfile.EmergencyPhone;
            SocialSecurityNumber = ParentProfile.SocialSecurityNumber;
            PhotoPath = ParentProfile.Photo;
            FullName = ParentProfile.FullName;
            FullAddress = ParentProfile.FullAddress;
            Salutation = ParentProfile.Salutation;
        }

        #endregion

        #region SignalListeners

        /// <summary>
        /// The attribute's stage decides when each of these three listeners runs for a
        /// ParentProfileUpdateSignal.
        /// </summary>
        [SignalListener(ExecutionStage.Success)]
        // ReSharper disable once UnusedMember.Local
        private void ParentProfileUpdateSignalSuccess(ParentProfileUpdateSignal signal)
        {
            // The screen is left only after the user confirms the alert; OnCancel then reloads the
            // fields and navigates back.
            ViewManager.ShowAlertThenExecuteAction(string.Empty, AppResourcesService.Instance.GetValue("ParentProfileUpdateSuccess"),AppResourcesService.Instance.GetValue("Ok"),
                () =>
                {
                    OnCancel(null);
                });
        }

        [SignalListener(ExecutionStage.Fail)]
        // ReSharper disable once UnusedMember.Local
        private void ParentProfileUpdateSignalOnFail(ParentProfileUpdateSignal signal)
        {
            // The error display is started without being awaited; the busy flag is cleared
            // separately by the Finalizer-stage listener.
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        // ReSharper disable once UnusedMember.Local
        private void ParentProfileUpdateSignalFinalizer(ParentProfileUpdateSignal signal)
        {
            // Pairs with the IsBusy = true set in OnSave.
            IsBusy = false;
        }

        #endregion
    }
}

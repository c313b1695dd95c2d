/*
 * Edits a child's profile. OnInitialize copies the child's fields and the supplied school, level
 * and class lists into editable properties, and Save sends an edited copy in a
 * ChildProfileUpdateSignal. The school pickers cascade: choosing a city requests its schools, a
 * school its levels and a level its classes, and each change clears the choices and lists below
 * it. While OnInitialize fills the form, _isFilling stops these setters from clearing or
 * requesting anything. On a successful update, the profile page is refreshed with the returned
 * child and the current lists, and then this page is popped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// Edits a child's profile. The school is chosen in steps: the city of the school gives its
    /// schools, a school its levels and a level its classes, each list loaded from the server when
    /// the step before it is chosen.
    /// </summary>
    public class UpdateChildProfileViewModel : BaseViewModel
    {
        #region Private Fields

        private ValidationManager _validationManager;
        private ChildEntityViewModel _child;
        /// <summary>
        /// Must be set before OnInitialize, which copies it into Schools.
        /// </summary>
        private List<IdNameModel<int?>> _allSchools;
        private List<IdNameModel<int?>> _schools;
        private List<IdNameModel<string>> _schoolCities;
        /// <summary>
        /// Levels and Classes must also be set before OnInitialize for the child's level and class
        /// to be found and selected.
        /// </summary>
        private List<IdNameModel<int?>> _levels;
        private List<IdNameModel<int?>> _classes;
        private IdNameModel<string> _selectedSchoolCity;
        private IdNameModel<int?> _selectedSchool;
        private IdNameModel<int?> _selectedLevel;
        private IdNameModel<int?> _selectedClass;
        private string _photo;
        private string _initials;
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private bool _photoPermission;
        private string _socialSecurityNumber;
        private string _gender;
        private string _birthday;
        // While the profile is being filled in, choosing its school loads nothing.
        private bool _isFilling;

        #endregion

        #region Constructor

        /// <summary>
        /// OnInitialize is not run here because it reads Child, so Child and the lists must be set
        /// first and OnInitialize called after.
        /// </summary>
        public UpdateChildProfileViewModel() : base(string.Empty)
        {
            ValidationManager = new ValidationManager();
        }

        #endregion

        #region Public Properties

        public ValidationManager ValidationManager
        {
            get => _validationManager;
            set
            {
                _validationManager = value;
                OnPropertyChanged(nameof(ValidationManager));
            }
        }

        public ChildEntityViewModel Child
        {
            get => _child;
            set
            {
                _child = value;
                OnPropertyChanged(nameof(Child));
            }
        }

        /// <summary>
        /// The schools that came with the child; Schools shows them until a city is chosen.
        /// </summary>
        public List<IdNameModel<int?>> AllSchools
        {
            get => _allSchools;
            set
            {
                _allSchools = value;
                OnPropertyChanged(nameof(AllSchools));
            }
        }

        public List<IdNameModel<int?>> Schools
        {
            get => _schools;
            set
            {
                _schools = value;
                OnPropertyChanged(nameof(Schools));
            }
        }

        public List<IdNameModel<string>> SchoolCities
        {
            get => _schoolCities;
            set
            {
                _schoolCities = value;
                OnPropertyChanged(nameof(SchoolCities));
            }
        }

        public List<IdNameModel<int?>> Levels
        {
            get => _levels;
            set
            {
                _levels = value;
                OnPropertyChanged(nameof(Levels));
            }
        }

        public List<IdNameModel<int?>> Classes
        {
            get => _classes;
            set
            {
                _classes = value;
                OnPropertyChanged(nameof(Classes));
            }
        }

        public IdNameModel<string> SelectedSchoolCity
        {
            get => _selectedSchoolCity;
            set
            {
                // Reassigning the same city returns early, so no second request is sent.
                if (Equals(_selectedSchoolCity, value))
                {
                    return;
                }

                _selectedSchoolCity = value;
                OnPropertyChanged(nameof(SelectedSchoolCity));
                // A null city requests nothing. The school list changes only when the reply
                // arrives.
                if (value != null && !_isFilling)
                {
                    SignalDispatcher.SendSignal(new GetSchoolsByCitySignal(value.Name));
                }
            }
        }

        public IdNameModel<int?> SelectedSchool
        {
            get => _selectedSchool;
            set
            {
                // The early return on an equal value also keeps the cascade from clearing levels
                // and classes when the same school is chosen again.
                if (Equals(_selectedSchool, value))
                {
                    return;
                }

                _selectedSchool = value;
                OnPropertyChanged(nameof(SelectedSchool));
                // While filling, clearing here would throw away the Levels and Classes that
                // OnInitialize still searches for the child's level and class.
                if (_isFilling)
                {
                    return;
                }

                // Another school has other levels and classes.
                SelectedLevel = null;
                Levels = null;
                Classes = null;
                // If there is no school, or the school has no id, the level list stays null and no
                // request is sent.
                if (value?.Id != null)
                {
                    SignalDispatcher.SendSignal(new GetLevelsBySchoolSignal(value.Id.Value));
                }
            }
        }

        public IdNameModel<int?> SelectedLevel
        {
            get => _selectedLevel;
            set
            {
                if (Equals(_selectedLevel, value))
                {
                    return;
                }

                _selectedLevel = value;
                OnPropertyChanged(nameof(SelectedLevel));
                if (_isFilling)
                {
                    return;
                }

                // Going through the SelectedClass setter makes the class picker rebind. A level
                // without an id requests nothing.
                SelectedClass = null;
                Classes = null;
                if (value?.Id != null)
                {
                    SignalDispatcher.SendSignal(new GetClassesByLevelSignal(value.Id.Value));
                }
            }
        }

        public IdNameModel<int?> SelectedClass
        {
            get => _selectedClass;
            set
            {
                // There is no equality check here, because this is the last step of the chain and
                // triggers nothing further.
                _selectedClass = value;
                OnPropertyChanged(nameof(SelectedClass));
            }
        }

        public string Photo
        {
            get => _photo;
            set
            {
                _photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        public string Initials
        {
            get => _initials;
            set
            {
                _initials = value;
                OnPropertyChanged(nameof(Initials));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string MiddleName
        {
            get => _middleName;
            set
            {
                _middleName = value;
                OnPropertyChanged(nameof(MiddleName));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public bool PhotoPermission
        {
            get => _photoPermission;
            set
            {
                _photoPermission = value;
                OnPropertyChanged(nameof(PhotoPermission));
            }
        }

        public string SocialSecurityNumber
        {
            get => _socialSecurityNumber;
            set
            {
                _socialSecurityNumber = value;
                OnPropertyChanged(nameof(SocialSecurityNumber));
            }
        }

        /// <summary>
        /// Resolved from the service container on every read.
        /// </summary>
        public List<string> Genders => ServiceContainerManager.Default.Resolve<ChilldManager>().Genders;

        public string Gender
        {
            get => _gender;
            set
            {
                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }

        public string Birthday
        {
            get => _birthday;
            set
            {
                _birthday = value;
                OnPropertyChanged(nameof(Birthday));
            }
        }

        public ICommand PhotoCommand => new DelegateCommand(OnPhoto);

        public ICommand SaveCommand => new DelegateCommand(OnSave);

        public ICommand CancelCommand => new DelegateCommand(o => NavigationService.GetInstance().PopAsync());

        #endregion

        #region Methods

        /// <summary>
        /// Fills the form from Child and the lists that came with it.
        /// </summary>
        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);

            // Set before the first assignment and cleared after the last selection, so none of the
            // selections below clears lists or sends requests.
            _isFilling = true;
            Photo = Child.Photo;
            Initials = Child.Initials;
            FirstName = Child.FirstName;
            MiddleName = Child.MiddleName;
            LastName = Child.LastName;
            PhotoPermission = Child.PhotoPermission;
            SocialSecurityNumber = Child.SocialSecurityNumber;
            Gender = Child.GenderString;
            Birthday = Child.Birthdate;
            // Until a city is chosen, the school picker shows the schools supplied with the child.
            Schools = AllSchools;
            // Clears the city. If it is already null, the equality check makes this a no-op, and
            // with _isFilling set no request is sent either way.
            SelectedSchoolCity = null;
            // Finds the school by id; for example, a Child.SchoolId of 7 selects the school with
            // Id 7. No match, or a null list, leaves the selection null, and the level and class
            // are looked up the same way.
            SelectedSchool = Schools?.FirstOrDefault(s => s.Id == Child.SchoolId);
            SelectedLevel = Levels?.FirstOrDefault(l => l.Id == Child.LevelId);
            SelectedClass = Classes?.FirstOrDefault(c => c.Id == Child.ClassId);
            _isFilling = false;
            IsBusy = false;
        }

        private async void OnPhoto(object obj)
        {
            var path = await ServiceContainerManager.Default.Resolve<MediaManager>().ChoosePhoto();
            // A null or empty path keeps the current photo.
            if (!string.IsNullOrEmpty(path))
            {
                Photo = path;
            }
        }

        private void OnSave(object obj)
        {
            if (!ValidationManager.Validate())
            {
                return;
            }

            IsBusy = true;

            // The edits go on a copy, so the profile keeps showing the child as the server has it
            // until the update comes back.
            var child = new UserEntityViewModel(new UserModel
            {
                Id = Child.Id,
                Initials = Initials,
                FirstName = FirstName,
                MiddleName = MiddleName,
                LastName = LastName,
                SocialSecurityNumber = SocialSecurityNumber,
                SchoolId = SelectedSchool?.Id,
                LevelId = SelectedLevel?.Id,
                ClassId = SelectedClass?.Id,
                Gender = ChildEntityViewModel.GenderValue(Gender),
                PhotoPermission = PhotoPermission ? "1" : "0",
                UserPhoto = Photo
            })
            {
                // Birthdate is set on the wrapper rather than on UserModel. PhotoPermission goes
                // as "1" or "0", Gender is converted through GenderValue, and an unselected
                // school, level or class goes as a null id.
                Birthdate = Birthday
            };

            // The IsBusy set above is cleared by this request's finalizer.
            SignalDispatcher.SendSignal(new ChildProfileUpdateSignal(child));
        }

        #endregion

        #region Signals

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetSchoolsByCitySignalSuccess(GetSchoolsByCitySignal signal)
        {
            // A null school list in the reply leaves Schools null.
            Schools = signal.Schools?.ToList();
            // With _isFilling now false, clearing the school also clears the level, the levels and
            // the classes through the SelectedSchool setter, unless no school was selected to
            // begin with.
            SelectedSchool = null;
        }

        /// <summary>
        /// Only the list is replaced; SelectedLevel was already cleared when the school changed.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetLevelsBySchoolSignalSuccess(GetLevelsBySchoolSignal signal) => Levels = signal.AvailableLevels;

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetClassesByLevelSignalSuccess(GetClassesByLevelSignal signal) => Classes = signal.AvailableClasses;

        [SignalListener(ExecutionStage.OnSuccess)]
        private void ChildProfileUpdateSignalSuccess(ChildProfileUpdateSignal signal)
        {
            // The profile page shows the child as the server now has it.
            RefreshDataService.Instance.Refresh<IChildProfilePage>(null, new UpdateChildProfilePayload { Child = signal.Child, Schools = Schools, Levels = Levels, Classes = Classes });
            // The refresh is requested before this page is popped, and it carries the lists as
            // they are now, including any loaded since the page opened.
            NavigationService.GetInstance().PopAsync();
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void ChildProfileUpdateSignalFail(ChildProfileUpdateSignal signal) => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void ChildProfileUpdateSignalFinalizer(ChildProfileUpdateSignal signal) => IsBusy = false;

        #endregion
    }
}

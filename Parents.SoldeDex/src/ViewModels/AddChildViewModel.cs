/*
 * Collects a new child's name, gender, birth date, photo, type of care and up to three locations,
 * and sends them as one CreateChildSignal. TypesOfCareAndLocations feeds a cascade of pick lists:
 * SetLocationsByType fills the first list from the chosen type, SetLocation1 fills the second with
 * what is left, and SetLocation2 fills the third. The setters do not run that cascade, so the
 * caller runs the matching method after each pick. OnSave validates, copies the parent's address
 * and nationality onto the child, and the signal listeners at the end close the page, show the
 * error, or clear IsBusy.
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
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// Adds a child of the parent: name, gender, birth date, photo, the type of care and up to three
    /// preferred locations of that type, each later one chosen from those not chosen yet.
    /// </summary>
    public class AddChildViewModel : BaseViewModel
    {
        #region Private Fields

        private ValidationManager _validationManager;
        /// <summary>
        /// Each entry is one type of care with its locations; the type is matched by TypeOfCareName
        /// and the locations by Name.
        /// </summary>
        private List<AddChildDataEntityViewModel> _typesOfCareAndLocations;
        private List<string> _typeItems;
        /// <summary>
        /// The three lists narrow step by step: the second lacks the first pick, the third lacks
        /// the first two.
        /// </summary>
        private List<string> _locationItems1;
        private List<string> _locationItems2;
        private List<string> _locationItems3;
        /// <summary>
        /// Holds the type's display name, not an id; SelectedType and LocationId both look the type
        /// up by this name.
        /// </summary>
        private string _typeOfCare;
        private string _location1;
        private string _location2;
        private string _location3;
        private string _photo;
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private string _gender;
        private string _birthdate;

        #endregion

        #region Constructor

        /// <summary>
        /// The page title is read from resources by key when the view model is built.
        /// </summary>
        public AddChildViewModel() : base(AppResourcesService.Instance.GetValue("AddChildTitle"))
        {
            ValidationManager = new ValidationManager();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Resolved from the container on every read, so Genders goes to the manager each time too.
        /// </summary>
        public ChilldManager ChildManager => ServiceContainerManager.Default.Resolve<ChilldManager>();

        public ValidationManager ValidationManager
        {
            get => _validationManager;
            set
            {
                // Setting the same instance again raises no change event.
                if (Equals(_validationManager, value))
                {
                    return;
                }

                _validationManager = value;
                OnPropertyChanged(nameof(ValidationManager));
            }
        }

        public List<AddChildDataEntityViewModel> TypesOfCareAndLocations
        {
            get => _typesOfCareAndLocations;
            set
            {
                // No equality check here, so assigning even the same list raises a change event.
                _typesOfCareAndLocations = value;
                OnPropertyChanged(nameof(TypesOfCareAndLocations));
            }
        }

        public List<string> TypeItems
        {
            get => _typeItems;
            set
            {
                _typeItems = value;
                OnPropertyChanged(nameof(TypeItems));
            }
        }

        public List<string> LocationItems1
        {
            get => _locationItems1;
            set
            {
                _locationItems1 = value;
                OnPropertyChanged(nameof(LocationItems1));
            }
        }

        public List<string> LocationItems2
        {
            get => _locationItems2;
            set
            {
                _locationItems2 = value;
                OnPropertyChanged(nameof(LocationItems2));
            }
        }

        public List<string> LocationItems3
        {
            get => _locationItems3;
            set
            {
                _locationItems3 = value;
                OnPropertyChanged(nameof(LocationItems3));
            }
        }

        /// <summary>
        /// Read through the manager with no change event of its own.
        /// </summary>
        public List<string> Genders => ChildManager.Genders;

        public string TypeOfCare
        {
            get => _typeOfCare;
            set
            {
                // Ordinal comparison; setting null over null raises nothing.
                if (string.Equals(_typeOfCare, value, StringComparison.Ordinal))
                {
                    return;
                }

                _typeOfCare = value;
                OnPropertyChanged(nameof(TypeOfCare));
            }
        }

        public string Location1
        {
            get => _location1;
            set
            {
                if (string.Equals(_location1, value, StringComparison.Ordinal))
                {
                    return;
                }

                _location1 = value;
                OnPropertyChanged(nameof(Location1));
            }
        }

        public string Location2
        {
            get => _location2;
            set
            {
                if (string.Equals(_location2, value, StringComparison.Ordinal))
                {
                    return;
                }

                _location2 = value;
                OnPropertyChanged(nameof(Location2));
            }
        }

        public string Location3
        {
            get => _location3;
            set
            {
                if (string.Equals(_location3, value, StringComparison.Ordinal))
                {
                    return;
                }

                _location3 = value;
                OnPropertyChanged(nameof(Location3));
            }
        }

        public string Photo
        {
            get => _photo;
            set
            {
                if (string.Equals(_photo, value, StringComparison.Ordinal))
                {
                    return;
                }

                _photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string MiddleName
        {
            get => _middleName;
            set
            {
                if (string.Equals(_middleName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _middleName = value;
                OnPropertyChanged(nameof(MiddleName));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public string Gender
        {
            get => _gender;
            set
            {
                if (string.Equals(_gender, value, StringComparison.Ordinal))
                {
                    return;
                }

                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }

        public string Birthdate
        {
            get => _birthdate;
            set
            {
                if (string.Equals(_birthdate, value, StringComparison.Ordinal))
                {
                    return;
                }

                _birthdate = value;
                OnPropertyChanged(nameof(Birthdate));
            }
        }

        /// <summary>
        /// A new command object is made on every read of the property.
        /// </summary>
        public ICommand PhotoCommand => new DelegateCommand(OnPhoto);

        public ICommand SaveCommand => new DelegateCommand(OnSave);

        #endregion

        #region Methods

        /// <summary>
        /// Runs once the types of care have arrived: the form starts empty.
        /// </summary>
        public void OnInitialize()
        {
            // Listeners are registered first, so the CreateChildSignal results reach the methods
            // in the Signals region.
            SignalDispatcher.InitializeListeners(this);

            // The chain assigns null from right to left; each setter raises only for a field that
            // held a value.
            FirstName = MiddleName = LastName = Gender = Birthdate = Photo = null;
            TypeOfCare = null;
            // With TypeOfCare null no type matches unless one has a null name, so the first list
            // comes out empty.
            SetLocationsByType();
            IsBusy = false;
        }

        /// <summary>
        /// The first location list holds the locations of the chosen type of care; the choices made
        /// under another type are dropped.
        /// </summary>
        public void SetLocationsByType()
        {
            // Earlier picks are cleared before the lists are rebuilt, since they may not exist
            // under the new type.
            Location1 = Location2 = Location3 = null;
            // A missing type or a null Locations list falls back to an empty list, so the view
            // never binds null here.
            LocationItems1 = SelectedType()?.Locations?.Select(l => l.Name).ToList() ?? new List<string>();
            LocationItems2 = new List<string>();
            LocationItems3 = new List<string>();
        }

        public void SetLocation1()
        {
            Location2 = Location3 = null;
            // Needs LocationItems1 from SetLocationsByType. With list 1 = [A, B, C] and Location1
            // = B, list 2 becomes [A, C]; every entry equal to the pick is removed, and a null
            // pick removes nothing.
            LocationItems2 = LocationItems1.Where(l => l != Location1).ToList();
            LocationItems3 = new List<string>();
        }

        public void SetLocation2()
        {
            Location3 = null;
            // Continuing the example, Location2 = C leaves list 3 as [A].
            LocationItems3 = LocationItems2.Where(l => l != Location2).ToList();
        }

        private AddChildDataEntityViewModel SelectedType()
        {
            // The first type whose name equals TypeOfCare wins; no match, or no list yet, gives
            // null.
            return TypesOfCareAndLocations?.FirstOrDefault(t => t.TypeOfCareName == TypeOfCare);
        }

        private int? LocationId(string name)
        {
            // Looked up in the currently chosen type, so a name not in it, or a slot left empty,
            // gives a null id.
            return SelectedType()?.Locations?.FirstOrDefault(l => l.Name == name)?.Id;
        }

        private async void OnPhoto(object obj)
        {
            var path = await ServiceContainerManager.Default.Resolve<MediaManager>().ChoosePhoto();
            // A cancelled or empty choice keeps the photo already chosen.
            if (!string.IsNullOrEmpty(path))
            {
                Photo = path;
            }
        }

        private void OnSave(object obj)
        {
            // On failed validation nothing is sent and IsBusy stays false.
            if (!ValidationManager.Validate())
            {
                return;
            }

            IsBusy = true;

            // The new child lives at the parent's address; its Id carries the parent's id, which
            // CreateChildString sends as parent_id.
            var parent = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile;
            // The child's Id is the parent's id, not a new child id; the gender text is turned
            // into its stored value by GenderValue.
            var child = new ChildEntityViewModel(new UserModel
            {
                Id = parent.Id,
                FirstName = FirstName,
                MiddleName = MiddleName,
                LastName = LastName,
                Gender = ChildEntityViewModel.GenderValue(Gender),
                Street = parent.Street,
                HouseNumber = parent.HouseNumber,
                HouseNumberAddition = parent.HouseNumberAddition,
                Zipcode = parent.Zipcode,
                City = parent.City,
                Nationality = parent.Nationality,
                TypeOfCare = TypeOfCare
            })
            {
                // These values go on the view model rather than on the UserModel, after it is
                // built.
                Birthdate = Birthdate,
                LocationId1 = LocationId(Location1),
                LocationId2 = LocationId(Location2),
                LocationId3 = LocationId(Location3),
                Photo = Photo
            };

            // The result arrives later through the listeners below; the Finalizer listener clears
            // IsBusy on success or failure.
            SignalDispatcher.SendSignal(new CreateChildSignal(child));
        }

        #endregion

        #region Signals

        [SignalListener(ExecutionStage.OnSuccess)]
        private void CreateChildSignalSuccess(CreateChildSignal signal)
        {
            // The page closes without awaiting the navigation.
            NavigationService.GetInstance().PopAsync();
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void CreateChildSignalFail(CreateChildSignal signal) => this.ShowErrorAsync(signal);

        /// <summary>
        /// Runs after either outcome, so the form never stays busy after an answer.
        /// </summary>
        [SignalListener(ExecutionStage.Finalizer)]
        private void CreateChildSignalFinalizer(CreateChildSignal signal) => IsBusy = false;

        #endregion
    }
}

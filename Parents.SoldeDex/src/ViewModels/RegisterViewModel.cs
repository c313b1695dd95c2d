/*
 * Drives the registration form through three requests on the signal dispatcher. Construction
 * registers this object's listeners and asks for the registration data; once both a type of care
 * and a city are chosen, it asks for organisations with their locations; and the send command
 * posts the filled entity. The form fields read and write straight into one
 * RegisterEntityViewModel, which the data reply replaces and the send carries. Each request sets
 * IsBusy, and its Finalizer listener clears it; failures show an error. The three location pickers
 * form a chain in which each list drops the choice made in the one before.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// The registration form: the invitation's data and choices load from the server, the type
    /// of care and city load the organisations and their locations, and up to three locations are
    /// chosen, each from those the earlier ones left.
    /// </summary>
    public class RegisterViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs every form field, since the properties below pass straight through to it. Name,
        /// Email, Phone, ClildName, TypeOfCare and City raise no PropertyChanged of their own.
        /// </summary>
        private RegisterEntityViewModel _register = new RegisterEntityViewModel();
        /// <summary>
        /// Holds the organisations and their locations from the last location reply.
        /// SetLocationsByOrg looks up the chosen organisation here by name.
        /// </summary>
        private List<LocationEntityViewModel> _organizationsAndLocations = new List<LocationEntityViewModel>();
        private List<string> _organizationItems;
        private List<string> _locationItems1;
        private List<string> _locationItems2;
        private List<string> _locationItems3;
        private bool _isLocation;

        /// <summary>
        /// OnInitialize runs inside the constructor, so the registration data request starts as
        /// soon as the view model is built.
        /// </summary>
        public RegisterViewModel() : base(AppResourcesService.Instance.GetValue("AboutButtonRegister"))
        {
            ValidationManager = new ValidationManager();

            OnInitialize();
        }

        public ValidationManager ValidationManager { get; }

        public string Name
        {
            get => _register.FirstName;
            set => _register.FirstName = value;
        }

        public string Email
        {
            get => _register.Email;
            set => _register.Email = value;
        }

        public string Phone
        {
            get => _register.Phone;
            set => _register.Phone = value;
        }

        public string ClildName
        {
            get => _register.ChildName;
            set => _register.ChildName = value;
        }

        public List<string> TypeItems => _register.TypeItems;

        public string TypeOfCare
        {
            get => _register.TypeOfCare;
            set => _register.TypeOfCare = value;
        }

        public List<string> CityItems => _register.CityItems;

        public string City
        {
            get => _register.City;
            set => _register.City = value;
        }

        /// <summary>
        /// True once the organisations of the chosen type of care and city have loaded.
        /// </summary>
        public bool IsLocation
        {
            get => _isLocation;
            set
            {
                _isLocation = value;
                OnPropertyChanged(nameof(IsLocation));
            }
        }

        public List<string> OrganizationItems
        {
            get => _organizationItems;
            set
            {
                _organizationItems = value;
                OnPropertyChanged(nameof(OrganizationItems));
            }
        }

        public string Organization
        {
            get => _register.Organization;
            set
            {
                _register.Organization = value;
                OnPropertyChanged(nameof(Organization));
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

        public string Location1
        {
            get => _register.Location1;
            set
            {
                _register.Location1 = value;
                OnPropertyChanged(nameof(Location1));
            }
        }

        public string Location2
        {
            get => _register.Location2;
            set
            {
                _register.Location2 = value;
                OnPropertyChanged(nameof(Location2));
            }
        }

        public string Location3
        {
            get => _register.Location3;
            set
            {
                _register.Location3 = value;
                OnPropertyChanged(nameof(Location3));
            }
        }

        public ICommand SendCommand => new DelegateCommand(OnSend);

        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);
            IsBusy = true;
            SignalDispatcher.SendSignal(new GetRegisterDataSignal());
        }

        public override void Dispose()
        {
            base.Dispose();
            // Undoes the InitializeListeners call made in OnInitialize.
            SignalDispatcher.ClearListeners(this);
        }

        /// <summary>
        /// Asks for the organisations once both the type of care and the city are chosen.
        /// </summary>
        public void SendLocationRequest()
        {
            // Nothing is sent while either choice is empty, so picking the first of the two has no
            // effect until the other one is set too.
            if (string.IsNullOrEmpty(TypeOfCare) || string.IsNullOrEmpty(City))
            {
                return;
            }

            IsBusy = true;
            SignalDispatcher.SendSignal(new GetRegisterLocationSignal(TypeOfCare, City));
        }

        public void SetLocationsByOrg()
        {
            // Takes the location list of the organisation whose name equals Organization; if no
            // organisation has that name, LocationItems1 becomes null. Location1 is cleared
            // because the old choice may not belong to the new list.
            LocationItems1 = _organizationsAndLocations.FirstOrDefault(o => o.Name == Organization)?.Locations;
            Location1 = null;
        }

        public void SetLocation1()
        {
            // The second picker gets the first list without the first choice; for example, [A, B,
            // C] with A chosen gives [B, C]. Location2 is cleared because it may no longer be
            // offered.
            LocationItems2 = LocationItems1?.Where(l => l != Location1).ToList();
            Location2 = null;
        }

        public void SetLocation2()
        {
            // The same step one level down: [B, C] with B as the second choice leaves [C] for the
            // third.
            LocationItems3 = LocationItems2?.Where(l => l != Location2).ToList();
            Location3 = null;
        }

        private void OnSend(object obj)
        {
            // Nothing is sent, and IsBusy stays as it is, while validation fails.
            if (!ValidationManager.Validate())
            {
                return;
            }

            IsBusy = true;
            // The entity sent is the same object the form fields have been writing into.
            SignalDispatcher.SendSignal(new RegisterSignal(_register));
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetRegisterDataSignalSuccess(GetRegisterDataSignal signal)
        {
            // Replaces the whole entity, so any values typed before this reply arrives are dropped
            // in favour of the server's data.
            _register = signal.RegisterEntityViewModel;
            // Copies the organisation names into a new list for the picker.
            OrganizationItems = _register.OrganizationItems.ToList();
            // An empty property name reports that every property changed, so all the pass-through
            // fields rebind to the new entity.
            OnPropertyChanged(string.Empty);
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetRegisterLocationSignalSuccess(GetRegisterLocationSignal signal)
        {
            _organizationsAndLocations = signal.OrganizationsAndLocations;
            // From here on, the organisation picker lists only the organisations for this type of
            // care and city, replacing the names from the data reply.
            OrganizationItems = _organizationsAndLocations.Select(o => o.Name).ToList();
            // Organization is cleared before SetLocationsByOrg runs, so the location chain
            // restarts from nothing. IsLocation is set last, after the lists are in place.
            Organization = null;
            SetLocationsByOrg();
            IsLocation = true;
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void RegisterSignalSuccess(RegisterSignal signal)
        {
            // Shows an alert, and the page is popped only through the action run after that alert.
            ViewManager.ShowAlertThenExecuteAction(AppResourcesService.Instance.GetValue("Success"),
                AppResourcesService.Instance.GetValue("RegisterSentSuccess"),
                AppResourcesService.Instance.GetValue("Ok"),
                () => NavigationService.GetInstance().PopAsync());
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetRegisterDataSignalFail(GetRegisterDataSignal signal) => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.OnFail)]
        private void GetRegisterLocationSignalFail(GetRegisterLocationSignal signal) => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.OnFail)]
        private void RegisterSignalFail(RegisterSignal signal) => this.ShowErrorAsync(signal);

        /// <summary>
        /// Each Finalizer listener clears the IsBusy that its own request set.
        /// </summary>
        [SignalListener(ExecutionStage.Finalizer)]
        private void GetRegisterDataSignalFinalizer(GetRegisterDataSignal signal) => IsBusy = false;

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetRegisterLocationSignalFinalizer(GetRegisterLocationSignal signal) => IsBusy = false;

        [SignalListener(ExecutionStage.Finalizer)]
        private void RegisterSignalFinalizer(RegisterSignal signal) => IsBusy = false;
    }
}

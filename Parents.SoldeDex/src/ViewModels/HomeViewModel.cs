/*
 * Backs the home screen: it holds the current organization, the parent's profile, name and photo
 * and a copy of the children list, and reacts to taps on the avatar, the add button and a child.
 * Data and signal listeners are loaded in OnInitialize, which neither constructor calls, so the
 * owner must call it before the view relies on them. Tapping a child clears the gallery and sends
 * GetChildSignal; its success handler stores the child in ChilldManager, starts navigation to the
 * child profile and pushes the signal to that page through RefreshDataService. Adding a child asks
 * for confirmation, sends GetAddChildDataSignal and, on success, opens the add-child view with the
 * returned care types and locations.
 */
using Common.SoldeDex.Services;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views;
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TrackingService = Common.SoldeDex.Services.TrackingService;
using Parents.SoldeDex.Interfaces;

namespace Parents.SoldeDex.ViewModels
{
    public class HomeViewModel : BaseMenuViewModel
    {
        #region Private Fields

        private OrganizationEntityViewModel _organization;
        private UserEntityViewModel _parentProfile;
        private ObservableCollection<UserEntityViewModel> _children;
        private string _fullName;
        private object _photo;
        private ICommand _onAvatarCommand;
        private ICommand _addCommand;
        private string _organizationName;
        private static string _organizationLogo;

        private UserEntityViewModel _selectedChild;

        #endregion

        #region Public Properties
        public static void SetLogo(string logo)
        {
            _organizationLogo = logo;
        }

        /// <summary>
        /// Resolved from the container on every read, not cached.
        /// </summary>
        public GalleryManager GalleryManager => ServiceContainerManager.Default.Resolve<GalleryManager>();

        public OrganizationEntityViewModel Organization
        {
            get => _organization;
            set
            {
                if (Equals(_organization, value))
                {
                    return;
                }

                _organization = value;
                OnPropertyChanged(nameof(Organization));
            }
        }
        public UserEntityViewModel ParentProfile
        {
            get => _parentProfile;
            set
            {
                if (Equals(_parentProfile, value))
                {
                    return;
                }

                _parentProfile = value;
                OnPropertyChanged(nameof(ParentProfile));
                // GreetingText is computed from ParentProfile, so its change is raised together
                // with the profile's.
                OnPropertyChanged(nameof(GreetingText));
            }
        }

        public string FullName
        {
            get => _fullName;
            set
            {
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        public object Photo
        {
            get => _photo;
            set
            {
                if (Equals(_photo, value))
                {
                    return;
                }

                _photo = value;

                OnPropertyChanged(nameof(Photo));
            }
        }

        public ObservableCollection<UserEntityViewModel> Children
        {
            get => _children;
            set
            {
                // ObservableCollection keeps reference equality, so assigning a new collection
                // always notifies even when it holds the same items.
                if (Equals(Children, value))
                {
                    return;
                }

                _children = value;

                OnPropertyChanged(nameof(Children));
            }
        }

        /// <summary>
        /// First, middle and last names are passed as format arguments in that order; with no
        /// profile all three are null, which string.Format writes as empty text.
        /// </summary>
        public string GreetingText => string.Format(AppResourcesService.Instance.GetValue("Greeting"), ParentProfile?.FirstName, ParentProfile?.MiddleName, ParentProfile?.LastName);

        public ICommand OnAvatarCommand
        {
            get => _onAvatarCommand;
            set
            {
                if (Equals(_onAvatarCommand, value))
                {
                    return;
                }

                _onAvatarCommand = value;

                OnPropertyChanged(nameof(OnAvatarCommand));
            }
        }

        public ICommand AddCommand
        {
            get => _addCommand;
            set
            {
                if (Equals(_addCommand, value))
                {
                    return;
                }

                _addCommand = value;

                OnPropertyChanged(nameof(AddCommand));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Commands are assigned through their setters in both constructors; the second constructor
        /// also sets Organization up front, though OnInitialize later overwrites it with
        /// OrganizationManager's current organization.
        /// </summary>
        public HomeViewModel() : base(AppResourcesService.Instance.GetValue("HomeTitle"), AppResourcesService.Instance.GetValue("HomeTitle"))
        {
            OnAvatarCommand = new DelegateCommand(OnAvatar);
            AddCommand = new DelegateCommand(OnAdd);
        }
        public HomeViewModel(OrganizationEntityViewModel organization) : base(AppResourcesService.Instance.GetValue("HomeTitle"), AppResourcesService.Instance.GetValue("HomeTitle"))
        {
            Organization = organization;
            OnAvatarCommand = new DelegateCommand(OnAvatar);
            AddCommand = new DelegateCommand(OnAdd);
        }
        #endregion

        #region Commands

        /// <summary>
        /// A new DelegateCommand is built on every read, and its handler awaits OnChildAsync.
        /// </summary>
        public ICommand OnChildCommand => new DelegateCommand(async (object o) => await OnChildAsync(o), false);

        #endregion

        public void OnInitialize()
        {
            // Listeners go first so the handlers below are live before any signal from this view
            // model is sent.
            SignalDispatcher.InitializeListeners(this);

            Organization = ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization;

            ParentProfile = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile;

            // FullName and Photo are copied from the profile once; later changes to the profile's
            // own values do not update them.
            FullName = ParentProfile?.FullName;

            Photo = ParentProfile?.Photo;

            // The ObservableCollection constructor copies the manager's children, so later changes
            // to ChilldManager's list are not seen until OnInitialize runs again.
            Children = new ObservableCollection<UserEntityViewModel>(ServiceContainerManager.Default.Resolve<ChilldManager>().Children);
        }

        public override void Dispose()
        {
            base.Dispose();

            SignalDispatcher.ClearListeners(this);

            FullName = null;
        }

        private void OnAvatar(object obj)
        {
            NavigationService.GetInstance().GoToAsync("/ParentProfileView");
        }

        private async void OnAdd(object obj)
        {
            var confirmed = await ViewManager.ShowAlert("", AppResourcesService.Instance.GetValue("AddChildPopup"), AppResourcesService.Instance.GetValue("Ok"), AppResourcesService.Instance.GetValue("Cancel"));
            // The signal is sent only when the user confirms; declining leaves everything as it
            // was.
            if (confirmed)
                SignalDispatcher.SendSignal(new GetAddChildDataSignal());
        }

        public void SetOrganization(OrganizationEntityViewModel organization)
        {
            Organization = organization;
        }

        private async Task OnChildAsync(object parameter)
        {
            // Parameters that are not a UserEntityViewModel are ignored.
            if (parameter is UserEntityViewModel childProfile)
            {
                try
                {
                    if (childProfile != null)
                    {
                        // The gallery is emptied before the child request so items from a
                        // previously opened child are not carried over.
                        GalleryManager.Items.Clear();
                        SignalDispatcher.SendSignal(new GetChildSignal(childProfile.Id));
                    }
                }
                catch (Exception ex)
                {
                    // The tracked error carries the child id and the gallery item count at the
                    // moment of failure, while the user only sees a generic alert.
                    Common.SoldeDex.Services.TrackingService.Instance.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"Child id: " , childProfile.Id.ToString() },
                        {"Gallery items count: ",GalleryManager.Items.Count.ToString() }
                    });
                    ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"), AppResourcesService.Instance.GetValue("Ok"));
                }
            }
        }
        #region SIGNALS

        [SignalListener(ExecutionStage.Before)]
        private void GetChildSignalBefore(GetChildSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetChildSignalSuccess(GetChildSignal signal)
        {
            // CurrentChild is set before navigation starts, so it is already in place when the
            // child profile view is reached.
            ServiceContainerManager.Default.Resolve<ChilldManager>().CurrentChild = new ChildEntityViewModel(signal.Child.Entity);

            NavigationService.GetInstance().GoToIfNotInitAsync(typeof(ChildProfileView), "/ChildProfileView");

            // The whole signal is handed to pages implementing IChildProfilePage.
            RefreshDataService.Instance.Refresh<IChildProfilePage>(null, signal);
        }

        [SignalListener(ExecutionStage.Fail)]
        private void GetChildSignalFail(GetChildSignal signal)
        {
            this.ShowErrorAsync(signal);
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetChildSignalFinalizer(GetChildSignal signal)
        {
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Before)]
        private void GetAddChildDataSignalBefore(GetAddChildDataSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetAddChildDataSignalSuccess(GetAddChildDataSignal signal)
        {
            NavigationService.GetInstance().GoToIfNotInitAsync(typeof(AddChildView), "/AddChildView");

            RefreshDataService.Instance.Refresh<IAddChildPage>(null, signal.TypesOfCareAndLocations);
            // This signal has no finalizer handler, so the success and fail handlers each clear
            // IsBusy themselves.
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Fail)]
        private void GetAddChildDataSignalFinalizer(GetAddChildDataSignal signal)
        {
            this.ShowErrorAsync(signal);
            IsBusy = false;
        }
        [SignalListener(ExecutionStage.Finalizer)]
        private void CreateChildSignalFinalizer(CreateChildSignal signal)
        {
            // Runs at the finalizer stage of child creation so bindings re-read Children; the
            // collection object itself is not replaced here.
            OnPropertyChanged("Children");
        }
        #endregion
    }
}

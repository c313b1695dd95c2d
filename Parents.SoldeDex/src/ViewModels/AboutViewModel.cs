#region Usings
using System.Threading.Tasks;
using System.Windows.Input;
using Common.SoldeDex.Enums;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Ui.Commands;
using SelviLia.Framework.Ui.ViewModel;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.Forms;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
#endregion

namespace Parents.SoldeDex.ViewModels
{
    [QueryProperty(nameof(IsLogin), nameof(IsLogin))]
    public class AboutViewModel : BaseMenuViewModel
    {
        private bool _isLogin;
        /// <summary>
        /// Static, so a value passed to SetLogo replaces the default logo for every instance
        /// created afterwards, not just this one.
        /// </summary>
        private static string _logo = "logo";
        private static string _logoAlternative = "logoAlternative";
        private bool _isBackMode;
        /// <summary>
        /// Static backing field, so the About text is shared by all instances and the last value
        /// written stays until another instance or signal overwrites it.
        /// </summary>
        private static string? _about;
        /// <summary>
        /// Set in OnInitialize and read by Logo to choose between the two logo names.
        /// </summary>
        private static RootApplications rootApplications;


        /// <summary>
        /// The same resource key supplies both base constructor arguments.
        /// </summary>
        public AboutViewModel() : base(AppResourcesService.Instance.GetValue("AboutTitle"), AppResourcesService.Instance.GetValue("AboutTitle"))
        {
            // The brand picks which resource key holds the About text; for example "Quebble" reads
            // AboutTextQuebble, and any unmatched brand reads AboutText.
            switch (Registration.Brand)
            {
                case "Wasko":
                    About = AppResourcesService.Instance.GetValue("AboutTextWasko");
                    break;
                
                case "Paleisje":
                    About = AppResourcesService.Instance.GetValue("AboutTextPaleisje");
                    break;
                
                case "Belhamels":
                    About = AppResourcesService.Instance.GetValue("AboutTextBelhamels");
                    break;
                
                case "Quebble":
                    About = AppResourcesService.Instance.GetValue("AboutTextQuebble");
                    break;
                
                default:
                    About= AppResourcesService.Instance.GetValue("AboutText");
                    break;
            }
            
            

            // Runs after the brand text is set, so a successful GetAboutSignal can later replace
            // that text.
            OnInitialize();
        }

        #region Properties
       

        public string About
        {
            get => _about;
            set
            {
                _about = value;
                OnPropertyChanged();
            }
        }

        public string Logo
        {
            get
            {
                // The alternative logo is used only when the root application is Public and the
                // login status is Offline; any other combination gets the regular logo.
                if(rootApplications == RootApplications.Public && LoginStatusHelper.Status == LoginStatusHelper.LoginStatus.Offline)
                    return _logoAlternative;
                
                return _logo;
            }
        }

        public bool IsLogin
        {
            get => _isLogin;
            set
            {
                // Returning on an unchanged value keeps bindings from getting a change
                // notification when nothing changed.
                if (_isLogin == value) return;
                _isLogin = value; 
                OnPropertyChanged();
            }
        }

        public bool IsBackMode
        {
            get => _isBackMode;
            set
            {
                if (_isBackMode == value) return;
                _isBackMode = value;
                OnPropertyChanged(nameof(IsBackMode));
            }
        }

        #endregion

        #region BindAble

        public static void SetLogo(string logo)
        {
            _logo = logo;
        }

        /// <summary>
        /// A new DelegateCommand is created on each read of this property.
        /// </summary>
        public ICommand RegisterCommand => new DelegateCommand(async o => await OnRegisterAsync(o));

        private async Task OnRegisterAsync(object obj)
        {
            await NavigationService.GetInstance().GoToAsync("/RegisterView");
        }

        #endregion

        #region Methods

        public void OnInitialize()
        {
            // Listeners must be registered before the signal is sent, or the success and fail
            // handlers below would not run.
            SignalDispatcher.InitializeListeners(this);
            // The remote About text is requested only when the menu manager reports a connection
            // to an organization; otherwise the brand text stays.
            if (ServiceContainerManager.Default.Resolve<MenuManager>().IsConnectToOrganization)
            {
                IsBusy = true;
                SignalDispatcher.SendSignal(new GetAboutSignal());
            }

            rootApplications = AppResourcesService.Instance.GetRootApplication();
            IsLogin = true;
            IsBusy = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removing listeners stops a disposed instance from handling later GetAboutSignal
            // results.
            SignalDispatcher.ClearListeners(this);
        }

        #endregion

        #region Signals

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetAboutSignalOnSuccess(GetAboutSignal signal)
        {
            // The remote text replaces the brand text, with four line breaks appended after it.
            About = signal.About.About + "\n\n\n\n";
            
            IsBusy = false;
        }
        
        [SignalListener(ExecutionStage.OnFail)]
        private void GetAboutSignalOnFail(GetAboutSignal signal)  
        {
            // On failure, the signal is passed to the error display, and About keeps its current
            // text.
            this.ShowErrorAsync(signal);
            IsBusy = false;
        }

        #endregion
    }
}

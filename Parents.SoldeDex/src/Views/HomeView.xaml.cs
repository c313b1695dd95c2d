/*
 * Code-behind for the home page. Each time the page appears, it takes its HomeViewModel from the
 * BindingContext and initialises it. Each time the page disappears, it disposes it. The menu
 * handlers either navigate by route through NavigationService or, for account removal, ask for
 * confirmation and send a signal through the view model's dispatcher. RefreshAsync forwards a
 * child-request payload to that same dispatcher.
 */
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage, IHomePage, IRefreshablePage
    {
        /// <summary>
        /// Set in OnAppearing; the remove-account handler and RefreshAsync dereference it, so they
        /// depend on the page having appeared first.
        /// </summary>
        private HomeViewModel _viewModel;

        public HomeView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Re-read on every appearance; the cast throws if the BindingContext holds anything
            // other than a HomeViewModel.
            _viewModel = (HomeViewModel)BindingContext;
            _viewModel.OnInitialize();

            this.ChildsList.ForceLayout();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // If the BindingContext is unchanged, the next OnAppearing calls OnInitialize on this
            // same disposed instance.
            _viewModel.Dispose();
        }

        /// <summary>
        /// The menu's about entry: the organisation's about text.
        /// </summary>
        private void OnAboutClicked(object sender, EventArgs e)
        {
            // The navigation task is not awaited, so the handler returns before navigation
            // completes.
            NavigationService.GetInstance().GoToAsync("/AboutView");
        }

        private void OnManageChildrenClicked(object sender, EventArgs e)
        {
            NavigationService.GetInstance().GoToAsync("/ManageChildrenView");
        }

        private void OnReportClicked(object sender, EventArgs e)
        {
            NavigationService.GetInstance().GoToAsync("/ReportView");
        }

        /// <summary>
        /// The menu's entry to remove the parent's account; once removed, the parent is logged out.
        /// </summary>
        private async void OnRemoveAccountClicked(object sender, EventArgs e)
        {
            // The signal is sent only when ShowAlert yields true.
            if (await ServiceContainerManager.Default.Resolve<ViewManager>().ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("RemoveAccountMessage"),
                AppResourcesService.Instance.GetValue("Ok"),
                AppResourcesService.Instance.GetValue("Cancel")))
            {
                // The email is read from ParentManager at click time.
                _viewModel.SignalDispatcher.SendSignal(new RemoveAccountSignal(ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfileEmail));
            }
        }

        /// <summary>
        /// The menu's log-out entry: the view-less LogoutViewModel asks for confirmation and logs out.
        /// </summary>
        private void OnLogoutClicked(object sender, EventArgs e)
        {
            new LogoutViewModel().OnInitialize();
        }

        #region Public methods

        public Task RefreshAsync(Enum reason, object payload = null)
        {
            // Any other payload, including null, leaves the view model untouched and still yields
            // a completed task.
            var resultSignal = payload as GetChildSignal;

            if(resultSignal != null)
            {
                _viewModel.IsBusy = true;
                _viewModel.SignalDispatcher.SendSignal(resultSignal, null);
            }

            return Task.CompletedTask;
        }

        #endregion
    }
}

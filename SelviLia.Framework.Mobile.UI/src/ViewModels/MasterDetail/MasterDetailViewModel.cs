/*
 * Coordinates a master view model and the detail it shows, with flags for the presented pane,
 * gestures and a Xamarin.Forms MasterBehavior. It subscribes to the master's
 * SelectedViewModelChanged event, so choosing a detail in the master swaps DetailViewModel and
 * closes the pane. Initialization and disposal are passed on to both children. The back button
 * first closes an open pane and only then falls back to the base pop.
 */
using Xamarin.Forms;
namespace SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail
{
    public class MasterDetailViewModel : ViewModelBase
    {
        private MasterViewModel _masterViewModel;
        private DetailViewModel _detailViewModel;
        private bool _isPresented;
        private bool _isGestureEnabled;
        private MasterBehavior _masterBehavior;

        public MasterDetailViewModel(MasterViewModel masterViewModel, MasterBehavior masterBehavior)
        {
            MasterViewModel = masterViewModel;
            // This is null when the master was built without needSelecte.
            DetailViewModel = MasterViewModel.SelectedDetailViewModel;
            IsGestureEnabled = true;
            MasterBehavior = masterBehavior;
        }

        public MasterViewModel MasterViewModel
        {
            get { return _masterViewModel; }
            set
            {
                // The old master is unhooked first so that a replaced master no longer drives this
                // detail; value must not be null because it is subscribed to next.
                if(_masterViewModel != null)
                    _masterViewModel.SelectedViewModelChanged -= MasterViewModelOnSelectedViewModelChanged;

                _masterViewModel = value;
                _masterViewModel.SelectedViewModelChanged += MasterViewModelOnSelectedViewModelChanged;
                OnPropertyChanged();
            }
        }

        public DetailViewModel DetailViewModel
        {
            get { return _detailViewModel; }
            set
            {
                _detailViewModel = value;
                OnPropertyChanged();
            }
        }
        public bool IsPresented
        {
            get { return _isPresented; }
            set
            {
                _isPresented = value;
                OnPropertyChanged();
            }
        }

        public bool IsGestureEnabled
        {
            get { return _isGestureEnabled; }
            set
            {
                _isGestureEnabled = value;
                OnPropertyChanged();
            }
        }

        public MasterBehavior MasterBehavior
        {
            get { return _masterBehavior; }
            set
            {
                _masterBehavior = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raised by the master's selection setter after the new detail is initialized; clearing
        /// IsPresented hides the master pane.
        /// </summary>
        protected virtual void MasterViewModelOnSelectedViewModelChanged(object sender, DetailViewModel detailViewModel)
        {
            DetailViewModel = detailViewModel;
            IsPresented = false;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            // The IsInitialized checks prevent a second initialization, for example of a detail
            // the master already initialized when selecting it.
            if (DetailViewModel != null && !DetailViewModel.IsInitialized)
            {
                DetailViewModel.OnInitialize();
            }

            if (MasterViewModel != null && !MasterViewModel.IsInitialized)
            {
                MasterViewModel.OnInitialize();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            DetailViewModel?.Dispose();

            MasterViewModel?.Dispose();
        }

        public override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so an open pane closes instead of a page
            // being popped.
            if (IsPresented)
            {
                IsPresented = false;
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}

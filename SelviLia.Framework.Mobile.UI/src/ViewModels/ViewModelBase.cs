/*
 * Adds busy and status state, an initialized flag and back-button handling to the framework view
 * model base. OnInitialize and Dispose only set and clear IsInitialized, which subclasses check to
 * avoid initializing twice. The default back action pops one page through ViewManager.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;

namespace SelviLia.Framework.Mobile.UI.ViewModels
{
    public class ViewModelBase : Framework.Ui.ViewModel.ViewModelBase
    {
        private bool _isBusy;
        private string _statusText;
        /// <summary>
        /// Resolved from the service container on every access rather than cached.
        /// </summary>
        protected static ViewManager ViewManager
        {
            get { return ServiceContainerManager.Default.Resolve<ViewManager>(); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                OnPropertyChanged();
            }
        }

        public bool IsInitialized { get; private set; }

        public virtual void OnInitialize()
        {
            IsInitialized = true;
        }

        public virtual void Dispose()
        {
            IsInitialized = false;
        }

        public virtual bool OnBackButtonPressed()
        {
            return ViewManager.Pop(1);
        }
    }
}

/*
 * Backs the contact persons list page. It shows the list cached in ContactPersonManager and keeps
 * it current through GetContactPersonsSignal, which the detail page sends after a remove or an
 * update. On success the signal's list is stored in the manager and then read back, so the manager
 * and this page share one list. Selecting a contact navigates to the detail route and passes that
 * contact to RefreshDataService; the create command only navigates.
 */
namespace Parents.SoldeDex.ViewModels.ContactPersons
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using SelviLia.Framework.Extensibility;
    using SelviLia.Framework.Mobile.Signaling;
    using SelviLia.Framework.Mobile.Signaling.Attributes;
    using SelviLia.Framework.Ui.Commands;
    using Managers;
    using SoldeDex.Interfaces;
    using SoldeDex.ViewModels.Entities;
    using SoldeDex.Services;
    using SoldeDex.Signals;
    using SoldeDex;
    using ViewModels;
    using Xamarin.CommunityToolkit.ObjectModel;

    public class ContactPersonsViewModel : BaseMenuViewModel
    {
        #region Fields

        private List<ContactPersonEntityViewModel> _contactPersons;

        private ContactPersonEntityViewModel _selectedContact;

        #endregion

        #region Constructors

        /// <summary>
        /// Calls OnInitialize itself, so listeners are registered and the cached list is shown as
        /// soon as the instance exists.
        /// </summary>
        public ContactPersonsViewModel() : base(AppResourcesService.Instance.GetValue("ContactPersonsTitle"), AppResourcesService.Instance.GetValue("ContactPersonsTitle"))
        {
            this.OnInitialize();
        }

        #endregion

        #region Properties

        public List<ContactPersonEntityViewModel> ContactPersons
        {
            get => this._contactPersons;
            set
            {
                if (Equals(this.ContactPersons, value))
                {
                    return;
                }

                this._contactPersons = value;
                this.OnPropertyChanged();
            }
        }

        public ContactPersonEntityViewModel SelectedContact
        {
            get => this._selectedContact;
            set
            {
                if (Equals(this._selectedContact, value))
                {
                    return;
                }

                this._selectedContact = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// A new AsyncCommand is built on each read, and the tapped contact arrives as the command
        /// parameter.
        /// </summary>
        public IAsyncCommand<ContactPersonEntityViewModel> ContactSelectedCommand => new AsyncCommand<ContactPersonEntityViewModel>(this.OnContactSelected);

        public ICommand CreateContactPersonCommand => new DelegateCommand(
            async o =>
            {
                await this.CreateContactPersonAsync(o);
            }, false);
        #endregion

        #region Methods
        /// <summary>
        /// Declared without override, so it hides the base OnInitialize, which it calls first.
        /// Registering listeners here pairs with ClearListeners in Dispose.
        /// </summary>
        public void OnInitialize()
        {
            base.OnInitialize();
            this.SignalDispatcher.InitializeListeners(this);
            this.ContactPersons = ServiceContainerManager.Default.Resolve<ContactPersonManager>().ContactPersons;
            this.IsBusy = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            this.SignalDispatcher.ClearListeners(this);
            this.ContactPersons = null;
        }
        #endregion

        #region Signals
        #region GetContactPersonsSignal

        [SignalListener(ExecutionStage.BeforeSignal)]
        private void GetContactPersonsBeforeSignal(GetContactPersonsSignal signal)
        {
            this.IsBusy = true;
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetContactPersonsSuccessSignal(GetContactPersonsSignal signal)
        {
            // Stores the fetched list in the manager first and then reads it back, so later
            // readers of the manager get the same list this page shows.
            ServiceContainerManager.Default.Resolve<ContactPersonManager>().ContactPersons = signal.ContactPersons;
            this.ContactPersons = ServiceContainerManager.Default.Resolve<ContactPersonManager>().ContactPersons;
        }

        /// <summary>
        /// Failure leaves the current list in place; the Finalizer still clears IsBusy.
        /// </summary>
        [SignalListener(ExecutionStage.OnFail)]
        private void GetContactPersonsSignalFail(GetContactPersonsSignal signal)
        {
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetContactPersonsFinalizerSignal(GetContactPersonsSignal signal)
        {
            this.IsBusy = false;
        }
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Navigation is awaited before the contact is passed to RefreshDataService for the
        /// IContactPersonDetail target.
        /// </summary>
        private async Task OnContactSelected(ContactPersonEntityViewModel contactPerson)
        {
            await NavigationService.GetInstance().GoToAsync("/ContactPersonDetailView");
            await RefreshDataService.Instance.RefreshAsync<IContactPersonDetail>(null, contactPerson);
        }
        /// <summary>
        /// The parameter is ignored; only navigation happens.
        /// </summary>
        private async Task CreateContactPersonAsync(object parameter)
        {
            await NavigationService.GetInstance().GoToAsync("/ContactPersonCreateView");
        }
        #endregion
    }
}

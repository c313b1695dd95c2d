/*
 * Lists the organizations held by OrganizationManager and connects to the one the user selects.
 * Selecting sends ConnectToOrganizationSignal and sets IsBusy, which the Finalizer-stage listener
 * clears again. A GetBadgesSignal success copies its "total" counter into TotalCounter. Listeners
 * are registered in the constructor and cleared in Dispose.
 */
using System.Collections.Generic;
using Common.SoldeDex.Services;
using SelviLia.Framework.Extensibility;
using Parents.SoldeDex.Extensions;
using Parents.SoldeDex.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    public partial class OrganizationViewModel : BaseMenuViewModel
    {
        List<OrganizationEntityViewModel> _organizations;
        OrganizationEntityViewModel _selectedOrganization;

        public OrganizationViewModel() : base(AppResourcesService.Instance.GetValue("OrganizationTitle"), AppResourcesService.Instance.GetValue("OrganizationTitle"))
        {
            Organizations = new List<OrganizationEntityViewModel>();
            // The empty list assigned just before is a fresh instance, so it is always replaced
            // here by whatever the manager's Organizations returns.
            Organizations = ServiceContainerManager.Default.Resolve<Managers.OrganizationManager>().Organizations;
            SignalDispatcher.InitializeListeners(this);
        }

        public List<OrganizationEntityViewModel> Organizations
        {
            get
            {
                return _organizations;
            }
            set
            {
                if (Equals(Organizations, value))
                {
                    return;
                }
                _organizations = value;
                OnPropertyChanged(nameof(Organizations));
            }
        }

        public OrganizationEntityViewModel SelectedOrganization
        {
            get
            {
                return _selectedOrganization;
            }
            set
            {
                if (Equals(_selectedOrganization, value))
                {
                    return;
                }
                // Setting null leaves the previous organization stored.
                if (value == null)
                {
                    return;
                }

                _selectedOrganization = value;
                OnPropertyChanged(nameof(SelectedOrganization));
                // IsBusy stays true until LoginSignalFinalizer runs at the Finalizer stage of this
                // connect signal.
                IsBusy = true;
                SignalDispatcher.SendSignal(new ConnectToOrganizationSignal(value));
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            SignalDispatcher.ClearListeners(this);
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Finalizer)]
        void LoginSignalFinalizer(ConnectToOrganizationSignal signal)
        {
            IsBusy = false;
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Success)]
        void GetBadgesSignalSuccess(GetBadgesSignal signal)
        {
            // Only the "total" entry of the signal's counters is used.
            TotalCounter = signal.Counters["total"];
        }
    }
}

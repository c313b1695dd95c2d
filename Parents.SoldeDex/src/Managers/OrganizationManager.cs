/*
 * Handles three signal types. A LoginSignal gets its organisations from the proxy log-in, and the
 * same list is kept here. A ConnectToOrganizationSignal first moves NannyService to the
 * organisation's host, then fills the signal for later listeners, and after success sets the
 * shell's finance tabs. A successful LogoutSignal clears both kept values.
 */
using System.Collections.Generic;
using System.Linq;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Common.SoldeDex.Enums;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Logs the parent in on the brand proxy, keeps the parent's organisations and connects to the
    /// chosen one.
    /// </summary>
    public class OrganizationManager : BaseManager
    {
        /// <summary>
        /// Null until a LoginSignal is handled and again after log-out; after a log-in it is a
        /// list, empty when the server sent none.
        /// </summary>
        public List<OrganizationEntityViewModel> Organizations { get; private set; }

        /// <summary>
        /// Assigned only after every request in the connect handler has returned, so a connect that
        /// throws leaves the previous value in place.
        /// </summary>
        public OrganizationEntityViewModel CurrentOrganization { get; private set; }

        [SignalListener(ExecutionStage.OnSignal)]
        private void LoginSignalOn(LoginSignal signal)
        {
            var model = NannyService.Login(signal.UserName, signal.Password);
            // A null list in the answer becomes an empty one, so later listeners can enumerate it
            // without a null check.
            signal.Organizations = model.Organizations?.Select(o => new OrganizationEntityViewModel(o)).ToList()
                                   ?? new List<OrganizationEntityViewModel>();
            // The signal and this property share one list object, so a change through either is
            // seen by both.
            Organizations = signal.Organizations;
        }

        /// <summary>
        /// Points the client at the organisation's server, loads the parent there and fills the
        /// signal with what the managers keep.
        /// </summary>
        [SignalListener(ExecutionStage.OnSignal)]
        private void ConnectToOrganizationSignalOn(ConnectToOrganizationSignal signal)
        {
            // The host is set before the target-server log-in and before every request that
            // follows it.
            NannyService.SetOrganizationHost(signal.Organization.Url);
            var parent = NannyService.LoginToTargetServer(signal.Organization.Id);
            // Needs the parent's id from the target-server log-in, so it must come after it.
            var contactPersons = NannyService.GetContactPersons(parent.Id);

            signal.UserEntityViewModel = new UserEntityViewModel(parent);
            // Missing lists become empty ones, so listeners such as ParentManager receive non-null
            // lists.
            signal.Children = parent.Children?.Select(c => new UserEntityViewModel(c)).ToList() ?? new List<UserEntityViewModel>();
            signal.Cities = parent.Cities ?? new List<string>();
            signal.Nationalities = parent.Nationalities ?? new List<string>();
            signal.Roles = contactPersons.Roles?.Select(r => new RoleEntityViewModel(r)).ToList() ?? new List<RoleEntityViewModel>();
            signal.ContactPersons = contactPersons.ContactPersons?.Select(p => new ContactPersonEntityViewModel(p)).ToList()
                                    ?? new List<ContactPersonEntityViewModel>();
            // Unlike the lists above, this gets no empty default; ParentManager guards it with a
            // null check.
            signal.Salutations = NannyService.GetSalutations().Salutations;

            CurrentOrganization = signal.Organization;
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void ConnectToOrganizationSignalSuccess(ConnectToOrganizationSignal signal)
        {
            // Acts only when the current binding context is the shell; on any other page the tabs
            // keep their old value.
            if (NavigationService.GetInstance().GetCurrentNavigationBindingContext() is AppShellViewModel shell)
            {
                // default is the zero flag value. Both allowed gives Invoices | YearlyReports, one
                // allowed gives just that flag, and neither gives zero.
                shell.FinanceTabsAvailable =
                    (signal.Organization.IsAllowedInvoices ? FinanceTabsAvailability.Invoices : default) |
                    (signal.Organization.IsAllowedYearlyReports ? FinanceTabsAvailability.YearlyReports : default);
            }
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void LogoutSignalSuccess(LogoutSignal signal)
        {
            // Cleared only when the log-out succeeds.
            Organizations = null;
            CurrentOrganization = null;
        }
    }
}

using SelviLia.Framework.Extensibility;
using Parents.SoldeDex.Managers;

namespace Parents.SoldeDex.Helpers
{
    /// <summary>
    /// Whether the current organisation lets parents see who takes care of their child.
    /// </summary>
    public static class ScheduleEmployeesAvailabilityHelper
    {
        public static bool GetScheduleEmployeesAvailable()
        {
            return ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization?.IsAllowedScheduleEmployees == true;
        }
    }
}

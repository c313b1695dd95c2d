/*
 * Read-only view of an organization model. Identity, name, city, link and the feature flags for
 * the sections the organization allows are all read straight from the wrapped entity, with no
 * change events.
 */
using Xamarin.Essentials;
using Parents.SoldeDex.Communication.Common;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class OrganizationEntityViewModel : BaseEntityViewModel<OrganizationModel>
    {
        public OrganizationEntityViewModel(OrganizationModel entity = null) : base(entity) { }

        #region Properties

        public int Id => Entity.Id;

        public string Name => Entity.Name;

        public string City => Entity.City;

        public string Logo
        {
            get
            {
                // A null or empty LogoPath falls back to the app resource named SystemNannyLogo,
                // so a view gets that value instead of an empty path.
                if (string.IsNullOrEmpty(Entity.LogoPath))
                    return AppResourcesService.Instance.GetValue("SystemNannyLogo");
                return Entity.LogoPath;
            }
        }

        public string Url => Entity.Url;

        public bool IsAllowedInvoices => Entity.IsAllowedInvoices;

        public bool IsAllowedYearlyReports => Entity.IsAllowedYearlyReports;

        public bool IsAllowedScheduleEmployees => Entity.IsAllowedScheduleEmployees;

        public bool IsAllowedMedicalInfo => Entity.IsAllowedMedicalInfo;

        public bool IsAllowedAdditionalInfo => Entity.IsAllowedAdditionalInfo;

        #endregion
    }
}

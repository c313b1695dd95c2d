/*
 * Interface only: Init receives the running brand, and the getters return that brand, its
 * ResourceManager, a text looked up by key and the current culture.
 */
using System.Globalization;
using System.Resources;
using Common.SoldeDex.Enums;

namespace Common.SoldeDex.Services
{
    /// <summary>
    /// Texts and culture of the running brand.
    /// </summary>
    public interface IAppResourcesService
    {
        void Init(RootApplications rootApplication);

        RootApplications GetRootApplication();

        ResourceManager GetResourceManager();

        string GetValue(string key);

        CultureInfo GetCulture();

        void SetCulture(CultureInfo cultureInfo);
    }
}

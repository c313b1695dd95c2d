using System;
using System.Threading.Tasks;

namespace Parents.SoldeDex.Interfaces
{
    /// <summary>
    /// A page that takes data handed over by RefreshDataService.
    /// </summary>
    public interface IRefreshablePage
    {
        Task RefreshAsync(Enum reason, object payload = null);
    }
}

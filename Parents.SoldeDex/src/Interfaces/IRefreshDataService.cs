/*
 * Hands a refresh reason and optional payload to pages chosen by type T, which must implement
 * IRefreshablePage, synchronously or as a task.
 */
using System;
using System.Threading.Tasks;

namespace Parents.SoldeDex.Interfaces
{
    public interface IRefreshDataService
    {
        void Refresh<T>(Enum reasonOfRefresh, object payload = null) where T : IRefreshablePage;

        Task RefreshAsync<T>(Enum reasonOfRefresh, object payload = null) where T : IRefreshablePage;
    }
}

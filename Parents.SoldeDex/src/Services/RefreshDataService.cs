/*
 * Tells every open page of a given refreshable type to reload, passing a reason and an optional
 * payload. It asks NavigationService for the open pages, starts each page's RefreshAsync together
 * and waits for all of them. Refresh does the same work on a thread-pool thread without waiting.
 */
using Parents.SoldeDex.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parents.SoldeDex.Services
{
    public sealed class RefreshDataService : IRefreshDataService
    {
        private static IRefreshDataService _instance;

        private readonly NavigationService _shellNavigationService;

        /// <summary>
        /// Created on first access; both constructors are private, so this property is the only
        /// source of the service.
        /// </summary>
        public static IRefreshDataService Instance => _instance ?? (_instance = new RefreshDataService());

        private RefreshDataService() : this(NavigationService.GetInstance())
        {
        }

        private RefreshDataService(NavigationService shellNavigationService)
        {
            _shellNavigationService = shellNavigationService;
        }

        public void Refresh<TRefreshablePage>(Enum reasonOfRefresh, object payload = null) where TRefreshablePage : IRefreshablePage
        {
            // Returns as soon as the work is queued, so the caller does not learn when the refresh
            // ends.
            Task.Run(async () => await RefreshAsync<TRefreshablePage>(reasonOfRefresh, payload));
        }

        public async Task RefreshAsync<TRefreshablePage>(Enum reasonOfRefresh, object payload = null)where TRefreshablePage : IRefreshablePage
        {
            var refreshTasks = new List<Task>();

            var refreshablePages = _shellNavigationService.GetRefreshablePages<TRefreshablePage>();

            if (refreshablePages.Any())
            {
                // Every page refresh is started at once; with no matching pages nothing is awaited
                // and the method completes straight away.
                refreshTasks.AddRange(refreshablePages.Select(page => page.RefreshAsync(reasonOfRefresh, payload)));
            }

            if (refreshTasks.Any())
            {
                await Task.WhenAll(refreshTasks);
            }
        }
    }
}

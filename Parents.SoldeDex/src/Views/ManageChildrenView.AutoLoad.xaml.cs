using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
#if OTHER_APP
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class ManageChildrenView : ContentPage, IEventsSiblingsRefreshablePage, IRefreshablePage
    {
#if OTHER_APP
        protected override void OnAppearing()
        {
            if (StaticRepository.maintablevievrefresch == true)
            {
                var scrollView = (ScrollView) scroll;

                scrollView.ForceLayout();
                // Deferred to a later main-thread pass so the sizes read below reflect the forced
                // layout rather than stale values from before it.
                MainThread.BeginInvokeOnMainThread(() => {
                    var currHeight = scrollView.ContentSize.Height;
                    var visibleHeight = scrollView.Height;
                    var visibleEventsCount = 0;

                    context?.VisibleStatusEvents?.ForEach(vse => {visibleEventsCount += vse.Events.Count;});

                    // Null-conditional counting above leaves zero when context is null, yet
                    // context is dereferenced here without a check.
                    if (visibleEventsCount < 10 && !context.IsLoading)
                    {
                        context.LoadMore();
                    }
                });

                // Cleared right away, before the queued check runs, so appearing again will not
                // queue a second load.
                StaticRepository.maintablevievrefresch = false;
            }
        }
#endif
    }
}

// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling (InfiniteScrollBehavior, IInfiniteScrollLoader): a ListView that asks its items source for more when the last item appears.
using System.Collections;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    /// <summary>An items source that can fetch more items.</summary>
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }

    /// <summary>
    /// When the ListView's last item appears and its ItemsSource is an IInfiniteScrollLoader that
    /// can load more, asks it to load more, once at a time.
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        private ListView _listView;
        private bool _isLoadingMore;

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            _listView = bindable;
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemAppearing -= OnItemAppearing;
            _listView = null;
            base.OnDetachingFrom(bindable);
        }

        private async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (_isLoadingMore || !(_listView.ItemsSource is IList items) || items.Count == 0)
                return;
            if (e.Item != items[items.Count - 1] || !(items is IInfiniteScrollLoader loader) || !loader.CanLoadMore)
                return;

            _isLoadingMore = true;
            try
            {
                await loader.LoadMoreAsync();
            }
            finally
            {
                _isLoadingMore = false;
            }
        }
    }
}

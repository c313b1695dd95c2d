// Stand-in for Xamarin.Forms.Extended.InfiniteScrolling (InfiniteScrollCollection<T>): an ObservableCollection that loads its next page through callbacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    /// <summary>
    /// LoadMoreAsync appends what OnLoadMore returns; CanLoadMore asks OnCanLoadMore.
    /// </summary>
    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        public InfiniteScrollCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public async Task LoadMoreAsync()
        {
            if (OnLoadMore == null)
                return;

            var items = await OnLoadMore();
            foreach (var item in items ?? new T[0])
                Add(item);
        }
    }
}

using System;
using System.Collections.ObjectModel;

namespace Common.SoldeDex.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Removes every item matching the predicate, one Remove (and one change event) per item.
        /// </summary>
        public static int RemoveAll<T>(this ObservableCollection<T> collection, Predicate<T> match)
        {
            var removed = 0;
            for (var i = collection.Count - 1; i >= 0; i--)
            {
                if (match(collection[i]))
                {
                    collection.RemoveAt(i);
                    removed++;
                }
            }

            return removed;
        }
    }
}

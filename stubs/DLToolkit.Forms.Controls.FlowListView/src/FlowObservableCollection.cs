// Stand-in for DLToolkit.Forms.Controls.FlowListView (FlowObservableCollection<T>): the items source of a FlowListView, filled in batches.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DLToolkit.Forms.Controls
{
    public class FlowObservableCollection<T> : ObservableCollection<T>
    {
        public FlowObservableCollection()
        {
        }

        /// <summary>Adds the items with one change notification, so the list lays out its rows once.</summary>
        public void AddRange(IEnumerable<T> range)
        {
            CheckReentrancy();
            var startIndex = Count;
            var added = range.ToList();
            foreach (var item in added)
                Items.Add(item);

            if (added.Count == 0)
                return;

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Common.SoldeDex.Controls.Calendar.Models
{
    /// <summary>
    /// The events of the calendar by day. Adding to a day that already has events appends to its
    /// list; every addition raises CollectionChanged so a calendar shows it.
    /// </summary>
    public class EventCollection : Dictionary<DateTime, ICollection>, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public new void Add(DateTime date, ICollection events)
        {
            AddWithoutNotification(date, events);
            OnCollectionChanged();
        }

        public void AddRange<T>(IEnumerable<KeyValuePair<DateTime, ICollection>> events)
        {
            foreach (var dayEvents in events.ToList())
                AddWithoutNotification(dayEvents.Key, new List<T>(dayEvents.Value.Cast<T>()));
            OnCollectionChanged();
        }

        private void AddWithoutNotification(DateTime date, ICollection events)
        {
            if (TryGetValue(date, out var existing) && existing is IList list && !list.IsFixedSize && !list.IsReadOnly)
            {
                foreach (var item in events)
                    list.Add(item);
            }
            else
            {
                this[date] = events;
            }
        }

        private void OnCollectionChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

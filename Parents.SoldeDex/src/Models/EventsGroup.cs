/*
 * Holds a set of schedule events that share one EventType, as an observable collection suited to
 * grouped lists. The event type decides the group's display text and indicator colour. Both are
 * computed on each read, so the Type setter raises change notifications for them as well as for
 * itself.
 */
using Common.SoldeDex.Helpers;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Resources;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace Parents.SoldeDex.Models
{
    /// <summary>
    /// Calling base(events) copies the items into the group when it is built. The Events property
    /// keeps a reference to the collection that was passed in.
    /// </summary>
    public class EventsGroup<T> : ObservableCollection<T> where T : Group
    {
        public EventType Type
        {
            get => _type;
            private set
            {
                // If the new value is equal to the current one, nothing is raised. In the
                // constructor this happens when type is the default EventType, but no handler is
                // attached at that point anyway.
                if (_type == value)
                {
                    return;
                }

                _type = value;
                // TypeText and IndicatorColor have no backing fields, so they are notified here,
                // where the value they depend on changes.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TypeText)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IndicatorColor)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Type)));
            }
        }

        public ObservableCollection<T> Events
        {
            get => _events;
            private set
            {
                // ObservableCollection does not override Equals, so this check compares
                // references.
                if (Equals(_events, value))
                {
                    return;
                }

                _events = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Events)));
            }
        }

        public string TypeText
        {
            get
            {
                // Any EventType without its own case maps to an empty string.
                return Type switch
                {
                    EventType.CancelledCare => SoldeDexAppResources.CancelledCare,
                    EventType.PlacementRequest => SoldeDexAppResources.PlacementRequests,
                    EventType.CareMoments => SoldeDexAppResources.CareMoments,
                    EventType.PreferredPlacement => SoldeDexAppResources.PreferredPlacement,
                    _ => string.Empty,
                };
            }
        }

        public Color IndicatorColor
        {
            get
            {
                // Any EventType without its own case falls back to gray.
                return Type switch
                {
                    EventType.CancelledCare => ScheduleIndicatorsColorsHelper.DaypartCancelled,
                    EventType.CareMoments => ScheduleIndicatorsColorsHelper.ChildExpected,
                    EventType.PlacementRequest => ScheduleIndicatorsColorsHelper.RequestInProgress,
                    EventType.PreferredPlacement => ScheduleIndicatorsColorsHelper.PreferredDaypart,
                    _ => ScheduleIndicatorsColorsHelper.Gray,
                };
            }
        }

        public EventsGroup(EventType type, ObservableCollection<T> events) : base(events)
        {
            Type = type;
            Events = events;
        }

        #region -- Private fields --

        private ObservableCollection<T> _events;
        private EventType _type;

        #endregion
    }
}

/*
 * Holds the schedule events a parent picked for one child, groups them by event type for display,
 * and submits each group. Assigning SelectedEvents sorts the list by day and rebuilds EventsGroups
 * through SetEventsGroups. The remove and clear commands edit the list in place and rebuild the
 * groups the same way. Managing a group either sends a ManageScheduleEventsSignal with the group's
 * events that carry an action or, for place changes, opens a popup. The signal listeners track the
 * busy flag, drop submitted events on success, resend with extra placement allowed after
 * confirmation, and leave the page once nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Storage;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views.Popups;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Parents.SoldeDex.ViewModels
{
    public class ManageEventsViewModel : BaseViewModel
    {
        #region Private members
        /// <summary>
        /// Sorted by Day whenever assigned through the property; the in-place RemoveAll calls
        /// elsewhere keep that order.
        /// </summary>
        private List<ScheduleEvent> _selectedEvents;
        /// <summary>
        /// One group per EventType, built from SelectedEvents; it is rebuilt by clearing it and
        /// calling SetEventsGroups again.
        /// </summary>
        private ObservableCollection<EventsGroup<ScheduleEvent>> _eventsGroups;
        private int _parentId;
        private ChildEntityViewModel _child;
        #endregion

        #region Events 
        /// <summary>
        /// Raised after one type's events or all events are removed; the sender is the EventType,
        /// or the raw command parameter when it was not one, and the args are null.
        /// </summary>
        public event EventHandler ClearAll;
        /// <summary>
        /// Raised after a single event is removed, with that ScheduleEvent as sender and null args.
        /// </summary>
        public event EventHandler ClearEvent;
        #endregion

        #region Properties
        public List<ScheduleEvent> SelectedEvents
        {
            get
            {
                return _selectedEvents;
            }
            set
            {
                // List does not override Equals, so this compares references: assigning the same
                // instance does nothing, while a new list with the same items still rebuilds the
                // groups.
                if (Equals(SelectedEvents, value))
                {
                    return;
                }

                // Stores a new sorted copy, so later changes to the caller's list do not reach it,
                // and a null value throws here. Child must be set before a non-empty list is
                // assigned, because SetEventsGroups reads Child.Id.
                _selectedEvents = value.OrderBy(gr => gr.Day).ToList();
                EventsGroups.Clear();
                // SetEventsGroups contains no await, so it runs to completion inside this call
                // even though its Task is not awaited.
                SetEventsGroups();
                OnPropertyChanged();
            }
        }
        public ObservableCollection<EventsGroup<ScheduleEvent>> EventsGroups
        {
            get => _eventsGroups;
            set
            {
                if (Equals(EventsGroups, value))
                {
                    return;
                }

                _eventsGroups = value;
                OnPropertyChanged();
            }
        }
        public int ParentId
        {
            get => _parentId;
            set
            {
                if (_parentId == value)
                {
                    return;
                }

                _parentId = value;
                OnPropertyChanged();
            }
        }
        public ChildEntityViewModel Child
        {
            get => _child;
            set
            {
                if (Equals(_child, value))
                {
                    return;
                }

                _child = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each access of a command property builds a new DelegateCommand wrapping the async
        /// handler.
        /// </summary>
        public ICommand ManageEventsGroupCommand
        {
            get
            {
                return new DelegateCommand(async o => await ManageEventsGroupAsync(o));
            }
        }
        public ICommand ClearAllEventsCommand
        {
            get
            {
                return new DelegateCommand(async o => await ClearAllEventsAsync(o));
            }
        }
        public ICommand RemoveEventCommand
        {
            get
            {
                return new DelegateCommand(async o => await RemoveEventAsync(o));
            }
        }
        public ICommand EditEventCommand
        {
            get
            {
                return new DelegateCommand(async o => await EditEventAsync(o));
            }
        }
        #endregion

        #region Managers
        /// <summary>
        /// Resolved from the default service container when the view model is constructed; it
        /// supplies the children for the siblings popup.
        /// </summary>
        public ChilldManager ChildManager = ServiceContainerManager.Default.Resolve<ChilldManager>(null);
        #endregion

        #region Constructor
        public ManageEventsViewModel() : base(string.Empty)
        {
            // EventsGroups must exist before SelectedEvents is assigned, since the setter clears
            // it. The empty list also means SetEventsGroups never reads the still-null Child.
            EventsGroups = new ObservableCollection<EventsGroup<ScheduleEvent>>();
            SelectedEvents = new List<ScheduleEvent>();
        }
        #endregion

        #region Public methods
        public void OnInitialize()
        {
            InitializeListeners();
            // Collapses every event's side menu so no row starts with its menu expanded.
            foreach (var eventsGroup in EventsGroups)
            {
                eventsGroup.ForEach(se => se.SideMenuState = SideMenuState.Collapsed);
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            ClearListeners();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Walks SelectedEvents in day order and adds a group at the first event of each type,
        /// holding all events of that type in the same order. For example, Birthday on the 1st,
        /// NewPlacement on the 2nd and Birthday on the 3rd give Birthday{1st, 3rd} then
        /// NewPlacement{2nd}. Callers clear EventsGroups first; otherwise the Any check would skip
        /// types that still have a stale group.
        /// </summary>
        private async Task SetEventsGroups()
        {
            foreach (var selectedEvent in SelectedEvents)
            {
                // Runs before the type check, so every selected event gets its SiblingsIds reset
                // to just the current child.
                selectedEvent.SiblingsIds = new List<int> { Child.Id };
                if (EventsGroups.Any(eg => eg.Type == selectedEvent.Type))
                {
                    continue;
                }

                var newGroup = new ObservableCollection<ScheduleEvent>(SelectedEvents.Where(e => e.Type == selectedEvent.Type));
                EventsGroups.Add(new EventsGroup<ScheduleEvent>(selectedEvent.Type, newGroup));
            }
        }
        /// <summary>
        /// Ignores parameters that are not an EventType, and types other than the four handled do
        /// nothing beyond collapsing the side menus.
        /// </summary>
        private async Task ManageEventsGroupAsync(object parameter)
        {
            if (parameter is EventType eventType)
            {
                foreach (var eventsGroup in EventsGroups)
                {
                    eventsGroup.ForEach(e => e.SideMenuState = SideMenuState.Collapsed);
                }

                switch (eventType)
                {
                    case EventType.NewPlacement:
                        // Single throws if no group of this type exists; only events with a
                        // Action other than None are submitted, and none triggers the warning instead.
                        if (EventsGroups.Single(eg => eg.Type == EventType.NewPlacement).Where(eg => eg.Action != Actions.None).Count() == 0)
                        {
                            ShowManageWarning();
                            break;
                        }
                        // The filtered sequence is passed unevaluated, so it reflects the group's
                        // contents whenever the signal enumerates it; the success listener later
                        // removes these events from the selection.
                        SignalDispatcher.SendSignal(new Signals.ManageScheduleEventsSignal(EventsGroups.Single(eg => eg.Type == EventType.NewPlacement).Where(eg => eg.Action != Actions.None), 0, ParentId));
                        break;
                    case EventType.ChangeOfPlace:
                        // Place changes are counted straight from SelectedEvents with no Action
                        // filter and no group lookup, so a missing group cannot throw here.
                        if(SelectedEvents.Where(eg => eg.Type == EventType.ChangeOfPlace).Count() == 0)
                        {
                            ShowManageWarning();
                            break;
                        }
                        // The popup receives every selected place-change event and the parent id,
                        // and this call awaits its ShowAsync task.
                        await new SetEventsUnavailabilityPopup(SelectedEvents.Where(eg => eg.Type == EventType.ChangeOfPlace), ParentId).ShowAsync();
                        break;
                    case EventType.Birthday:
                        // Same flow as NewPlacement: warn when no Birthday event has an action,
                        // otherwise submit those that do.
                        if (EventsGroups.Single(eg => eg.Type == EventType.Birthday).Where(eg => eg.Action != Actions.None).Count() == 0)
                        {
                            ShowManageWarning();
                            break;
                        }
                        SignalDispatcher.SendSignal(new Signals.ManageScheduleEventsSignal(EventsGroups.Single(eg => eg.Type == EventType.Birthday).Where(eg => eg.Action != Actions.None), 0, ParentId));
                        break;
                    case EventType.PlannedDay:
                        if (EventsGroups.Single(eg => eg.Type == EventType.PlannedDay).Where(eg => eg.Action != Actions.None).Count() == 0)
                        {
                            ShowManageWarning();
                            break;
                        }
                        SignalDispatcher.SendSignal(new Signals.ManageScheduleEventsSignal(EventsGroups.Single(eg => eg.Type == EventType.PlannedDay).Where(eg => eg.Action != Actions.None), 0, ParentId));
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// An EventType parameter clears only that type: its events are deselected and removed, and
        /// the remaining groups are rebuilt. Any other parameter, including null, empties the whole
        /// selection, notifies subscribers and then pops the page.
        /// </summary>
        private async Task ClearAllEventsAsync(object parameter)
        {
            if (parameter is EventType eventType)
            {
                // Events are deselected before RemoveAll, since afterwards they are no longer
                // reachable through SelectedEvents.
                foreach (var s in SelectedEvents.FindAll(se => se.Type == eventType))
                {
                    s.IsSelected = false;
                }

                SelectedEvents.RemoveAll(se => se.Type == eventType);
                EventsGroups.Clear();
                await SetEventsGroups();
                ClearAll?.Invoke(eventType, null);
            }
            else
            {
                SelectedEvents.Clear();
                EventsGroups.Clear();
                ClearAll?.Invoke(parameter, null);
                await NavigationService.GetInstance().PopAsync();
            }
        }
        private async Task RemoveEventAsync(object parameter)
        {
            if (parameter is ScheduleEvent scheduleEvent)
            {
                scheduleEvent.IsSelected = false;
                // An event is matched by Id, PartDay and calendar date together; for example,
                // removing Id 5 in the morning of the 3rd leaves Id 5 in the afternoon of the 3rd
                // selected.
                SelectedEvents.RemoveAll(se => se.Id == scheduleEvent.Id && se.PartDay == scheduleEvent.PartDay && se.Day.Date == scheduleEvent.Day.Date);
                foreach (var eg in EventsGroups)
                {
                    eg.Remove(scheduleEvent);
                }

                EventsGroups.Clear();
                await SetEventsGroups();
                ClearEvent?.Invoke(scheduleEvent, null);
            }
        }
        /// <summary>
        /// Removes each given event from the selection with the same Id, PartDay and date key as
        /// RemoveEventAsync, but leaves IsSelected and ClearEvent untouched.
        /// </summary>
        private async Task ClearEventsAsync(IEnumerable<ScheduleEvent> events)
        {
            foreach (var scheduleEvent in events)
            {
                SelectedEvents.RemoveAll(e => e.Id == scheduleEvent.Id && e.PartDay == scheduleEvent.PartDay && e.Day.Date == scheduleEvent.Day.Date);
            }

            EventsGroups.Clear();
            await SetEventsGroups();
        }
        private async Task EditEventAsync(object parameter)
        {
            if (parameter is ScheduleEvent scheduleEvent)
            {
                // Copies the stored time range for the event's day part into the TimeStart and
                // TimeEnd strings; any other day part leaves both as they were.
                switch (scheduleEvent.PartDay)
                {
                    case DayPart.Morning:
                        scheduleEvent.TimeStart = scheduleEvent.MorningTime.StartTime.ToString();
                        scheduleEvent.TimeEnd = scheduleEvent.MorningTime.EndTime.ToString();
                        break;
                    case DayPart.Afternoon:
                        scheduleEvent.TimeStart = scheduleEvent.AfternoonTime.StartTime.ToString();
                        scheduleEvent.TimeEnd = scheduleEvent.AfternoonTime.EndTime.ToString();
                        break;
                }

                await NavigationService.GetInstance().GoToAsync("/EditPlacementView");
                await RefreshDataService.Instance.RefreshAsync<Interfaces.IEditPlacementPage>(null, payload: new Models.Payloads.EditPlacementPayload { Child = Child, ScheduleEvent = scheduleEvent });
            }
        }
        private void ShowManageWarning()
        {
            // Shows a localized warning with an empty title and a single Ok button whenever a
            // group has nothing to submit.
            ManageEventsViewModel.ViewManager.ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("WarningManageEventsSchedule"), AppResourcesService.Instance.GetValue("Ok"));
        }
        #endregion

        #region Signals
        /// <summary>
        /// Marks the view busy before the signal runs.
        /// </summary>
        [SignalListener(ExecutionStage.BeforeExec)]
        void ManageScheduleEventsSignalBeforeSignal(Signals.ManageScheduleEventsSignal signal)
        {
            IsBusy = true;
        }
        /// <summary>
        /// Three outcomes: plain success drops the submitted events and clears the busy flag; a
        /// response with Info asks the user and, on confirmation, resends the same signal with
        /// AllowExtraPlacement set to 1; a failed response without Info changes nothing.
        /// Afterwards, an empty selection opens the siblings popup for every known child and then
        /// leaves the page.
        /// </summary>
        [SignalListener(ExecutionStage.SuccessBeforePostExec)]
        async Task ManageScheduleEventsSignalSuccess(Signals.ManageScheduleEventsSignal signal)
        {
            if(signal.Response.Success && signal.Response.Info == null)
            {
                await ClearEventsAsync(signal.Events);
                IsBusy = false;
            }
            else if (signal.Response.Info != null)
            {
                if (await ManageEventsViewModel.ViewManager.ShowAlert(string.Empty, signal.Response.Info, AppResourcesService.Instance.GetValue("Ok"), AppResourcesService.Instance.GetValue("Cancel")))
                {
                    // The same signal object is reused, so its events and ParentId go out again
                    // unchanged apart from this flag.
                    signal.AllowExtraPlacement = 1;
                    SignalDispatcher.SendSignal(signal);
                }
            }

            if(SelectedEvents.Count == 0)
            {
                await new ManageSiblingsPopup(ChildManager.Children.ToList<UserEntityViewModel>()).ShowAsync();
                await NavigationService.GetInstance().PopAsync();
            }
        }
        [SignalListener(ExecutionStage.FailPostExec)]
        void ManageScheduleEventsSignalOnFail(Signals.ManageScheduleEventsSignal signal)
        {
            ShowErrorAsync(signal);
        }
        [SignalListener(ExecutionStage.FinalyPostExec)]
        void ManageScheduleEventsSignalFinalizer(Signals.ManageScheduleEventsSignal signal)
        {
            // Resets the busy flag at the final stage; the Info branch of the success listener
            // does not reset it itself.
            IsBusy = false;
        }
        #endregion
    }
}

using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
#if OTHER_APP
using SelviLia.Framework.Mobile.Tooling.Logging;
#endif
using SelviLia.Framework.Ui.Commands;
using SelviLia.Framework.Ui.ViewModel;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using static Parents.SoldeDex.Communication.Models.NewPlacementGroupModel;
using Parents.SoldeDex.Extensions;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views;
using Parents.SoldeDex.Views.Popups;
using Rg.Plugins.Popup.Enums;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    public class EditSiblingsPlacementViewModel : BaseViewModel
    {
        private TimeRangeSelectionPopup timeRangePopup = null;

        private ChildEntityViewModel _child;
        public ChildEntityViewModel Child
        {
            get
            {
                return _child;
            }
            set
            {
                if (Equals(_child, value)) return;

                _child = value;
                OnPropertyChanged("Child");
            }
        }

        private ScheduleEventWithSiblings _selectedGroup;
        public ScheduleEventWithSiblings SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                if (Equals(_selectedGroup, value)) return;

                // The completion handler is detached from the last popup before switching groups,
                // so a late result cannot write into the newly selected group.
                if (timeRangePopup != null)
                    timeRangePopup.TimeRangeCompleted -= TimeRangeCompletedHandler;

                _selectedGroup = value;
                OnPropertyChanged("SelectedGroup");
            }
        }

        private DayPartTime _suggestedTime;
        public DayPartTime SuggestedTime
        {
            get { return _suggestedTime; }
            set
            {
                if (_suggestedTime == value) return;
                _suggestedTime = value;
                OnPropertyChanged("SuggestedTime");
            }
        }

        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                if (DateTime.Equals(_selectedDate, value)) return;

                _selectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand instance.
        /// </summary>
        public ICommand UpdateTimeCommand
        {
            get { return new DelegateCommand(async (o) => await UpdateTimeAsync(o)); }
        }

        public ICommand ResetTimeCommand
        {
            get { return new DelegateCommand(async (o) => await ResetTimeAsync(o)); }
        }

        public ICommand SaveEditPlacementCommand
        {
            get { return new DelegateCommand(async (o) => await SaveEditPlacementAsync(o)); }
        }

        public ICommand RemoveEventCommand
        {
            get { return new DelegateCommand(async (o) => await RemoveEventAsync(o)); }
        }

        public EditSiblingsPlacementViewModel() : base(string.Empty)
        {
        }

        public void OnInitialize()
        {
            InitializeListeners();

            // The group-info request takes the localized "Morning"/"Afternoon" label rather than
            // the raw day-part key; the key is compared lower-cased because SelectedGroup.DayPart
            // holds the enum name in lower case.
            SignalDispatcher.SendSignal(new GetGroupInfoSingnal(SelectedGroup.Date, SelectedGroup.DayPart == DayPart.morning.ToString().ToLowerInvariant() ?
                AppResourcesService.Instance.GetValue("Morning") : AppResourcesService.Instance.GetValue("Afternoon"), SelectedGroup.GroupId, SelectedGroup.RouteId));
            // Budgets are asked for at the booking's start moment when TimeStart is set, e.g. date
            // 2024-03-04 plus "07:30" gives 07:30 that day; otherwise at midnight of SelectedDate.
            // TimeStart must parse as a TimeSpan under the invariant culture or this throws.
            SignalDispatcher.SendSignal(new GetBudgetsSignal(SelectedGroup.RouteId, SelectedGroup.TimeStart != null ? SelectedDate.Add(TimeSpan.Parse(SelectedGroup.TimeStart, CultureInfo.InvariantCulture)) : SelectedDate));
        }

        public override void Dispose()
        {
            base.Dispose();
            // Listeners are cleared so signals no longer reach a disposed view model.
            ClearListeners();
        }

        private object ImageToImageSource(string fileName)
        {
            // An empty or whitespace name is cast to ImageSource directly instead of being loaded
            // as an embedded resource.
            if (string.IsNullOrWhiteSpace(fileName)) return (ImageSource)fileName;
            else return ImageSource.FromResource(fileName);
        }

        private async Task UpdateTimeAsync(object parameter)
        {
            switch ((DayPart)parameter)
            {
                case DayPart.morning:
                    // An existing morning time is preferred over the suggestion as the popup's
                    // starting range; the suggestion is also passed on separately.
                    timeRangePopup = new TimeRangeSelectionPopup(new DayPartTime(SelectedGroup.MorningTime != null ? SelectedGroup.MorningTime : SuggestedTime), DayPart.morning, SuggestedTime);
                    break;
                case DayPart.afternoon:
                    timeRangePopup = new TimeRangeSelectionPopup(new DayPartTime(SelectedGroup.AfternoonTime != null ? SelectedGroup.AfternoonTime : SuggestedTime), DayPart.afternoon, SuggestedTime);
                    break;
            }

            // The handler is attached to each new popup; an unknown day part leaves timeRangePopup
            // as it was, and on first use it is still null.
            timeRangePopup.TimeRangeCompleted += TimeRangeCompletedHandler;

            await timeRangePopup.ShowAsync(true);
        }

        /// <summary>
        /// Resetting toggles: a time equal to the suggestion is cleared to null, any other set time
        /// goes back to the suggestion, and a null time stays null.
        /// </summary>
        private async Task ResetTimeAsync(object parameter)
        {
            switch ((DayPart)parameter)
            {
                case DayPart.morning:
                    if (SelectedGroup.MorningTime == SuggestedTime)
                    {
                        SelectedGroup.MorningTime = null;
                    }
                    else if (SelectedGroup.MorningTime != null)
                    {
                        ResetTimeToSuggested((DayPart)parameter);
                    }
                    break;

                case DayPart.afternoon:
                    if (SelectedGroup.AfternoonTime == SuggestedTime)
                    {
                        SelectedGroup.AfternoonTime = null;
                    }
                    else if (SelectedGroup.AfternoonTime != null)
                    {
                        ResetTimeToSuggested((DayPart)parameter);
                    }
                    break;
            }
        }

        private async Task SaveEditPlacementAsync(object parameter)
        {
            // Editing pages are told about the edited group before this page is popped, so they
            // hold the change when shown again.
            RefreshDataService.Instance.Refresh<IEventsSiblingsRefreshablePage>(Actions.edit, SelectedGroup);
            await NavigationService.GetInstance().PopAsync();
        }

        private async Task RemoveEventAsync(object parameter)
        {
            var selectedEvent = parameter as ScheduleEvent;

            // Request-type events and non-event parameters cannot be removed from here.
            if (selectedEvent == null || selectedEvent.Type == EventType.request)
            {
                return;
            };

            // Removal and navigation back only happen after the parent confirms in the popup.
            await new ActionRequestConfirmationPopup(selectedEvent, async () =>
            {
                RefreshDataService.Instance.Refresh<IEventsSiblingsRefreshablePage>(Actions.remove, SelectedGroup);
                await NavigationService.GetInstance().PopAsync();
            }).ShowAsync(true);
        }

        private void TimeRangeCompletedHandler(DayPartTime timeRange)
        {
            // The target day part comes from the popup that raised the event, so timeRangePopup
            // must still reference that popup when this runs.
            switch (timeRangePopup.DayPart)
            {
                case DayPart.morning:
                    SelectedGroup.MorningTime = timeRange;
                    break;
                case DayPart.afternoon:
                    SelectedGroup.AfternoonTime = timeRange;
                    break;
            }

            // Both display strings are raised because one handler serves both day parts; the names
            // are raised on this view model, not on SelectedGroup.
            OnPropertyChanged(nameof(SelectedGroup.MorningTimeString));
            OnPropertyChanged(nameof(SelectedGroup.AfternoonTimeString));
        }

        public void ResetTimeToSuggested(DayPart dayPart)
        {
            switch (dayPart)
            {
                case DayPart.morning:
                    SelectedGroup.MorningTime = SuggestedTime;
                    break;
                case DayPart.afternoon:
                    SelectedGroup.AfternoonTime = SuggestedTime;
                    break;
            }
        }

        [SignalListener(ExecutionStage.OnBeforeSignal)]
        private void GetGroupInfoBeforeSignal(GetGroupInfoSingnal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetGroupInfoOnSuccess(GetGroupInfoSingnal signal)
        {
            // From and To must be TimeSpan-parseable; TimeSpan.Parse without a culture uses the
            // current one.
            SuggestedTime = new DayPartTime() { StartTime = TimeSpan.Parse(signal.Response.Data.From), EndTime = TimeSpan.Parse(signal.Response.Data.To) };

            // A comment the parent already has is kept; the group's comment only fills an empty
            // one.
            if (string.IsNullOrEmpty(SelectedGroup.Comment))
            {
                SelectedGroup.Comment = signal.Response.Data.Comment;
            }
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetGroupInfoOnFail(GetGroupInfoSingnal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.OnFinally)]
        private void GetGroupInfoFinalizer(GetGroupInfoSingnal signal)
        {
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetBudgetsOnFail(GetBudgetsSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void OnGetBudgets(GetBudgetsSignal signal)
        {
            SelectedGroup.FlexBudget = signal.FlexBudget;
            SelectedGroup.AbsenceBudget = signal.AbsenceBudget;
            SelectedGroup.VacationBudget = signal.VacationBudget;
        }
    }
}

/*
 * Edits one scheduled event: its morning and afternoon times through a time-range popup, clearing
 * of the day part the event is not for, saving and removal. Time changes are written straight into
 * SelectedGroup, not into a copy held here. Save and remove hand that object to
 * IEventsManageablePage through RefreshDataService with Actions.Edit or Actions.Remove, then pop
 * this page. The time commands take a DayPart parameter and the remove command a ScheduleEvent;
 * SelectedGroup must be set before any command runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views.Popups;
using static Parents.SoldeDex.Communication.Models.NewPlacementGroupModel;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// View model behind the edit screen of one of the events chosen on the manage-events screen:
    /// the changed times and comment, or the removal, go back to that screen, which sends them.
    /// </summary>
    public class EditPlacementViewModel : BaseViewModel
    {
        #region Private members
        /// <summary>
        /// The popup last opened, kept so the completion handler can read which day part it was
        /// opened for.
        /// </summary>
        private TimeRangeSelectionPopup _timeRangePopup;
        private ChildEntityViewModel _child;
        private ScheduleEvent _selectedGroup;
        private DateTime _selectedDate;
        #endregion

        #region Properties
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
        public ScheduleEvent SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                if (Equals(_selectedGroup, value))
                {
                    return;
                }

                _selectedGroup = value;
                OnPropertyChanged();
            }
        }
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                // DateTime is compared by value, while the other setters use Equals.
                if (_selectedDate == value)
                {
                    return;
                }

                _selectedDate = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The time commands cast their parameter to DayPart, so any other value fails the cast.
        /// </summary>
        public ICommand UpdateTimeCommand => new DelegateCommand(async o => await UpdateTimeAsync(o));
        public ICommand ResetTimeCommand => new DelegateCommand(async o => await ResetTimeAsync(o));
        public ICommand SaveEditPlacementCommand => new DelegateCommand(async o => await SaveEditPlacementAsync(o));
        public ICommand RemoveEventCommand => new DelegateCommand(async o => await RemoveEventAsync(o));
        #endregion

        #region Constructor
        public EditPlacementViewModel() : base(string.Empty)
        {
        }
        #endregion

        #region Public methods
        public void OnInitialize()
        {
            InitializeListeners();
        }
        #endregion

        #region Private methods
        private async Task UpdateTimeAsync(object parameter)
        {
            // Any part other than Morning, such as Afternoon, edits the afternoon time.
            var time = (DayPart)parameter == DayPart.Morning ? SelectedGroup.MorningTime : SelectedGroup.AfternoonTime;
            // The popup starts from a DayPartTime built from the current time of that part, which
            // can be null after a reset.
            _timeRangePopup = new TimeRangeSelectionPopup(new DayPartTime(time), (DayPart)parameter);
            // Each call builds a new popup, so each popup carries a single subscription of the
            // handler.
            _timeRangePopup.TimeRangeCompleted += TimeRangeCompletedHandler;
            await _timeRangePopup.ShowAsync(true);
        }
        private async Task ResetTimeAsync(object parameter)
        {
            // The event's own day part keeps a time; the other one is cleared.
            if ((DayPart)parameter == DayPart.Morning && SelectedGroup.PartDay != DayPart.Morning)
            {
                // Example: for an Afternoon event, Morning clears the morning time while Afternoon
                // changes nothing.
                SelectedGroup.MorningTime = null;
            }
            else if ((DayPart)parameter == DayPart.Afternoon && SelectedGroup.PartDay != DayPart.Afternoon)
            {
                SelectedGroup.AfternoonTime = null;
            }
        }
        private async Task SaveEditPlacementAsync(object parameter)
        {
            // The edited event reaches the manage screen before this page closes.
            await RefreshDataService.Instance.RefreshAsync<IEventsManageablePage>(Actions.Edit, SelectedGroup);
            await NavigationService.GetInstance().PopAsync();
        }
        private async Task RemoveEventAsync(object parameter)
        {
            // A parameter that is not a ScheduleEvent does nothing; the event matched here only
            // goes to the confirmation popup, while the removal passes SelectedGroup.
            if (parameter is ScheduleEvent selectedEvent)
            {
                // The removal and the pop run only inside the popup's confirm callback.
                await new ActionRequestConfirmationPopup(selectedEvent, async () =>
                {
                    await RefreshDataService.Instance.RefreshAsync<IEventsManageablePage>(Actions.Remove, SelectedGroup);
                    await NavigationService.GetInstance().PopAsync();
                }).ShowAsync(true);
            }
        }
        private void TimeRangeCompletedHandler(DayPartTime timeRange)
        {
            // The part comes from the popup that raised the event; anything but Morning goes to
            // the afternoon time.
            if (_timeRangePopup.DayPart == DayPart.Morning)
            {
                SelectedGroup.MorningTime = timeRange;
            }
            else
            {
                SelectedGroup.AfternoonTime = timeRange;
            }
        }
        #endregion
    }
}

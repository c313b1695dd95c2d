/*
 * Declares the schedule models: selectable groups and events shown in calendars and lists,
 * siblings with their day parts, month and period answers, employee schedules, budgets and group
 * info. SelectableModel raises the change notice for IsSelected, and ScheduleEvent uses the same
 * notice for its two day-part times and its side menu state, so bound views refresh when these
 * change. Group also implements IColoredIndicator by turning its hex text into a Xamarin.Forms
 * Color. The remaining classes are plain Newtonsoft targets with snake_case keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Parents.SoldeDex.Communication.Enums;
using Xamarin.CommunityToolkit.UI.Views;

namespace Parents.SoldeDex.Communication.Models
{
    /// <summary>
    /// A record the user can select in a list; the selection is announced.
    /// </summary>
    public abstract class SelectableModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Returning on an equal value means no change notice goes out when nothing
                // changed.
                if (_isSelected == value)
                    return;
                _isSelected = value;
                // CallerMemberName fills in IsSelected as the property name.
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The ?. skips the call when no handler is attached. Handlers run on whichever thread
            // ran the setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A group placement of a child on a day part. Date is the server's text of Day.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class Group : SelectableModel, global::Common.SoldeDex.Controls.Calendar.Interfaces.IColoredIndicator
    {
        public int Id { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// The JSON key traject_id is read into RouteId.
        /// </summary>
        [JsonProperty("traject_id")]
        public int RouteId { get; set; }
        public bool IsRoute { get; set; }
        public string Date { get; set; }
        public DateTime Day { get; set; }
        public string DayPart { get; set; }
        public string TimeStart { get; set; }
        public string TimeEnd { get; set; }
        public string TimeRange { get; set; }
        /// <summary>
        /// The enum is read from its number or from a matching member name.
        /// </summary>
        public SheduleStatus Status { get; set; }
        public string DateDescription { get; set; }
        public string Description { get; set; }
        public bool IsManagementUnavailable { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Hex text, such as #FF8800; the explicit interface member below converts it.
        /// </summary>
        public string IndicatorColor { get; set; }

        /// <summary>
        /// A null colour is replaced by an empty string, so FromHex always gets text rather than
        /// null.
        /// </summary>
        Xamarin.Forms.Color global::Common.SoldeDex.Controls.Calendar.Interfaces.IColoredIndicator.IndicatorColor => Xamarin.Forms.Color.FromHex(IndicatorColor ?? string.Empty);

        /// <summary>
        /// With TimeStart 08:00 and TimeEnd 12:00 this gives 08:00 - 12:00. If both are null,
        /// interpolation leaves only " - ".
        /// </summary>
        public string ScheduleTimeRange => $"{TimeStart} - {TimeEnd}";
    }

    /// <summary>
    /// A schedule event as the manage calls send and receive it: the day part, the kind of event
    /// and what the parent does with it.
    /// </summary>
    public class ScheduleEvent : Group
    {
        /// <summary>
        /// Shown in place of a day-part time that is null.
        /// </summary>
        private const string emptyTime = "__:__ - __:__";
        private SideMenuState _sideMenuState;
        private NewPlacementGroupModel.DayPartTime _morningTime;
        private NewPlacementGroupModel.DayPartTime _afternoonTime;

        public DayPart PartDay { get; set; }
        public EventType Type { get; set; }
        public Actions Action { get; set; }
        public SheduleStatus SelectedStatus { get; set; }
        public NewPlacementGroupModel.DayPartTime MorningTime
        {
            get => _morningTime;
            set
            {
                // The == check returns early, so setting the same value raises nothing.
                if (_morningTime == value)
                    return;
                _morningTime = value;
                // The derived string is announced first, then MorningTime itself, so views bound
                // to either refresh.
                OnPropertyChanged(nameof(MorningTimeString));
                OnPropertyChanged();
            }
        }
        public NewPlacementGroupModel.DayPartTime AfternoonTime
        {
            get => _afternoonTime;
            set
            {
                if (_afternoonTime == value)
                    return;
                _afternoonTime = value;
                // Same order as MorningTime: the string first, then the property.
                OnPropertyChanged(nameof(AfternoonTimeString));
                OnPropertyChanged();
            }
        }
        public string TypeOfCare { get; set; }
        public List<int> SiblingsIds { get; set; }
        public string FlexBudget { get; set; }
        public string AbsenceBudget { get; set; }
        public string VacationBudget { get; set; }

        /// <summary>
        /// With a morning of 08:30 to 12:00 this gives 08:30-12:00, with no spaces, unlike
        /// ScheduleTimeRange. A null time gives the placeholder instead.
        /// </summary>
        public string MorningTimeString => MorningTime == null ? emptyTime : $"{MorningTime.StartTime.ToString(@"hh\:mm")}-{MorningTime.EndTime.ToString(@"hh\:mm")}";
        public string AfternoonTimeString => AfternoonTime == null ? emptyTime : $"{AfternoonTime.StartTime.ToString(@"hh\:mm")}-{AfternoonTime.EndTime.ToString(@"hh\:mm")}";

        /// <summary>
        /// JsonIgnore keeps the side menu state out of the JSON in both directions, so it exists
        /// only in the app.
        /// </summary>
        [JsonIgnore]
        public SideMenuState SideMenuState
        {
            get => _sideMenuState;
            set
            {
                if (_sideMenuState == value)
                    return;
                _sideMenuState = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// An event of the parents' period schedule, with the siblings it applies to.
    /// </summary>
    public class ScheduleEventWithSiblings : ScheduleEvent
    {
        /// <summary>
        /// An ObservableCollection, so a list bound to it sees siblings added or removed.
        /// </summary>
        public ObservableCollection<SiblingDayPartModel> Siblings { get; set; }
    }

    /// <summary>
    /// A sibling of the schedule of a day, with the groups the sibling is in on that day.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class SiblingModel
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string UserPhoto { get; set; }
        /// <summary>
        /// A plain property: unlike SelectableModel.IsSelected, changing it raises no notice.
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// The full Group records this sibling is placed in on that day.
        /// </summary>
        public List<Group> Groups { get; set; }
    }

    /// <summary>
    /// A sibling an event of the period schedule applies to, with the sibling's own event of that
    /// day part.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class SiblingDayPartModel : SelectableModel
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Holds a ScheduleEventWithSiblings, which can list siblings of its own, so the shape can
        /// nest.
        /// </summary>
        public ScheduleEventWithSiblings DayPart { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ScheduleDayStatusModel
    {
        public string Date { get; set; }
        public string DayPart { get; set; }
        /// <summary>
        /// Keeps the server's name, while Group reads the same traject_id key into RouteId.
        /// </summary>
        public int TrajectId { get; set; }
        public string Description { get; set; }
        public ScheduleDayStatus Status { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GroupsMonthModel
    {
        public List<ScheduleEvent> Groups { get; set; }
        /// <summary>
        /// A list of lists, so the JSON holds an array of arrays of day statuses.
        /// </summary>
        public List<List<ScheduleDayStatusModel>> DateStatuses { get; set; }
    }

    public class GetScheduleMonthResponse : ResponseBase
    {
        /// <summary>
        /// The month block holds both the events and the day statuses.
        /// </summary>
        public GroupsMonthModel Month { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class DatePeriod
    {
        public DateTime FirstDate { get; set; }
        public DateTime LastDate { get; set; }
    }

    public class PeriodScheduleData : ResponseBase
    {
        public PeriodData Data { get; set; }

        [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
        public class PeriodData
        {
            /// <summary>
            /// Period events arrive as full ScheduleEvent objects, read the same way as in the
            /// month answer.
            /// </summary>
            public List<ScheduleEvent> Groups { get; set; }
        }
    }

    public class ParentsPeriodScheduleData : ResponseBase
    {
        public ParentsPeriodData Data { get; set; }

        [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
        public class ParentsPeriodData
        {
            /// <summary>
            /// The events' statuses come as ScheduleEventsStatus entries.
            /// </summary>
            public List<ScheduleEventsStatus> EventsStatuses { get; set; }
        }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class EmployeeModel
    {
        public string Avatar { get; set; }
        public string FullName { get; set; }
    }

    public class GetEmployeesScheduleResponse : ResponseBase
    {
        public List<EmployeeModel> TakenCareEmployees { get; set; }
    }

    public class GetSiblingsGroupsResponse : ResponseBase
    {
        /// <summary>
        /// An ObservableCollection, so a list bound to the answer sees siblings added or removed.
        /// </summary>
        public ObservableCollection<SiblingModel> Siblings { get; set; }
    }

    public class GetBudgetsResponse : ResponseBase
    {
        /// <summary>
        /// Budgets are text as the server formats them, the same three strings that ScheduleEvent
        /// carries.
        /// </summary>
        public string FlexBudget { get; set; }
        public string AbsenceBudget { get; set; }
        public string VacationBudget { get; set; }
    }

    public class GetGroupInfoResponse : ResponseBase
    {
        public GroupInfo Data { get; set; }

        [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
        public class GroupInfo
        {
            public string GroupName { get; set; }
            /// <summary>
            /// From and To are text; nothing here parses them as times.
            /// </summary>
            public string From { get; set; }
            public string To { get; set; }
            public string Comment { get; set; }
        }
    }
}

/*
 * Bindable data models for placement groups and schedule event status, mapped to JSON through
 * Newtonsoft attributes and raising PropertyChanged so a UI can follow edits.
 * NewPlacementGroupModel holds server-provided group data alongside UI state. The user's chosen
 * MorningTime and AfternoonTime start empty or are copied from the suggested times by
 * ResetTimeToSuggested, and each change re-raises the derived display strings and
 * IsSaveNewPlacementPossible. The nested DayPartTime keeps each time both as JSON text and as a
 * TimeSpan, and compares by value, which the DayPartTime-typed setters rely on to skip redundant
 * notifications. ScheduleEventsStatus pairs an event type with its groups.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Parents.SoldeDex.Communication.Enums;

namespace Parents.SoldeDex.Communication.Models
{
    /// <summary>
    /// Because the class is not marked opt-in, Newtonsoft also serializes its public properties
    /// that lack JsonProperty, such as IsSelected, the budgets and the computed strings, under
    /// their own names.
    /// </summary>
    public class NewPlacementGroupModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Placeholder returned by MorningTimeString and AfternoonTimeString when no time is chosen
        /// for that part of the day.
        /// </summary>
        private const string emptyTime = "__:__ - __:__";

        #region Enquiry
        [JsonProperty("id")]
        public int Id
        {
            get => _iD;
            set
            {
                if (_iD == value)
                    return;
                _iD = value;
                OnPropertyChanged();
            }
        }
        private int _iD;

        [JsonProperty("name")]
        public string GroupName
        {
            get => _name;
            set
            {
                // Ordinal comparison: a change of case alone counts as a change and raises the
                // event, and two nulls count as equal.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                OnPropertyChanged();
            }
        }
        private string _name;

        [JsonProperty("traject_id")]
        public int RouteId
        {
            get => _path;
            set
            {
                if (_path == value)
                    return;
                _path = value;
                OnPropertyChanged();
            }
        }
        private int _path;

        [JsonProperty("morning")]
        public DayPartTime SuggestedMorningTime
        {
            get => _suggestedMorningTime;
            set
            {
                // This is DayPartTime's value operator, not reference equality: assigning a
                // different instance with the same times and text keeps the old instance and
                // raises nothing.
                if (_suggestedMorningTime == value)
                    return;
                _suggestedMorningTime = value;
                OnPropertyChanged();
            }
        }
        private DayPartTime _suggestedMorningTime;

        [JsonProperty("afternoon")]
        public DayPartTime SuggestedAfternoonTime
        {
            get => _suggestedAfternoonTime;
            set
            {
                if (_suggestedAfternoonTime == value)
                    return;
                _suggestedAfternoonTime = value;
                OnPropertyChanged();
            }
        }
        private DayPartTime _suggestedAfternoonTime;

        [JsonProperty("details")]
        public string Details
        {
            get => _details;
            set
            {
                if (string.Equals(_details, value, StringComparison.Ordinal))
                    return;
                _details = value;
                OnPropertyChanged();
            }
        }
        private string _details;

        [JsonProperty("is_full_day_expected")]
        public bool IsFullDayExpected
        {
            get => _isFullDayExpected;
            set
            {
                if (_isFullDayExpected == value)
                    return;
                _isFullDayExpected = value;
                // IsSaveNewPlacementPossible reads this flag, so listeners must re-read it; with
                // only MorningTime set, switching to full day turns it from true to false.
                OnPropertyChanged(nameof(IsSaveNewPlacementPossible));
                OnPropertyChanged(nameof(IsFullDayExpected));
            }
        }
        private bool _isFullDayExpected;
        #endregion

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        private string _absenceBudget;
        public string AbsenceBudget
        {
            get => _absenceBudget;
            set
            {
                if (string.Equals(_absenceBudget, value, StringComparison.Ordinal))
                    return;
                _absenceBudget = value;
                OnPropertyChanged();
            }
        }

        private string _flexBudget;
        public string FlexBudget
        {
            get => _flexBudget;
            set
            {
                if (string.Equals(_flexBudget, value, StringComparison.Ordinal))
                    return;
                _flexBudget = value;
                OnPropertyChanged();
            }
        }

        private string _vacationBudget;
        public string VacationBudget
        {
            get => _vacationBudget;
            set
            {
                if (string.Equals(_vacationBudget, value, StringComparison.Ordinal))
                    return;
                _vacationBudget = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The user's chosen morning time, separate from SuggestedMorningTime; null means no
        /// morning slot. Its setter also raises MorningTimeString and the save flag, since both
        /// read this field.
        /// </summary>
        private DayPartTime _morningTime;
        public DayPartTime MorningTime
        {
            get => _morningTime;
            set
            {
                if (_morningTime == value)
                    return;
                _morningTime = value;
                OnPropertyChanged(nameof(MorningTimeString));
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsSaveNewPlacementPossible));
            }
        }

        private DayPartTime _afternoonTime;
        public DayPartTime AfternoonTime
        {
            get => _afternoonTime;
            set
            {
                if (_afternoonTime == value)
                    return;
                _afternoonTime = value;
                OnPropertyChanged(nameof(AfternoonTimeString));
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsSaveNewPlacementPossible));
            }
        }

        /// <summary>
        /// Formats hours and minutes only, e.g. 08:00 and 12:30 give "08:00-12:30"; hh drops whole
        /// days, so 1.02:30 shows as 02:30. The null check goes through the DayPartTime operator,
        /// which treats null as equal only to null.
        /// </summary>
        public string MorningTimeString => MorningTime == null ? emptyTime : $"{MorningTime?.StartTime.ToString(@"hh\:mm")}-{MorningTime?.EndTime.ToString(@"hh\:mm")}";
        public string AfternoonTimeString => AfternoonTime == null ? emptyTime : $"{AfternoonTime?.StartTime.ToString(@"hh\:mm")}-{AfternoonTime?.EndTime.ToString(@"hh\:mm")}";

        /// <summary>
        /// Full-day groups need both parts; otherwise one is enough. E.g. MorningTime set and
        /// AfternoonTime null gives true when IsFullDayExpected is false and false when it is true.
        /// </summary>
        public bool IsSaveNewPlacementPossible => IsFullDayExpected ? MorningTime != null && AfternoonTime != null : MorningTime != null || AfternoonTime != null;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Copies the suggested time back as the chosen one; other DayPart values do nothing. Both
        /// properties then hold the same instance, so a later StartTime or EndTime assignment on
        /// one shows in the other. If the two are already equal by value, the setter returns early
        /// and no event fires.
        /// </summary>
        public void ResetTimeToSuggested(DayPart dayPart)
        {
            switch (dayPart)
            {
                case DayPart.Morning:
                    MorningTime = SuggestedMorningTime;
                    break;
                case DayPart.Afternoon:
                    AfternoonTime = SuggestedAfternoonTime;
                    break;
            }
        }

        /// <summary>
        /// Only the JsonProperty members are serialized; setting StartTime or EndTime sets their
        /// text too.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class DayPartTime
        {
            [JsonProperty("start")]
            public string StartTimeString { get; set; }
            [JsonProperty("end")]
            public string EndTimeString { get; set; }

            public TimeSpan StartTime
            {
                get
                {
                    // A value set through StartTime wins; otherwise the text is parsed on each
                    // read, e.g. "08:30" after deserialization gives 08:30. A zero TimeSpan counts
                    // as unset, so 00:00 is also read from the text, which the setter wrote as
                    // "00:00".
                    return _startTime != default(TimeSpan) ? _startTime : ParseServerStringToTimeSpan(StartTimeString);
                }
                set
                {
                    _startTime = value;
                    // Keeps the JSON text in step so serialization sends the value that was set.
                    StartTimeString = value.ToString(@"hh\:mm");
                    OnPropertyChanged();
                }
            }

            public TimeSpan EndTime
            {
                get
                {
                    return _endTime != default(TimeSpan) ? _endTime : ParseServerStringToTimeSpan(EndTimeString);
                }
                set
                {
                    _endTime = value;
                    EndTimeString = value.ToString(@"hh\:mm");
                    OnPropertyChanged();
                }
            }

            private TimeSpan _startTime;
            private TimeSpan _endTime;

            public DayPartTime()
            {
            }
            
            /// <summary>
            /// Sets the TimeSpans first, which writes formatted text, then overwrites that text
            /// with the source's own strings, so the copy keeps the server format: source text
            /// "8:30" yields StartTime 08:30 but StartTimeString "8:30". The argument is
            /// dereferenced without a check.
            /// </summary>
            public DayPartTime(DayPartTime dayPartTime)
            {
                this.StartTime = dayPartTime.StartTime;
                this.EndTime = dayPartTime.EndTime;
                this.StartTimeString = dayPartTime.StartTimeString;
                this.EndTimeString = dayPartTime.EndTimeString;
            }

            /// <summary>
            /// Raised only by the StartTime and EndTime setters; assigning the text properties
            /// directly raises nothing.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            public void OnPropertyChanged([CallerMemberName] string prop = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }

            public static bool operator ==(DayPartTime a, DayPartTime b)
            {
                // Null-conditional access lifts each side to nullable: two nulls match on every
                // field and are equal, while null against an instance fails on the TimeSpan
                // comparison. Instances are equal only when both TimeSpans and both strings match,
                // so "8:30" and "08:30" differ despite equal times.
                if (a?.StartTime == b?.StartTime && a?.StartTimeString == b?.StartTimeString && a?.EndTime == b?.EndTime && a?.EndTimeString == b?.EndTimeString)
                    return true;
                return false;
            }

            public static bool operator !=(DayPartTime a, DayPartTime b)
            {
                // Exact negation of the == operator, checking the same four fields.
                if (a?.StartTime == b?.StartTime && a?.StartTimeString == b?.StartTimeString && a?.EndTime == b?.EndTime && a?.EndTimeString == b?.EndTimeString)
                    return false;
                return true;
            }

            private TimeSpan ParseServerStringToTimeSpan(string time)
            {
                // Null or empty text means no time and yields zero; other text goes to
                // TimeSpan.Parse, which throws FormatException when it cannot read it.
                if (time == null || time == string.Empty)
                    return default(TimeSpan);
                return TimeSpan.Parse(time);
            }
        }
    }

    /// <summary>
    /// Maps the JSON "type" and "groups" fields, raising PropertyChanged when either is replaced.
    /// </summary>
    public class ScheduleEventsStatus : INotifyPropertyChanged
    {
        private EventType _type;
        private ObservableCollection<ScheduleEventWithSiblings> _events;

        [JsonProperty("type")]
        public EventType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) 
                    return;
                _type = value;
                OnPropertyChanged();
            }
        }

        [JsonProperty("groups")]
        public ObservableCollection<ScheduleEventWithSiblings> Events
        {
            get { return _events; }
            set
            {
                // object.Equals on an ObservableCollection is reference equality, so a new
                // collection with the same items still raises; edits inside the collection raise
                // its own CollectionChanged, not this event.
                if (Equals(Events, value)) 
                    return;
                _events = value;
                OnPropertyChanged();
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// CallerMemberName supplies the calling property's name; virtual so subclasses can extend
        /// the notification.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

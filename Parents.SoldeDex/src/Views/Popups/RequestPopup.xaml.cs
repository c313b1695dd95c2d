/*
 * Shows a popup for one group's schedule entry. It displays the group's details and up to three
 * budget texts, and lets the user choose a from/to time inside a fixed window. It then either
 * sends a SendRequestSignal through a SignalDispatcher resolved from the service container, or
 * opens a removal confirmation popup. The constructor has to set the window bounds before the
 * Group, and the Group before the times, because the time setters validate against those bounds
 * and the times are parsed from the Group. Every setter raises a change for its own name and then
 * for null, so all bindings refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Rg.Plugins.Popup.Services;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class RequestPopup : BasePopup
    {
        /// <summary>
        /// Bounds of the allowed time window used by TimeValidation. They come from the
        /// constructor's fromTime/toTime arguments, not from the Group.
        /// </summary>
        readonly TimeSpan defaultFromTime;
        readonly TimeSpan defaultToTime;

        private bool _isRemoveButtonShown;

        public bool IsRemoveButtonShown
        {
            get => _isRemoveButtonShown;
            set
            {
                if (_isRemoveButtonShown == value)
                {
                    return; 
                }

                _isRemoveButtonShown = value;
                OnPropertyChanged(nameof(IsRemoveButtonShown));
                // Passing null as the property name tells bindings that every property changed, so
                // derived values such as BudgetString are re-read too.
                OnPropertyChanged(null);
            }
        }

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return; 
                }

                _title = value;
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(null);
            }
        }

        private string _groupName;

        public string GroupName
        {
            get => _groupName;
            set
            {
                if (string.Equals(_groupName, value, StringComparison.Ordinal))
                {
                    return; 
                }

                _groupName = value;
                OnPropertyChanged(nameof(GroupName));
                OnPropertyChanged(null);
            }
        }
        private string _groupInfo;

        public string GroupInfo
        {
            get => _groupInfo;
            set
            {
                if (string.Equals(_groupInfo, value, StringComparison.Ordinal))
                {
                    return; 
                }

                _groupInfo = value;
                OnPropertyChanged(nameof(GroupInfo));
                OnPropertyChanged(null);
            }
        }

        private TimeSpan _fromTime;

        public TimeSpan FromTime
        {
            get => _fromTime;
            set
            {
                if (TimeSpan.Equals(_fromTime, value))
                {
                    return; 
                }

                _fromTime = value;
                OnPropertyChanged(nameof(FromTime));
                OnPropertyChanged(null);

                // Each change revalidates the range. For example, with a 08:00–12:00 window,
                // setting FromTime to 07:30 makes IsValidTime false.
                TimeValidation();
            }
        }

        private TimeSpan _toTime;

        public TimeSpan ToTime
        {
            get => _toTime;
            set
            {
                if (TimeSpan.Equals(_toTime, value))
                {
                    return; 
                }

                _toTime = value;
                OnPropertyChanged(nameof(ToTime));
                OnPropertyChanged(null);
                TimeValidation();
            }
        }

        private string _comment;

        public string Comment
        {
            get => _comment;
            set
            {
                if (string.Equals(_comment, value, StringComparison.Ordinal))
                {
                    return; 
                }

                _comment = value;
                OnPropertyChanged(nameof(Comment));
                OnPropertyChanged(null);
            }
        }

        private string _absenceBudget;

        public string AbsenceBudget
        {
            get => _absenceBudget;
            set
            {
                if (string.Equals(_absenceBudget, value, StringComparison.Ordinal))
                {
                    return; 
                }

                // Null or "0:00" leaves the stored text unchanged but still refreshes bindings.
                // Any other value is stored as a formatted resource string, so the field holds
                // display text and not the raw input.
                if (value != null && !value.Equals("0:00"))
                {
                    _absenceBudget = string.Format(AppResourcesService.Instance.GetValue("AbsenceBudget"), value);
                    OnPropertyChanged(nameof(BudgetString));
                    OnPropertyChanged(nameof(AbsenceBudget));
                }

                OnPropertyChanged(null);
            }
        }

        private string _flexBudget;

        public string FlexBudget
        {
            get => _flexBudget;
            set
            {
                if (string.Equals(_flexBudget, value, StringComparison.Ordinal))
                {
                    return; 
                }

                if (value != null && !value.Equals("0:00"))
                {
                    _flexBudget = string.Format(AppResourcesService.Instance.GetValue("FlexBudget"), value);
                    OnPropertyChanged(nameof(BudgetString));
                    OnPropertyChanged(nameof(FlexBudget));
                }
                
                OnPropertyChanged(null);
            }
        }

        private string _vacationBudget;

        public string VacationBudget
        {
            get => _vacationBudget;
            set
            {
                if (string.Equals(_vacationBudget, value, StringComparison.Ordinal))
                {
                    return; 
                }

                if (value != null && !value.Equals("0:00"))
                {
                    _vacationBudget = string.Format(AppResourcesService.Instance.GetValue("VacationBudget"), value);
                    OnPropertyChanged(nameof(BudgetString));
                    OnPropertyChanged(nameof(VacationBudget));
                }

                OnPropertyChanged(null);
            }
        }

        public string BudgetString
        {
            get
            {
                List<string> budgets = new List<string>();
                // Collects the stored budget texts that are non-null and not "0:00", in the order
                // absence, flex, vacation.
                if (AbsenceBudget != null && !AbsenceBudget.Equals("0:00"))
                {
                    budgets.Add(AbsenceBudget);
                }
                if (FlexBudget != null && !FlexBudget.Equals("0:00"))
                {
                    budgets.Add(FlexBudget);
                }
                if(VacationBudget != null && !VacationBudget.Equals("0:00"))
                {
                    budgets.Add(VacationBudget);
                }

                // With no budgets, FirstOrDefault gives null, so the property returns null and not
                // an empty string.
                var text = budgets.FirstOrDefault();

                // Starts at 1 because the first entry is already in text. Absence and vacation
                // texts set give "absenceText, vacationText".
                for (int i = 1; i < budgets.Count; i++)
                {
                    text += $", {budgets[i]}";
                }

                return text;
            }
        }

        private Group _group;

        public Group Group
        {
            get => _group;
            set
            {
                if (Equals(_group, value))
                {
                    return; 
                }

                _group = value;
                OnPropertyChanged(nameof(Group));
                OnPropertyChanged(null);
            }
        }

        private bool _isValidTime; 

        public bool IsValidTime
        {
            get => _isValidTime;
            set
            {
                if (_isValidTime == value)
                {
                    return; 
                }

                _isValidTime = value;
                OnPropertyChanged(nameof(IsValidTime));
                OnPropertyChanged(null);
            }
        }

        private int _childId; 

        public int ChildId
        {
            get => _childId;
            set
            {
                if (_childId == value)
                {
                    return; 
                }

                _childId = value;
                OnPropertyChanged(nameof(ChildId));
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Resolved from the default container on every access; it is not cached.
        /// </summary>
        public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

        public RequestPopup(string title, string groupName, string groupInfo, TimeSpan fromTime, TimeSpan toTime, string comment, string absenceBudget, string flexBudget, string vacationBudget, Group group, int childId)
        {
            // Assigned first because the FromTime and ToTime setters call TimeValidation, which
            // reads these bounds.
            defaultFromTime = fromTime;
            defaultToTime = toTime;

            Title = title;
            GroupName = groupName;
            GroupInfo = groupInfo;
            Comment = comment;
            AbsenceBudget = absenceBudget;
            FlexBudget = flexBudget;
            VacationBudget = vacationBudget;

            // Must be set before the times below, which read Group. A null group makes the next
            // line throw, and TimeSpan.Parse throws FormatException on text it cannot parse.
            Group = group;

            // At this point ToTime is still TimeSpan.Zero, so the validation run by this setter
            // fails the FromTime < ToTime check. The ToTime assignment on the next line validates
            // again with both values.
            FromTime = TimeSpan.Parse(Group.TimeStart);
            ToTime = TimeSpan.Parse(Group.TimeEnd);

            // The remove button appears only for a group whose status is Waiting.
            IsRemoveButtonShown = (Group.Status == Communication.Enums.SheduleStatus.Waiting) ? true : false;

            ChildId = childId;

            // Runs after every property is set, so the bindings it creates read the initial
            // values.
            InitializeComponent();
        }

        void OnCancelButtonClicked(object sender, EventArgs e)
        {
            // The pop is started without awaiting, so the handler returns before the popup is
            // gone.
            PopupNavigation.Instance.PopAsync();
        }

        void OnRequestClicked(object sender, EventArgs e)
        {
            try
            {
                // Without a group no signal is sent, but the popup still closes below.
                if (Group != null)
                {
                    // Times are sent in TimeSpan's default string form, for example "08:30:00",
                    // and allowE is always 0.
                    SignalDispatcher.SendSignal(new SendRequestSignal(
                        groupId: Group.GroupId,
                        trajectId: Group.RouteId,
                        dayPart: Group.DayPart,
                        date: Group.Date,
                        childId: ChildId,
                        allowE: 0,
                        startTime: $"{FromTime}",
                        endTime: $"{ToTime}",
                        comment: Comment
                    ));
                }
            }
            catch (Exception _)
            {
            }

            // Reached whether sending succeeded or threw, because any exception is caught and
            // ignored above.
            PopupNavigation.Instance.PopAsync();
        }

        void OnRemovePlacementRequestClicked(object sender, EventArgs e)
        {
            if(Group != null)
            {
                // The confirmation popup is shown without awaiting, and this popup is popped right
                // after, whether or not a group existed.
                new RemoveRequestConfirmationPopup(Group, ChildId).ShowAsync();
            }

            PopupNavigation.Instance.PopAsync();
        }

        void TimeValidation()
        {
            // Valid only when the chosen range lies inside the window and is non-empty. With a
            // 08:00–17:00 window, 09:00–12:00 passes, but 12:00–12:00 fails and so does
            // 07:00–10:00.
            if (FromTime >= defaultFromTime 
                && ToTime <= defaultToTime
                && FromTime < ToTime)
            {
                IsValidTime = true;
                return;
            }
            IsValidTime = false;
        }
    }
}

/*
 * Backs a screen for requesting a new placement of a child in a group on a chosen date. Changing
 * SelectedDate clears the group choice and sends GetNewPlacementGroupsSignal. Its success listener
 * fills Groups and sends one GetBudgetsSignal per group, and those replies write budgets into the
 * groups on the matching route. The user picks a group through SelectedGroupId, sets or resets
 * morning and afternoon times through the time commands and a TimeRangeSelectionPopup, and saves
 * with SaveNewPlacementCommand, which sends whole-day or per-day-part request signals and leaves
 * the page. Changes inside the selected group are re-raised as SelectedGroup changes, and Dispose
 * stops signal delivery and drops that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.SoldeDex.Services;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Extensions;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    public partial class NewPlacementViewModel
    {
        /// <summary>
        /// Popup from the latest time edit. UpdateTimeAsync creates it, TimeRangeCompletedHandler
        /// reads its DayPart to know which time to fill, and the SelectedGroup setter detaches its
        /// handler when the group changes.
        /// </summary>
        TimeRangeSelectionPopup timeRangePopup;
        ChildEntityViewModel _child;
        /// <summary>
        /// Id bound from the view and kept apart from _selectedGroup, which the SelectedGroupId
        /// setter looks up in Groups.
        /// </summary>
        int? _selectedGroupId;
        NewPlacementGroupModel _selectedGroup;
        DateTime _selectedDate;
        ObservableCollection<NewPlacementGroupModel> _groups;
        string _comment;

        public ChildEntityViewModel Child
        {
            get
            {
                return _child;
            }
            set
            {
                if (Equals(_child, value))
                {
                    return;
                }
                _child = value;
                OnPropertyChanged(nameof(Child));
            }
        }

        public int? SelectedGroupId
        {
            get
            {
                return _selectedGroupId;
            }
            set
            {
                if (_selectedGroupId == value)
                {
                    return;
                }
                // The id is stored before the lookup. If the lookup fails, the new id stays set
                // while SelectedGroup keeps whatever group it had before.
                _selectedGroupId = value;

                if (_selectedGroupId.HasValue)
                {
                    try
                    {
                        // Single needs exactly one group in Groups with this id. No match, several
                        // matches, or a null Groups throws and lands in the catch below.
                        SelectedGroup = Groups.Single(gr => gr.Id == _selectedGroupId);
                    }
                    catch (Exception ex)
                    {
                        // The failure is reported together with the id and the current
                        // organization, parent and child ids. The user then sees a generic alert,
                        // and the exception is not rethrown.
                        TrackingService.Instance.TrackError(ex,
                        new Dictionary<string, string>
                        {
                            { nameof(_selectedGroupId), _selectedGroupId.ToString() },
                            { "Current organization id = ", ServiceContainerManager.Default.Resolve<OrganizationManager>().CurrentOrganization.Id.ToString() },
                            { "Parent profile id = ", ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id.ToString() },
                            { "Child id = ", Child.Id.ToString() }
                        });
                        ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"), AppResourcesService.Instance.GetValue("Ok"));
                    }
                }
                OnPropertyChanged(nameof(SelectedGroupId));
            }
        }

        public NewPlacementGroupModel SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                if (Equals(_selectedGroup, value))
                {
                    return;
                }
                // Detaching from the outgoing group and from any open popup means neither the old
                // group's changes nor a pending popup result reach this view model after the
                // switch.
                if (_selectedGroup != null)
                {
                    _selectedGroup.PropertyChanged -= SelectedGroupChanged;
                }
                if (timeRangePopup != null)
                {
                    timeRangePopup.TimeRangeCompleted -= TimeRangeCompletedHandler;
                }
                _selectedGroup = value;
                if (_selectedGroup != null)
                {
                    _selectedGroup.PropertyChanged += SelectedGroupChanged;
                    // Full-day groups start with both times copied from their suggested times, so
                    // a whole-day save can go ahead without the user editing them.
                    if (_selectedGroup.IsFullDayExpected)
                    {
                        _selectedGroup.MorningTime = _selectedGroup.SuggestedMorningTime;
                        _selectedGroup.AfternoonTime = _selectedGroup.SuggestedAfternoonTime;
                    }
                }
                OnPropertyChanged(nameof(SelectedGroup));
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                if (DateTime.Equals(_selectedDate, value))
                {
                    return;
                }

                // The group is cleared before the date changes so the old group's subscription is
                // dropped. Setting SelectedGroupId to null below only clears the id and does not
                // touch SelectedGroup.
                SelectedGroup = null;

                _selectedDate = value;
                SelectedGroupId = null;
                // Groups for the new date come back through GetNewPlacementGroupsSuccess, which
                // replaces Groups.
                SignalDispatcher.SendSignal(new GetNewPlacementGroupsSignal(Child.Id, _selectedDate));
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        public DateTime Today => DateTime.Today;

        public ObservableCollection<NewPlacementGroupModel> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                if (Equals(Groups, value))
                {
                    return;
                }
                _groups = value;
                OnPropertyChanged(nameof(Groups));
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                // Ordinal comparison skips the notification only on an exact character match, so
                // changing "abc" to "ABC" still raises it.
                if (string.Equals(_comment, value, StringComparison.Ordinal))
                {
                    return;
                }
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// Each access builds a new DelegateCommand. The command parameter is the DayPart to edit,
        /// which UpdateTimeAsync casts.
        /// </summary>
        public ICommand UpdateTimeCommand => new DelegateCommand(async (o) => await UpdateTimeAsync(o), true);
        public ICommand ResetTimeCommand => new DelegateCommand(async (o) => await ResetTimeAsync(o), true);
        public ICommand SaveNewPlacementCommand => new DelegateCommand(async (o) => await SaveNewPlacementAsync(o), true);
    }

    public partial class NewPlacementViewModel : BaseViewModel
    {
        public NewPlacementViewModel() : base(null, null)
        {
            // Pairs with ClearListeners in Dispose. The SignalListener methods below handle the
            // Before, Success, Fail and Finalizer stages of the signals this view model sends.
            SignalDispatcher.InitializeListeners(this);
        }

        private object ImageToImageSource(string fileName)
        {
            if (fileName == null || string.IsNullOrWhiteSpace(fileName))
            {
                return (ImageSource)fileName;
            }
            return ImageSource.FromResource(fileName);
        }

        private async Task UpdateTimeAsync(object parameter)
        {
            // The parameter is unboxed as DayPart, so the view has to pass a DayPart value.
            switch ((DayPart)parameter)
            {
                case DayPart.Morning:
                    // The popup opens on the current morning time, or on the suggested one when
                    // none is set yet.
                    timeRangePopup = new TimeRangeSelectionPopup(new NewPlacementGroupModel.DayPartTime(SelectedGroup.MorningTime ?? SelectedGroup.SuggestedMorningTime), DayPart.Morning);
                    break;
                case DayPart.Afternoon:
                    timeRangePopup = new TimeRangeSelectionPopup(new NewPlacementGroupModel.DayPartTime(SelectedGroup.AfternoonTime ?? SelectedGroup.SuggestedAfternoonTime), DayPart.Afternoon);
                    break;
                default:
                    break;
            }
            // The handler is subscribed on every open, and the SelectedGroup setter removes it
            // when the group changes.
            timeRangePopup.TimeRangeCompleted += TimeRangeCompletedHandler;
            await timeRangePopup.ShowAsync(true);
        }

        private async Task ResetTimeAsync(object parameter)
        {
            // This acts as a toggle. A time equal (by ==) to the suggested one is cleared to null,
            // and any other non-null time goes to ResetTimeToSuggested. A null time is left alone,
            // unless the suggested time is also null, in which case the first branch sets null
            // again.
            switch ((DayPart)parameter)
            {
                case DayPart.Morning:
                    if (SelectedGroup.MorningTime == SelectedGroup.SuggestedMorningTime)
                    {
                        SelectedGroup.MorningTime = null;
                    }
                    else if (SelectedGroup.MorningTime != null)
                    {
                        SelectedGroup.ResetTimeToSuggested((DayPart)parameter);
                    }
                    break;
                case DayPart.Afternoon:
                    if (SelectedGroup.AfternoonTime == SelectedGroup.SuggestedAfternoonTime)
                    {
                        SelectedGroup.AfternoonTime = null;
                    }
                    else if (SelectedGroup.AfternoonTime != null)
                    {
                        SelectedGroup.ResetTimeToSuggested((DayPart)parameter);
                    }
                    break;
                default:
                    break;
            }
        }

        private async Task SaveNewPlacementAsync(object parameter)
        {
            // IsSaveNewPlacementPossible on the group decides whether saving goes ahead. Without a
            // group, or when it is false, only the InvalidGroupTimeRange alert is shown and the
            // page stays open.
            if (SelectedGroup != null && SelectedGroup.IsSaveNewPlacementPossible)
            {
                // A full-day group sends a single whole-day request carrying both times. Otherwise
                // each day part that has a time gets its own request.
                if (SelectedGroup.IsFullDayExpected)
                {
                    SignalDispatcher.SendSignal(new SendWholeDayRequestSignal(SelectedGroup.Id,
                                                                             SelectedGroup.RouteId,
                                                                             SelectedDate.ToServerString(),
                                                                             Child.Id,
                                                                             0, 
                                                                             SelectedGroup.MorningTime,
                                                                             SelectedGroup.AfternoonTime,
                                                                             Comment));
                }
                else
                {
                    // For example, a morning time with a null afternoon sends one request for
                    // "morning", and setting both sends two. The day part is sent as the
                    // lower-cased enum name, and the times as StartTime and EndTime strings.
                    if(SelectedGroup.MorningTime != null)
                    {
                        SignalDispatcher.SendSignal(new SendRequestSignal(SelectedGroup.Id,
                                                                     SelectedGroup.RouteId,
                                                                     DayPart.Morning.ToString().ToLowerInvariant(),
                                                                     SelectedDate.ToServerString(),
                                                                     Child.Id,
                                                                     0,
                                                                     SelectedGroup.MorningTime.StartTime.ToString(),
                                                                     SelectedGroup.MorningTime.EndTime.ToString(),
                                                                     Comment));
                    }
                    if (SelectedGroup.AfternoonTime != null)
                    {
                        SignalDispatcher.SendSignal(new SendRequestSignal(SelectedGroup.Id,
                                                               SelectedGroup.RouteId,
                                                               DayPart.Afternoon.ToString().ToLowerInvariant(),
                                                               SelectedDate.ToServerString(),
                                                               Child.Id,
                                                               0,
                                                               SelectedGroup.AfternoonTime.StartTime.ToString(),
                                                               SelectedGroup.AfternoonTime.EndTime.ToString(),
                                                               Comment));
                    }
                }
                // The page is left as soon as the request signals are sent.
                NavigationService.GetInstance().PopAsync();
            }
            else
            {
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("InvalidGroupTimeRange"), AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        private void TimeRangeCompletedHandler(NewPlacementGroupModel.DayPartTime timeRange)
        {
            // The popup's own DayPart decides which time receives the result, so this one handler
            // serves both morning and afternoon popups.
            switch (timeRangePopup.DayPart)
            {
                case DayPart.Morning:
                    SelectedGroup.MorningTime = timeRange;
                    break;
                case DayPart.Afternoon:
                    SelectedGroup.AfternoonTime = timeRange;
                    break;
                default:
                    break;
            }
            // Change notifications are raised under these two names so that bindings using them
            // re-read the times.
            OnPropertyChanged("MorningTimeString");
            OnPropertyChanged("AfternoonTimeString");
        }

        private void SelectedGroupChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change inside the selected group is re-raised as a SelectedGroup
            // change, so bindings on nested paths such as the group's times refresh.
            OnPropertyChanged(nameof(SelectedGroup));
        }


        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Before)]
        void GetNewPlacementGroupsBefore(GetNewPlacementGroupsSignal signal)
        {
            // Busy for the length of the group load; the Finalizer stage below clears it.
            IsBusy = true;
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Finalizer)]
        void GetNewPlacementGroupsFinalizer(GetNewPlacementGroupsSignal signal)
        {
            IsBusy = false;
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Success)]
        void GetNewPlacementGroupsSuccess(GetNewPlacementGroupsSignal signal)
        {
            // Groups is replaced before the empty check, so a null or empty reply still clears the
            // previous list.
            Groups = signal.Groups;
            // When no groups come back, the NoGroupsForDay alert is shown and no budget requests
            // are sent.
            if (Groups == null || Groups?.Count == 0)
            {
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("NoGroupsForDay"), AppResourcesService.Instance.GetValue("Ok"));
                return;
            }
            foreach (var group in Groups)
            {
                // One budget request is sent per group, keyed by the group's route and the date
                // the groups were loaded for. Two groups on one route cause two requests, and each
                // reply updates both groups.
                SignalDispatcher.SendSignal(new GetBudgetsSignal(group.RouteId, signal.SelectedDate));
            }
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Fail)]
        void GetNewPlacementGroupsOnFail(GetNewPlacementGroupsSignal signal)
        {
            this.ShowErrorAsync(signal);
        }
    
        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Before)]
        void GetBudgetsBefore(GetBudgetsSignal signal)
        {
            IsBusy = true;
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Finalizer)]
        void GetBudgetsFinalizer(GetBudgetsSignal signal)
        {
            IsBusy = false;
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Success)]
        void GetBudgetsSuccess(GetBudgetsSignal signal)
        {
            // A budget belongs to a route on a date: a reply for a date that is no longer selected
            // is ignored, and every group on the route gets it.
            if (signal.Date != SelectedDate.ToServerString())
            {
                return;
            }
            // The reply's TrajectId is matched against each group's RouteId.
            foreach (var group in Groups.Where(gr => gr.RouteId == signal.TrajectId))
            {
                group.FlexBudget = signal.FlexBudget;
                group.AbsenceBudget = signal.AbsenceBudget;
                group.VacationBudget = signal.VacationBudget;
            }
        }

        [SelviLia.Framework.Mobile.Signaling.Attributes.SignalListener(SelviLia.Framework.Mobile.Signaling.ExecutionStage.Fail)]
        void GetBudgetsOnFail(GetBudgetsSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing listeners stops signal delivery to this instance. Removing the handler
            // keeps the selected group's event from holding a reference to this view model.
            SignalDispatcher.ClearListeners(this);
            if(_selectedGroup != null)
            {
                _selectedGroup.PropertyChanged -= SelectedGroupChanged;
            }
        }
    }
}

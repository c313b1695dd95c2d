/*
 * Backs the child profile page. It copies the current child from ChildManager into bindable
 * fields, shows the child's photo gallery with infinite scrolling, and drives a schedule calendar
 * where the parent picks days, periods and events and opens popups to request, change or remove
 * placements. Server work goes through SignalDispatcher: methods send signals, and private methods
 * marked SignalListener react at the BeforeEverything, Success, Failure and AfterEverything
 * stages, mostly raising or clearing IsBusy and writing results back into properties. OnInitialize
 * must run before the page is used, because it calls InitializeListeners and then sets Child and
 * ChoosedMonth, whose setters send the photo and month schedule requests. Several handlers read
 * state that an earlier command set, chiefly SelectedGroup, DaySchedulePopup, the budgets and
 * SelectedEvents, so chains such as budgets, then group info, then request popup rely on that
 * state staying in place between responses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Common.SoldeDex.Controls.Calendar.Models;
using Common.SoldeDex.Enums;
using Common.SoldeDex.Helpers;
using DLToolkit.Forms.Controls;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Ui.Commands;
using SelviLia.Framework.Ui.ViewModel;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Models;
using Parents.SoldeDex.Models.Payloads;
using Parents.SoldeDex.Communication.Common;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views;
using Parents.SoldeDex.Views.Popups;
using Parents.SoldeDex.Signals;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;
using Size = Xamarin.Forms.Size;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// ViewModel класс страницы профиля  <see cref="ChildProfileView"/>
    /// </summary>
    public class ChildProfileViewModel : BaseViewModel
    {
        #region Fields

        private ValidationManager _validationManager;

        private ChildProfileMenu _currentBarPosition;
        private ChildProfileMenu _menu;
        private string _gender;
        private string _birthday;
        private string _photo;
        private string _initials;
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private ChildEntityViewModel _child;
        private MedicalInfo _medicalInfo;
        private ObservableCollection<InfoItem> _additionalInfo;
        private string _fullName;
        private string _fullAddress;
        private bool _photoPermission;
        private FlowObservableCollection<GalleryItemViewModel> _items;
        private int _allItemsCount;
        private bool _isLoadingInfinite;
        private bool _isRemoveButtonShown;
        private bool _isCalendarShown = true;
        private string _currentGroupName;
        private string _currentDateTime;
        private string _currentDaypart;
        private string _groupInfo;
        private TimeSpan _from;
        private TimeSpan _to;
        /// <summary>
        /// Static, so one icon value is shared by every instance of this view model. Only
        /// SetCalendarIcon writes it, and no change notification for CalendarIcon is raised when it
        /// does.
        /// </summary>
        private static string _calendarIcon;
        private List<Mentor> _mentors;
        /// <summary>
        /// Scratch buffer that MentorsString empties and rebuilds on every read; it keeps nothing
        /// between reads.
        /// </summary>
        private string _tempMentors;
        private DateTime _choosedMonth;
        private DateTime? _selectedDate;
        private List<DateTime> _disabledDates;
        private List<DateTime> _selectedDates;
        private List<IDayModel> _datesSettings;
        /// <summary>
        /// Range picked by tapping days. An empty Period has both dates at default, and a
        /// half-picked one has only FirstDate set.
        /// </summary>
        private Period _selectedPeriod;
        private string _absenceBudget;
        private string _flexBudget;
        private string _vacationBudget;
        private string _absenceBudgetString;
        private string _flexBudgetString;
        private string _comment;
        private Group _selectedGroup;
        private List<IdNameModel<string>> _schoolCities;
        private List<IdNameModel<int?>> _schools;
        private ObservableCollection<EmployeeModel> _takenCareEmployees;
        private DaySchedulePopup _daySchedulePopup;
        private RequestPopup _requestPopup;
        private string _socialSecurityNumber;
        private string _school;
        private string _level;
        private string _class;
        private List<IdNameModel<int?>> _levels;
        private List<IdNameModel<int?>> _classes;
        private List<IdNameModel<int?>> _availableLevels;
        private List<IdNameModel<int?>> _availableClasses;
        /// <summary>
        /// Schedule events of the loaded months, keyed by date; the month handler replaces the
        /// whole collection when a month arrives.
        /// </summary>
        private EventCollection _events;
        /// <summary>
        /// Events the parent has ticked across all loaded months; they drive SelectedDates and are
        /// handed to the manage events page.
        /// </summary>
        private List<ScheduleEvent> _selectedEvents;

        #endregion

        #region Properties

        /// <summary>
        /// Managen] для чайлда
        /// </summary>
        public ChilldManager ChildManager = ServiceContainerManager.Default.Resolve<ChilldManager>();

        /// <summary>
        /// The group last opened through the day schedule or remove request commands. The sibling
        /// filter, the budgets response and the group info response all read it later, so it must
        /// still hold the same group when those responses arrive.
        /// </summary>
        public Group SelectedGroup
        {
            get => _selectedGroup;

            set
            {
                if (Equals(_selectedGroup, value))
                {
                    return;
                }

                _selectedGroup = value;

                OnPropertyChanged(nameof(SelectedGroup));
            }
        }
        /// <summary>
        /// Per-day settings the calendar draws. Equals on a List compares references, so only
        /// assigning a new list raises a change; adding to the current list in place, as
        /// SelectEventAsync does, raises nothing for this property. SelectedDateStatus is raised as
        /// well because it is computed from this list.
        /// </summary>
        public List<IDayModel> DatesSettings
        {
            get => _datesSettings;

            set
            {
                if (Equals(DatesSettings, value))
                {
                    return;
                }

                _datesSettings = value;

                OnPropertyChanged(nameof(DatesSettings));
                OnPropertyChanged(nameof(SelectedDateStatus));
            }
        }

        /// <summary>
        /// Joins mentor names with a comma and a space; for example three mentors named A, B and C
        /// give "A, B, C", and a null or empty list gives an empty string. The MentorsList setter
        /// does not raise this property, so RefreshProfile raises it by hand after setting the
        /// list.
        /// </summary>
        public string MentorsString
        {
            get
            {
                _tempMentors = string.Empty;
                if (_mentors != null)
                {
                    for (int i = 0; i < _mentors.Count; i++)
                    {
                        _tempMentors += _mentors[i].Name;
                        if (i < _mentors.Count - 1)
                        {
                            _tempMentors += ", ";
                        }
                    }
                }


                return _tempMentors;
            }
        }

        public List<Mentor> MentorsList
        {
            get => _mentors;

            set
            {
                if (Equals(MentorsList, value))
                {
                    return;
                }

                _mentors = value;

                OnPropertyChanged(nameof(MentorsList));
            }
        }
        public string CalendarIcon => _calendarIcon;

        /// <summary>
        /// Start and end of the group's time slot, parsed from the group info response and passed
        /// into RequestPopup.
        /// </summary>
        public TimeSpan From
        {
            get => _from;

            set
            {
                if (Equals(_from, value))
                {
                    return;
                }

                _from = value;

                OnPropertyChanged(nameof(From));
            }
        }

        public TimeSpan To
        {
            get => _to;

            set
            {
                if (Equals(_to, value))
                {
                    return;
                }

                _to = value;

                OnPropertyChanged(nameof(To));
            }
        }

        /// <summary>
        /// Group name, date and day part for the request popup; GetGroupInfoOnSuccess fills them
        /// together.
        /// </summary>
        public string CurrentGroupName
        {
            get => _currentGroupName;

            set
            {
                if (string.Equals(_currentGroupName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _currentGroupName = value;

                OnPropertyChanged(nameof(CurrentGroupName));
            }
        }

        public string CurrentDateTime
        {
            get => _currentDateTime;

            set
            {
                if (string.Equals(_currentDateTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                _currentDateTime = value;

                OnPropertyChanged(nameof(CurrentDateTime));
            }
        }
        public string CurrentDaypart
        {
            get => _currentDaypart;

            set
            {
                if (string.Equals(_currentDaypart, value, StringComparison.Ordinal))
                {
                    return;
                }

                _currentDaypart = value;

                OnPropertyChanged(nameof(CurrentDaypart));
            }
        }
        /// <summary>
        /// Date and day part joined as "date, daypart"; passed to RequestPopup as its group
        /// details.
        /// </summary>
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
             }
         }

        /// <summary>
        /// Dates the calendar shows as disabled; the month handler clears SelectedDate when it
        /// falls on one of them.
        /// </summary>
        public List<DateTime> DisabledDates
        {
            get => _disabledDates;

            set
            {
                if (Equals(DisabledDates, value))
                {
                    return;
                }

                _disabledDates = value;

                OnPropertyChanged(nameof(DisabledDates));
            }
        }
        /// <summary>
        /// Distinct days of SelectedEvents, rebuilt by SelectedEventsOnPropertyChanged. It is null
        /// until OnInitialize creates it, and that method checks for null.
        /// </summary>
        public List<DateTime> SelectedDates
        {
            get => _selectedDates;

            set
            {
                if (Equals(SelectedDates, value))
                {
                    return;
                }

                _selectedDates = value;

                OnPropertyChanged(nameof(SelectedDates));
            }
        }
        /// <summary>
        /// SelectedDateStatus is raised only for a non-null date once DatesSettings exists, because
        /// evaluating it with a null DatesSettings would throw. Setting the date to null raises
        /// SelectedDate alone.
        /// </summary>
        public DateTime? SelectedDate
        {
            get => _selectedDate;

            set
            {
                if (Equals(SelectedDate, value))
                {
                    return;
                }

                _selectedDate = value;
                if (value != null && DatesSettings != null)
                {
                    OnPropertyChanged(nameof(SelectedDateStatus));
                }
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// First day setting whose Date equals SelectedDate, or null when none matches. The cast is
        /// direct, so a matching entry has to be a ScheduleDaySettingsModel. With a morning and an
        /// afternoon entry on the same date, the one earlier in the list is returned.
        /// </summary>
        public ScheduleDaySettingsModel SelectedDateStatus => (ScheduleDaySettingsModel)DatesSettings.FirstOrDefault(d => d.Date == SelectedDate);

        /// <summary>
        /// Changing the month asks GetScheduleHelper for the schedule with the new month and the
        /// previous one. This happens before the field is updated, so the helper still receives the
        /// old value. The request is skipped while Child is null, as in the constructor, which is
        /// why OnInitialize sets Child before the month. Setting the same value again sends
        /// nothing.
        /// </summary>
        public DateTime ChoosedMonth
        {
            get => _choosedMonth;

            set
            {
                if (Equals(_choosedMonth, value))
                {
                    return;
                }

                if (Child != null)
                {
                    GetScheduleHelper.GetSchedule(Child.Id, value, _choosedMonth);
                }


                _choosedMonth = value;

                OnPropertyChanged(nameof(ChoosedMonth));
            }
        }

        /// <summary>
        /// Switching period first undoes the old one: events dated inside the old range, both ends
        /// included, are unticked and dropped from SelectedEvents. For example, with an old period
        /// from the 3rd to the 5th and an event ticked on the 4th, that event is cleared. Only a
        /// period with both ends set asks the server for its schedule, and the response handler
        /// then ticks the returned events again.
        /// </summary>
        public Period SelectedPeriod
        {
            get => _selectedPeriod;

            set
            {
                if (EqualityComparer<Period>.Default.Equals(_selectedPeriod, value))
                {
                    return;
                }

                foreach (var events in Events.Where(e => e.Key >= _selectedPeriod.FirstDate && e.Key <= _selectedPeriod.LastDate))
                {
                    foreach (ScheduleEvent ev in events.Value)
                    {
                        ev.IsSelected = false;
                    }
                }

                SelectedEvents.RemoveAll(se => se.Day >= _selectedPeriod.FirstDate
                                               && se.Day <= _selectedPeriod.LastDate);

                _selectedPeriod = value;

                // A half-picked period, holding only FirstDate, sends no request, so nothing is
                // reselected until a second day is tapped.
                if (_selectedPeriod.FirstDate != default && _selectedPeriod.LastDate != default)
                {
                    SignalDispatcher.SendSignal(new GetPeriodScheduleSignal(Child.Id, _selectedPeriod.FirstDate, _selectedPeriod.LastDate));
                }

                OnPropertyChanged(nameof(SelectedPeriod));
                // Rebuilds SelectedDates from the trimmed selection so the calendar marks match
                // it.
                SelectedEventsOnPropertyChanged();
            }
        }

        /// <summary>
        /// Raising UpdateProfileCommand makes bindings read that property again, and each read
        /// creates a fresh command. This list is passed as Cities in the update profile payload.
        /// </summary>
        public List<IdNameModel<string>> SchoolCities
        {
            get => _schoolCities;
            set
            {
                if (Equals(SchoolCities, value))
                {
                    return;
                }

                _schoolCities = value;
                OnPropertyChanged(nameof(UpdateProfileCommand));
                OnPropertyChanged(nameof(SchoolCities));
            }
        }

        /// <summary>
        /// RefreshProfile turns the child's SchoolId into a name through this list, and the list is
        /// also passed on in the update profile payload.
        /// </summary>
        public List<IdNameModel<int?>> Schools
        {
            get => _schools;
            set
            {
                if (Equals(Schools, value))
                {
                    return;
                }

                _schools = value;
                OnPropertyChanged(nameof(UpdateProfileCommand));
                OnPropertyChanged(nameof(Schools));
            }
        }
        public ObservableCollection<EmployeeModel> TakenCareEmployees
        {
            get => _takenCareEmployees;
            set
            {
                if (Equals(TakenCareEmployees, value))
                {
                    return;
                }

                _takenCareEmployees = value;
                OnPropertyChanged(nameof(TakenCareEmployees));
            }
        }
        /// <summary>
        /// Kept after the popup opens because the employee and sibling responses arrive later and
        /// write into this same instance.
        /// </summary>
        public DaySchedulePopup DaySchedulePopup
        {
            get => _daySchedulePopup;
            set
            {
                if (Equals(_daySchedulePopup, value))
                {
                    return;
                }

                _daySchedulePopup = value;
                OnPropertyChanged(nameof(DaySchedulePopup));
            }
        }
        /// <summary>
        /// Built by GetGroupInfoOnSuccess and released in Dispose.
        /// </summary>
        public RequestPopup RequestPopup
        {
            get => _requestPopup;
            set
            {
                if (Equals(_requestPopup, value))
                {
                    return;
                }

                _requestPopup = value;
                OnPropertyChanged(nameof(RequestPopup));
            }
        }
        #endregion

        #region ViewModel

        /// <summary>
        /// ChoosedMonth is set while Child is still null, so no schedule request goes out here.
        /// SelectedDate is set before DatesSettings exists, so its status is raised only by the
        /// DatesSettings setter. SelectedDates stays null here and is created only in OnInitialize.
        /// </summary>
        public ChildProfileViewModel()
            : base(string.Empty)
        {
            ChoosedMonth = DateTime.Now;
            SelectedDate = DateTime.Today;
            DisabledDates = new List<DateTime>();
            DatesSettings = new List<IDayModel>();
            Items = new FlowObservableCollection<GalleryItemViewModel>();
            Events = new EventCollection();
            SelectedEvents = new List<ScheduleEvent>();
        }

        #endregion

        #region Bind Properties

        public string SocialSecurityNumber
        {
            get => _socialSecurityNumber;

            set
            {
                if (string.Equals(_socialSecurityNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                _socialSecurityNumber = value;

                OnPropertyChanged(nameof(SocialSecurityNumber));
            }
        }

        public string School
        {
            get => _school;

            set
            {
                if (string.Equals(_school, value, StringComparison.Ordinal))
                {
                    return;
                }

                _school = value;

                OnPropertyChanged(nameof(School));
            }
        }

        public string Level
        {
            get => _level;

            set
            {
                if (string.Equals(_level, value, StringComparison.Ordinal))
                {
                    return;
                }

                _level = value;

                OnPropertyChanged(nameof(Level));
            }
        }

        public string Class
        {
            get => _class;

            set
            {
                if (string.Equals(_class, value, StringComparison.Ordinal))
                {
                    return;
                }

                _class = value;

                OnPropertyChanged(nameof(Class));
            }
        }

        /// <summary>
        /// RefreshProfile turns the child's LevelId into a name through this list; it is also
        /// passed on in the update profile payload.
        /// </summary>
        public List<IdNameModel<int?>> Levels
        {
            get => _levels;
            set
            {
                if (Equals(Levels, value))
                {
                    return;
                }

                _levels = value;
                OnPropertyChanged(nameof(Levels));
                OnPropertyChanged(nameof(UpdateProfileCommand));
            }
        }

        /// <summary>
        /// RefreshProfile turns the child's ClassId into a name through this list; it is also
        /// passed on in the update profile payload.
        /// </summary>
        public List<IdNameModel<int?>> Classes
        {
            get => _classes;
            set
            {
                if (Equals(Classes, value))
                {
                    return;
                }

                _classes = value;
                OnPropertyChanged(nameof(Classes));
                OnPropertyChanged(nameof(UpdateProfileCommand));
            }
        }

        public List<IdNameModel<int?>> AvailableLevels
        {
            get => _availableLevels;
            set
            {
                if (Equals(AvailableLevels, value))
                {
                    return;
                }

                _availableLevels = value;
                OnPropertyChanged(nameof(AvailableLevels));
            }
        }

        public List<IdNameModel<int?>> AvailableClasses
        {
            get => _availableClasses;
            set
            {
                if (Equals(AvailableClasses, value))
                {
                    return;
                }

                _availableClasses = value;
                OnPropertyChanged(nameof(AvailableClasses));
            }
        }

        /// <summary>
        /// <see cref="GalleryManager"/>
        /// </summary>
        public GalleryManager GalleryManager => ServiceContainerManager.Default.Resolve<GalleryManager>();

        /// <summary>
        /// Текущий ребенок
        /// </summary>
        public ChildEntityViewModel Child
        {
            get => _child;
            // Assigning a child requests the first page of its photos, sending only the id. The
            // value must not be null, because _child.Id is read right away. The command properties
            // are raised first so bindings pick up fresh commands for the new child.
            set
            {
                if (Equals(_child, value))
                {
                    return;
                }

                _child = value;
                OnPropertyChanged(nameof(UpdateProfileCommand));
                OnPropertyChanged(nameof(LoadingMoreCommand));
                OnPropertyChanged(nameof(SelectItemCommand));
                OnPropertyChanged(nameof(SaveMedicalInfoCommand));

                SignalDispatcher.SendSignal(new GetChildPhotosSignal(_child.Id));
                OnPropertyChanged(nameof(Child));
            }
        }

        public MedicalInfo MedicalInfo
        {
            get => _medicalInfo;
            set
            {
                if (Equals(_medicalInfo,value))
                {
                    return;
                }

                _medicalInfo = value;
                OnPropertyChanged(nameof(MedicalInfo));
            }
        }

        public ObservableCollection<InfoItem> AdditionalInfo
        {
            get => _additionalInfo;
            set
            {
                if (Equals(AdditionalInfo, value))
                {
                    return;
                }
                    
                _additionalInfo = value;
                OnPropertyChanged(nameof(AdditionalInfo));
            }
        }

        /// <summary>
        /// Events keyed by date. The month handler swaps in a new instance when this one already
        /// holds entries, and that swap is what notifies the calendar.
        /// </summary>
        public EventCollection Events
        {
            get => _events;

            set
            {
                if (Equals(_events, value))
                {
                    return;
                }

                _events = value;

                OnPropertyChanged(nameof(Events));
            }
        }

        /// <summary>
        /// A new list reference refreshes SelectedDates at once through
        /// SelectedEventsOnPropertyChanged. Add, Remove and Clear on the current list need that
        /// method called by hand, as the handlers below do.
        /// </summary>
        public List<ScheduleEvent> SelectedEvents
        {
            get => _selectedEvents;

            set
            {
                if (Equals(SelectedEvents, value))
                {
                    return;
                }

                _selectedEvents = value;
                SelectedEventsOnPropertyChanged();

                OnPropertyChanged(nameof(SelectedEvents));
            }
        }



        /// <summary>
        /// Фото
        /// </summary>
        public string Photo
        {
            get => _photo;
            set
            {
                if (string.Equals(_photo, value, StringComparison.Ordinal))
                {
                    return;
                }

                _photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        /// <summary>
        /// Пол
        /// </summary>
        public string Gender
        {
            get => _gender;
            set
            {
                if (string.Equals(_gender, value, StringComparison.Ordinal))
                {
                    return;
                }

                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }

        /// <summary>
        /// День рождения
        /// </summary>
        public string Birthday
        {
            get => _birthday;
            set
            {
                if (string.Equals(_birthday, value, StringComparison.Ordinal))
                {
                    return;
                }

                _birthday = value;
                OnPropertyChanged(nameof(Birthday));
            }
        }





        /// <summary>
        /// Инициалы
        /// </summary>
        public string Initials
        {
            get => _initials;
            set
            {
                if (string.Equals(_initials, value, StringComparison.Ordinal))
                {
                    return;
                }

                _initials = value;
                OnPropertyChanged(nameof(Initials));
            }
        }

        /// <summary>
        /// Имя ребенка
        /// </summary>
        public string FirstName
        {
            get => _firstName;
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        /// <summary>
        /// Отчество ребенка
        /// </summary>
        public string MiddleName
        {
            get => _middleName;
            set
            {
                if (string.Equals(_middleName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _middleName = value;
                OnPropertyChanged(nameof(MiddleName));
            }
        }

        /// <summary>
        /// Фамилия
        /// </summary>
        public string LastName
        {
            get => _lastName;
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        /// <summary>
        /// ФИО ребенка
        /// </summary>
        public string FullName
        {
            get => _fullName;
            set
            {
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        /// <summary>
        /// Полный адрес ребенка
        /// </summary>
        public string FullAddress
        {
            get => _fullAddress;
            set
            {
                if (string.Equals(_fullAddress, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fullAddress = value;
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        /// <summary>
        /// Разрешены фотографии
        /// </summary>
        public bool PhotoPermission
        {
            get => _photoPermission;
            set
            {
                if (_photoPermission == value)
                {
                    return;
                }

                _photoPermission = value;
                OnPropertyChanged(nameof(PhotoPermission));
                // PhotoPermissionInfo is computed from this flag, so its text is refreshed too.
                OnPropertyChanged(nameof(PhotoPermissionInfo));
            }
        }

        /// <summary>
        /// Разрешены фотографии
        /// </summary>
        public string PhotoPermissionInfo
        {
            // Returns the localized text for the "Allowed" or "Forbidden" resource key, depending
            // on PhotoPermission.
            get
            {
                if (!PhotoPermission)
                {
                    return AppResourcesService.Instance.GetValue("Forbidden");
                }
                else
                {
                    return AppResourcesService.Instance.GetValue("Allowed");
                }
            }
        }

        /// <summary>
        /// Bind-лист фотографий с поддержкой flow
        /// </summary>
        public FlowObservableCollection<GalleryItemViewModel> Items
        {
            get => _items;
            set
            {
                if (Equals(Items, value))
                {
                    return;
                }

                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Кол-во всех фотографий полученных с API
        /// </summary>
        public int AllItemsCount
        {
            // Total reported by GalleryManager after each photo response, unlike Items.Count,
            // which counts only the photos loaded so far.
            get => _allItemsCount;
            set
            {
                if (_allItemsCount == value)
                {
                    return;
                }

                _allItemsCount = value;
                OnPropertyChanged(nameof(AllItemsCount));
            }
        }

        /// <summary>
        /// Получение фотографии при бесконечной прокрутке
        /// </summary>
        public bool IsLoadingInfinite
        {
            // Cleared when a photo page arrives, or at once by OnLoadingMore when there is nothing
            // to page from.
            get => _isLoadingInfinite;
            set
            {
                if (_isLoadingInfinite == value)
                {
                    return;
                }

                _isLoadingInfinite = value;
                OnPropertyChanged(nameof(IsLoadingInfinite));
            }
        }

        /// <summary>
        /// Whether the calendar shows its weeks
        /// </summary>
        public bool IsCalendarShown
        {
            get => _isCalendarShown;
            set
            {
                if (_isCalendarShown == value)
                {
                    return;
                }

                _isCalendarShown = value;
                OnPropertyChanged(nameof(IsCalendarShown));
            }
        }

        /// <summary>
        /// Бюджет отсутсвия
        /// </summary>
        public string AbsenceBudget
        {
            // The three budgets are filled by OnGetBudgets and handed to RequestPopup when the
            // group info arrives.
            get => _absenceBudget;
            set
            {
                if (_absenceBudget != value)
                {
                    _absenceBudget = value;
                    OnPropertyChanged(nameof(AbsenceBudget));
                }
            }
        }

        /// <summary>
        /// Гибкий бюджет
        /// </summary>
        public string FlexBudget
        {
            get => _flexBudget;
            set
            {
                if (_flexBudget != value)
                {
                    _flexBudget = value;
                    OnPropertyChanged(nameof(FlexBudget));
                }
            }
        }

        /// <summary>
        /// Бюджет отпуска
        /// </summary>
        public string VacationBudget
        {
            get => _vacationBudget;
            set
            {
                if (_vacationBudget != value)
                {
                    _vacationBudget = value;
                    OnPropertyChanged(nameof(VacationBudget));
                }
            }
        }

        #endregion
        #region Command Properties

        /// <summary>
        /// Команда перехода к обновлению профиля
        /// </summary>
        public ICommand UpdateProfileCommand => new DelegateCommand(OnUpdateProfile);

        /// <summary>
        /// Команда подключения сервера для получения фотографий
        /// </summary>
        public ICommand LoadingMoreCommand => new DelegateCommand(OnLoadingMore);

        /// <summary>
        /// Команда открытия выбранной фотографии
        /// </summary>
        public ICommand SelectItemCommand => new DelegateCommand(OnSelectItem);

        /// <summary>
        /// Команда перехода на предыдущую страницу
        /// </summary>
        public ICommand GoBackCommand => new DelegateCommand(async (o) => await GoBack(o));

        /// <summary>
        /// Команда раскрытия попапа медицинской иноформации
        /// </summary>
        public ICommand OpenMedicalInfoDetailsCommand => new DelegateCommand(
            async (o) => await OpenMedicalInfoDetailsAsync(o));

        /// <summary>
        /// Команда обновления медицинской иноформации
        /// </summary>
        public ICommand SaveMedicalInfoCommand => new DelegateCommand(SaveMedicalInfo);

        /// <summary>
        /// Команда раскрытия попапа расписания дня
        /// </summary>
        public ICommand OpenDayScheduleCommand => new DelegateCommand(async (o) => await OpenDayScheduleAsync(o));

        /// <summary>
        /// Handed to the three-dots menu popup, so removing a request from that menu goes through
        /// OpenRemoveRequestAsync.
        /// </summary>
        public ICommand OpenRemoveRequestCommand => new DelegateCommand(
            async (o) => await OpenRemoveRequestAsync(o));

        /// <summary>
        /// Команда открытия дополнительой информации
        /// </summary>
        public ICommand OpenAdditionalInfoCommand => new DelegateCommand(
            async (o) => await OpenAdditionalInfoAsync(o));

        /// <summary>
        /// Переход к созданию нового размещения
        /// </summary>
        public ICommand OpenNewPlacementCommand => new DelegateCommand(
            async (o) => await OpenNewPlacementAsync(o));

        /// <summary>
        /// Команда выбора группы
        /// </summary>
        public ICommand SelectEventCommand => new DelegateCommand(
            async (o) => await SelectEventAsync(o));

        /// <summary>
        /// Opens the manage events page with the current selection of events.
        /// </summary>
        public ICommand OpenManageEventsCommand => new DelegateCommand(
            async (o) => await OpenManageEventsAsync(o));

        /// <summary>
        /// Команда выбора дня
        /// </summary>
        public ICommand SelectDayCommand => new DelegateCommand(
            async (o) => await SelectDayAsync(o), false);

        /// <summary>
        /// Expects the tapped Button as its parameter; the clear popup is anchored to that button.
        /// </summary>
        public ICommand ShowClearEventsPopupCommand => new DelegateCommand(async (o) => await ShowClearEventsPopupAsync(o),
            false);

        /// <summary>
        /// Команда открытия поповера с кнопками раскрытия меню редактирования\удаления заявки
        /// </summary>
        public ICommand EventMenuCommand => new DelegateCommand(async (o) => await OpenEventMenuAsync(o));

        /// <summary>
        /// Shows or hides the calendar (a vertical swipe or a tap on the strip under it)
        /// </summary>
        public ICommand ShowHideCalendarCommand => new DelegateCommand(o => IsCalendarShown = !IsCalendarShown);

        #endregion

        #region Methods

        /// <summary>
        /// Автоматический инициализатор страницы
        /// </summary>
        public void OnInitialize()
        {
            // Listeners are set up first so the responses to the photo request sent by the Child
            // setter and to the month request are caught.
            InitializeListeners();
            // Setting Child sends the first photo request for this child.
            Child = ChildManager.CurrentChild;
            SelectedDate = DateTime.Today;
            // The collections are reset so data from an earlier child does not linger;
            // SelectedDates is created only here.
            DisabledDates = new List<DateTime>();
            DatesSettings = new List<IDayModel>();
            Items = new FlowObservableCollection<GalleryItemViewModel>();
            SelectedDates = new List<DateTime>();
            Events = new EventCollection();
            // Asks for the month's schedule, so it follows the reset of what the answer fills.
            ChoosedMonth = DateTime.Now;

            // Copies the child's fields into the bound properties.
            RefreshProfile();

            // Shows whatever GalleryManager already holds; the photo success handler then appends
            // only the items beyond Items.Count.
            Items.Clear();

            Items.AddRange(GalleryManager.Items);
        }

        public override void Dispose()
        {
            // Calls the base and then ClearListeners so the signal handlers below stop reacting,
            // and drops RequestPopup.
            base.Dispose();
            ClearListeners();
            RequestPopup = null;
        }

        /// <summary>
        /// Sets the static icon for all instances. CalendarIcon raises no change, so a page that is
        /// already bound keeps the old value until it reads the property again.
        /// </summary>
        public static void SetCalendarIcon(string icon)
        {
            _calendarIcon = icon;
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Обновить профиль"
        /// </summary>
        /// <param name="obj">Object</param>
        private void OnUpdateProfile(object obj)
        {
            // IsBusy is raised before navigating. The navigation is started without awaiting, and
            // the payload with the child and the lookup lists is pushed to the page that
            // implements IUpdateChildProfilePage.
            IsBusy = true;

            NavigationService.GetInstance().GoToAsync("/UpdateChildProfileView");

            RefreshDataService.Instance.Refresh<IUpdateChildProfilePage>(null, new UpdateChildProfilePayload()
            {
                Child = Child,
                Cities = SchoolCities,
                Classes = Classes,
                Levels = Levels,
                Schools = Schools
            });
        }

        /// <summary>
        /// Обработчик запроса на дозагрузку фотографий при прокрутке вниз
        /// </summary>
        /// <param name="obj">Object</param>
        private void OnLoadingMore(object obj)
        {
            // The Id of the last loaded item is sent as the paging point for the next page. With
            // nothing loaded there is no such Id, so only the spinner is stopped.
            if (GalleryManager.Items != null && GalleryManager.Items.Count > 0)
            {
                SignalDispatcher.SendSignal(new GetChildPhotosSignal(Child.Id, GalleryManager.Items.LastOrDefault().Id));
            }
            else
            {
                IsLoadingInfinite = false;
            }
        }

        /// <summary>
        /// Перенаправление на страницу показа выбранной фотографии ребенка
        /// </summary>
        /// <param name="obj">Выбранный объект фотографии из списка</param>
        private void OnSelectItem(object obj)
        {
            IsBusy = true;
            if (!(obj is GalleryItemViewModel item))
            {
                return;
            }

            // Navigates to the photo page and hands it the child and the tapped photo through
            // RefreshDataService.
            NavigationService.GetInstance().GoToAsync("/PhotoDetailsView");
            RefreshDataService.Instance.Refresh<IPhotoDetailsPage>(null, new PhotoDetailsPayload()
            {
                Child = Child,
                Photo = item
            });
        }

        /// <summary>
        /// Возврат на предидущую страницу
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private async Task GoBack(object obj)
        {
            // Dispose runs before the pop, so the listeners are cleared before the page leaves the
            // stack.
            Dispose();
            await NavigationService.GetInstance().PopAsync();
        }

        private async Task OpenMedicalInfoDetailsAsync(object parameter)
        {
            if (parameter is MedicalInfo info)
            {
                // The popup gets SaveMedicalInfoCommand, so saving from inside it goes through
                // SaveMedicalInfo.
                await new MedicalInfoDetailsPopup(info, SaveMedicalInfoCommand).ShowAsync(true);
            }
            else
            {
                // Any parameter other than a MedicalInfo, including null, shows a generic error
                // alert.
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"), AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        private void SaveMedicalInfo(object parameter)
        {
            if (parameter is MedicalInfo info)
            {
                // Stamps the info with the id of the signed-in parent profile before sending. The
                // success handler then fetches the medical info from the server again.
                info.ChangedByParentId = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id;
                SignalDispatcher.SendSignal(new MedicalInfoUpdateSignal(Child.Id, info));
            }
            else
            {
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"), AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        private async Task OpenAdditionalInfoAsync(object parameter)
        {
            if (parameter is ObservableCollection<InfoItem> info)
            {
                // The popup receives the collection itself and the child id.
                await new AdditionalInfoPopup(info, Child.Id).ShowAsync(true);
            }
            else
            {
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"), AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        private async Task OpenNewPlacementAsync(object parameter)
        {
            // The navigation is awaited before the payload is pushed. Date carries SelectedDate,
            // which can be null after a month response has cleared it.
            await NavigationService.GetInstance().GoToAsync("/NewPlacementView");
            await RefreshDataService.Instance.RefreshAsync<INewPlacementPage>(null, new NewPlacementPayload()
            {
                Child = Child,
                Date = SelectedDate
            });
        }

        private async Task SelectEventAsync(object parameter)
        {
            // Only events dated today or later can be toggled; earlier ones are ignored without
            // any feedback.
            if (parameter is ScheduleEvent group && group.Day >= DateTime.Today)
            {
                group.IsSelected = !group.IsSelected;
                // Ticking adds the event once. Unticking removes every selected entry with the
                // same Day and Id, not only this instance.
                if (group.IsSelected && !SelectedEvents.Contains(group))
                {
                    SelectedEvents.Add(group);
                }
                else
                {
                    SelectedEvents.RemoveAll(gr => gr.Day == group.Day
                                                   && gr.Id == group.Id);
                }

                // Finds the day setting for the event's date and half of the day. PartDay is
                // compared with 1 for a setting whose DayPart is "morning" and with 2 for any
                // other, so an event with PartDay 2 matches only the non-morning setting of that
                // date.
                IDayModel date = DatesSettings.FirstOrDefault(date => date.Date == group.Day
                                    && ((int) group.PartDay == (date.DayPart == DayPart.Morning.ToString().ToLowerInvariant() ? 1 : 2)));

                if (date != null)
                {
                    date.IsInsideSelection = group.IsSelected;
                }
                else
                {
                    // When no setting matches, a new one is added to the current list in place.
                    // This records the slot's selection but raises no change for DatesSettings
                    // itself.
                    DatesSettings.Add(new ScheduleDaySettingsModel()
                    {
                       Date = group.Day,
                       DayPart = group.DayPart,
                       IsEventsAvailable = true,
                       IsInsideSelection = group.IsSelected
                    });
                }

                // Raises SelectedEvents and rebuilds SelectedDates.
                SelectedEventsOnPropertyChanged();
            }
        }

        private async Task SelectDayAsync(object parameter)
        {
            // Builds the next period from the tapped day; days before today are ignored.
            if (parameter is IDayModel model && model.Date >= DateTime.Today)
            {
                // With no first date, a tap starts a period: tapping the 10th gives 10 to unset.
                // From 10 to unset, tapping the 14th gives 10 to 14, and tapping the 8th gives 8
                // to 10. From 10 to 14, tapping the 8th gives 8 to 14, tapping the 10th leaves 14
                // to unset, tapping the 14th leaves 10 to unset, and tapping the 12th or the 20th
                // gives 10 to 12 or 10 to 20. Tapping the 10th when the period is 10 to unset
                // empties it, because FirstDate takes the unset LastDate.
                SelectedPeriod = SelectedPeriod.FirstDate != default
                   ? SelectedPeriod.LastDate != default && model.Date < SelectedPeriod.FirstDate
                       ? new Period()
                       {
                           FirstDate = model.Date,
                           LastDate = SelectedPeriod.LastDate
                       }
                       : SelectedPeriod.FirstDate == model.Date
                           ? new Period()
                           {
                               FirstDate = SelectedPeriod.LastDate
                           }
                           : SelectedPeriod.LastDate == model.Date
                               ? new Period()
                               {
                                   FirstDate = SelectedPeriod.FirstDate,
                                   LastDate = default
                               }
                               : SelectedPeriod.FirstDate > model.Date
                                   ? new Period()
                                   {
                                       FirstDate = model.Date,
                                       LastDate = SelectedPeriod.FirstDate
                                   }
                                   : new Period()
                                   {
                                       FirstDate = SelectedPeriod.FirstDate,
                                       LastDate = model.Date
                                   }
                   : new Period()
                   {
                       FirstDate = model.Date
                   };
            }
        }

        private async Task OpenEventMenuAsync(object parameter)
        {
            // The parameter must be a tuple of the tapped item and the visual element the menu
            // anchors to; anything else makes the cast throw.
            var event_location_tuple = ((object, VisualElement))parameter;
            // Only a Group dated today or later opens the menu, which offers the remove and select
            // actions through the two commands passed in.
            if (event_location_tuple.Item1 is Group group && group.Day >= DateTime.Today)
            {
                await new ThreeDotsEventsMenuPopup(group, OpenRemoveRequestCommand, 
                                            SelectEventCommand, event_location_tuple.Item2, ToolTipPosition.Bottom).ShowAsync(true);
            }
        }

        private async Task OpenManageEventsAsync(object parameter)
        {
            await NavigationService.GetInstance().GoToAsync("/ManageEventsView");
            // Passes the SelectedEvents list itself, not a copy, along with the id of the
            // signed-in parent.
            await RefreshDataService.Instance.RefreshAsync<IEventsManageablePage>(null, new ManageEventsPayload()
            {
                Child = Child,
                ParentId = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id,
                ScheduleEvents = SelectedEvents
            });
        }

        private async Task ShowClearEventsPopupAsync(object parameter)
        {
            if (parameter is Button b)
            {
                // The command given to the popup unticks and clears every selected event. With the
                // list empty, IsPeriodContainSelectedEvents returns false, so the period is reset
                // as well.
                await new ToolTipClearEventsPopup(new Command(() =>
                                                    {
                                                        foreach (ScheduleEvent e in SelectedEvents)
                                                        {
                                                            e.IsSelected = false;
                                                        }

                                                        SelectedEvents.Clear();

                                                        if (!IsPeriodContainSelectedEvents())
                                                        {
                                                            SelectedPeriod = new Period();
                                                        }

                                                        SelectedEventsOnPropertyChanged();
                                                    }),
                                                    b).ShowAsync(true);
            }
        }

        private async Task OpenDayScheduleAsync(object parameter)
        {
            try
            {
                // Only a Group dated today or later goes on; a past date or any other parameter
                // shows the ChangesNotAllowed alert. The date is parsed with the invariant
                // culture, and a parse error ends in the catch below.
                if (parameter is Group group && Convert.ToDateTime(group.Date, CultureInfo.InvariantCulture) >= DateTime.Today)
                {
                    SelectedGroup = group;
                    // A working day opens the day schedule popup. Request, offer, confirmed
                    // sickness, absence and deviation days start the budgets request instead.
                    // Other statuses do nothing.
                    if (SelectedGroup.Status == SheduleStatus.Work)
                    {
                        string selectedDate = SelectedGroup.Date;
                        string selectedDaypart = SelectedGroup.DayPart;
                        // Builds the day key sent with the employees request; for example, a
                        // Tuesday morning gives "tuesday1" and a Tuesday afternoon gives
                        // "tuesday2".
                        string nameDaypart = GetDayOfWeekWithPartOfDay(selectedDate,
                            selectedDaypart == DayPart.Morning.ToString().ToLowerInvariant());
                        // The popup is kept in a property because the employee and sibling
                        // handlers fill it in when their responses arrive, so it is made first.
                        DaySchedulePopup = new DaySchedulePopup(SelectedGroup, Child.Id, SelectedGroup.DayPart == DayPart.Morning.ToString().ToLowerInvariant());
                        // Employees are requested only when the helper reports them as available,
                        // while siblings are requested in every case.
                        if (ScheduleEmployeesAvailabilityHelper.GetScheduleEmployeesAvailable())
                        {
                            SignalDispatcher.SendSignal(new GetScheduleEmployeesSignal(Child.Id, SelectedGroup.Date,
                                nameDaypart, new List<int> { SelectedGroup.GroupId }));
                        }

                        SignalDispatcher.SendSignal(new GetSiblingsGroupsSignal(Child.Id, SelectedGroup.Date,
                            SelectedGroup.DayPart));
                        // Shown after both requests are sent; their handlers fill this same
                        // instance when the answers arrive.
                        await DaySchedulePopup.ShowAsync(true);
                        return;
                    }
                    else if(SelectedGroup.Status == SheduleStatus.Request
                      || SelectedGroup.Status == SheduleStatus.Offer
                      || SelectedGroup.Status == SheduleStatus.ConfirmedSickness
                      || SelectedGroup.Status == SheduleStatus.Absence
                      || SelectedGroup.Status == SheduleStatus.Deviation)
                    {
                        // The budgets are asked for at the group's start time when there is one,
                        // so a TimeStart of 08:30 gives that day at 08:30; without one, midnight
                        // is used. OnGetBudgets continues the chain by requesting group info, and
                        // that handler opens RequestPopup.
                        var dateTimeDate = DateTime.Parse(SelectedGroup.Date, CultureInfo.InvariantCulture);

                        SignalDispatcher.SendSignal(new GetBudgetsSignal(SelectedGroup.RouteId,
                         SelectedGroup.TimeStart != null
                             ? dateTimeDate.Add(TimeSpan.Parse(SelectedGroup.TimeStart, CultureInfo.InvariantCulture))
                             : dateTimeDate));
                        return;
                    }
                }
                else
                {
                    ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("ChangesNotAllowed"),
                        AppResourcesService.Instance.GetValue("Ok"));
                }
            }
            catch (Exception)
            {
                // Any exception in the steps above, such as an unparsable date or time, ends in a
                // generic error alert instead of propagating.
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"),
                    AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        private async Task OpenRemoveRequestAsync(object parameter)
        {
            // The cast throws for a parameter that is not a Group; a null parameter reaches the
            // error branch below.
            SelectedGroup = (Group)parameter;

            if (SelectedGroup != null)
            {
                // Past dates cannot be changed; today and later open the confirmation popup for
                // this group and child.
                if (Convert.ToDateTime(SelectedGroup.Date, CultureInfo.InvariantCulture) >= DateTime.Today)
                {
                    await new RemoveRequestConfirmationPopup(SelectedGroup,
                        Child.Id).ShowAsync(true);
                }
                else
                {
                    ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("ChangesNotAllowed"),
                        AppResourcesService.Instance.GetValue("Ok"));
                }
            }
            else
            {
                ViewManager.ShowAlert(null, AppResourcesService.Instance.GetValue("SomethingWentWrong"),
                    AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        private string GetDayOfWeekWithPartOfDay(string selectedDate, bool isMorning)
        {
            var date = ConvertDateStringToDateTime(selectedDate);
            return GetDayOfWeekWithPartOfDay(date, isMorning);
        }

        /// <summary>
        /// Lower-case English day name followed by 1 for morning or 2 for afternoon.
        /// </summary>
        private string GetDayOfWeekWithPartOfDay(DateTime date, bool isMorning)
        {
            return date.DayOfWeek.ToString().ToLower() + (Convert.ToInt32(!isMorning) + 1);
        }

        private DateTime ConvertDateStringToDateTime(string date)
        {
            // A string that cannot be parsed is not reported: TryParse leaves DateTime.MinValue in
            // result, and that value is returned.
            _ = DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
            return result;
        }

        /// <summary>
        /// True when any selected event falls inside the period, both ends included. A half-picked
        /// period has LastDate at default, so no real event meets the upper bound and the result is
        /// false; the callers then reset the period.
        /// </summary>
        public bool IsPeriodContainSelectedEvents()
        {
            return SelectedEvents.Any(se => se.Day >= SelectedPeriod.FirstDate
                                            && se.Day <= SelectedPeriod.LastDate);
        }

        /// <summary>
        /// Raises SelectedEvents, then turns the selection into distinct days in first-seen order.
        /// For example, events on the 10th morning, the 10th afternoon and the 12th give the 10th
        /// and the 12th. Before OnInitialize, SelectedDates is null and only the first notification
        /// happens.
        /// </summary>
        public void SelectedEventsOnPropertyChanged()
        {
            OnPropertyChanged(nameof(SelectedEvents));
            if (SelectedDates == null)
            {
                return;
            }

            SelectedDates.Clear();
            foreach (ScheduleEvent e in SelectedEvents)
            {
                if (!SelectedDates.Contains(e.Day))
                {
                    SelectedDates.Add(e.Day);
                }
            }

            // The rebuilt list is copied into a new instance because the setter notifies only when
            // the reference changes. Filling the old list alone would leave the calendar marks
            // stale.
            SelectedDates = new List<DateTime>(SelectedDates);
        }

        /// <summary>
        /// Обновление DataProfile
        /// </summary>
        public void RefreshProfile()
        {
            // Child must be set, since every line here reads it.
            Initials = Child.Initials;
            FirstName = Child.FirstName;
            MiddleName = Child.MiddleName;
            LastName = Child.LastName;
            Gender = Child.GenderString;
            Birthday = Child.Birthdate;
            Photo = Child.Photo;
            FullName = Child.FullName;
            FullAddress = Child.FullAddress;
            PhotoPermission = Child.PhotoPermission;
            SocialSecurityNumber = Child.SocialSecurityNumber;
            // School, level and class names come from the lookup lists by id. While a list is not
            // loaded, or no entry matches, the name is null.
            School = Schools?.FirstOrDefault(s => s.Id == Child.SchoolId)?.Name;
            Level = Levels?.FirstOrDefault(l => l.Id == Child.LevelId)?.Name;
            Class = Classes?.FirstOrDefault(c => c.Id == Child.ClassId)?.Name;
            

            // A null mentor list on the child leaves the previous MentorsList in place. Otherwise
            // a copy is stored and MentorsString is raised by hand.
            if (Child.Mentors != null)
            {
                MentorsList = Child.Mentors.ToList();
                OnPropertyChanged(nameof(MentorsString));
            }
        }

        #endregion

        #region Signal Listeners

        #region GroupSelectionSignal

        [SignalListener(ExecutionStage.Success)]
        private void GroupSelectionSignalSuccess(GroupSelectionSignal signal)
        {
            // Runs the same flow as tapping a day. The task is not awaited, and its own catch
            // turns errors into an alert.
            OpenDayScheduleAsync(signal.ScheduleDay);
        }

        #endregion

        #region MedicalInfoUpdateSignal

        [SignalListener(ExecutionStage.Success)]
        private void MedicalInfoUpdateSignalSuccess(MedicalInfoUpdateSignal signal)
        {
            // The signal's fields are copied into a new object so the change shows at once; the
            // server copy is then requested, and GetMedicalInfoSignalSuccess replaces this object
            // when it arrives.
            MedicalInfo = new MedicalInfo()
            {
                GeneralMedicalInfo = signal.MedicalInfo.GeneralMedicalInfo,
                AllergiesNotes = signal.MedicalInfo.AllergiesNotes,
                InjectionsNotes = signal.MedicalInfo.InjectionsNotes,
                IsAllowedShare = signal.MedicalInfo.IsAllowedShare,
                IsVaccinationProgram = signal.MedicalInfo.IsVaccinationProgram,
                ChangedDateString = signal.MedicalInfo.ChangedDateString,
                ChangedByParent = signal.MedicalInfo.ChangedByParent,
                ChangedByParentId = signal.MedicalInfo.ChangedByParentId,
                ConfirmedDateString = signal.MedicalInfo.ConfirmedDateString,
                ConfirmedByEmployee = signal.MedicalInfo.ConfirmedByEmployee
            };
            SignalDispatcher.SendSignal(new GetMedicalInfoSignal(Child.Id));
        }

        [SignalListener(ExecutionStage.Failure)]
        private void MedicalInfoUpdateSignalOnFail(MedicalInfoUpdateSignal signal)
        {
            // Failure stages here and below pass the signal to ShowErrorAsync with no extra text;
            // IsBusy is cleared in the AfterEverything stage, not here.
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void MedicalInfoUpdateSignalFinalizer(MedicalInfoUpdateSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region GetMedicalInfoSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetMedicalInfoSignalBefore(GetMedicalInfoSignal signal)
        {
            // Raises the busy flag for the request; GetMedicalInfoSignalFinalizer clears it.
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetMedicalInfoSignalSuccess(GetMedicalInfoSignal signal)
        {
            // Replaces the shown info with the server's Data.
            MedicalInfo = signal.Info.Data;
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetMedicalInfoSignalOnFail(GetMedicalInfoSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetMedicalInfoSignalFinalizer(GetMedicalInfoSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region UpdateAdditionalInfoSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void UpdateAdditionalInfoSignalBefore(UpdateAdditionalInfoSignal signal)
        {
            IsBusy = true;
        }

        /// <summary>
        /// Nothing happens on success; the reload is done in the AfterEverything stage below.
        /// </summary>
        [SignalListener(ExecutionStage.Success)]
        private void UpdateAdditionalInfoSignalSuccess(UpdateAdditionalInfoSignal signal)
        {
        }

        [SignalListener(ExecutionStage.Failure)]
        private void UpdateAdditionalInfoSignalOnFail(UpdateAdditionalInfoSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void UpdateAdditionalInfoSignalFinalizer(UpdateAdditionalInfoSignal signal)
        {
            IsBusy = false;
            // Besides clearing IsBusy, this stage requests the additional info again for the
            // current child, and GetAdditionalInfoSuccess replaces AdditionalInfo with the answer.
            SignalDispatcher.SendSignal(new GetAdditionalInfoSignal(Child.Id));
        }

        #endregion

        #region GetScheduleEmployeesSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetScheduleEmployeesBefore(GetScheduleEmployeesSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetScheduleEmployeesFinalizer(GetScheduleEmployeesSignal signal)
        {
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetScheduleEmployeesSuccess(GetScheduleEmployeesSignal signal)
        {
            // A null employee list leaves both TakenCareEmployees and the popup untouched.
            if (signal.Response.TakenCareEmployees != null)
            {
                TakenCareEmployees = new ObservableCollection<EmployeeModel>(signal.Response.TakenCareEmployees.ToList());
                // DaySchedulePopup already exists; it is created before this request is sent.
                DaySchedulePopup.TakenCareEmployees = TakenCareEmployees;
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetScheduleEmployeesOnFail(GetScheduleEmployeesSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        #endregion

        #region GetSiblingsGroupsSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetSiblingsGroupsSignalBefore(GetSiblingsGroupsSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetSiblingsGroupsSignalFinalizer(GetSiblingsGroupsSignal signal)
        {
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetSiblingsGroupsSignalSuccess(GetSiblingsGroupsSignal signal)
        {
            if (signal.Siblings != null)
            {
                // Keeps siblings other than this child that have at least one Work group with the
                // same GroupId as SelectedGroup and a time range that intersects SelectedGroup's
                // range. A sibling whose matching groups do not intersect is left out.
                // SelectedGroup is read when the answer arrives, not when the request went out.
                DaySchedulePopup.Siblings = new ObservableCollection<SiblingModel>(signal.Siblings.Where(s => s.Id != Child.Id
                                                                                    && s.Groups.Where(gr => gr.Status == SheduleStatus.Work
                                                                                                         && gr.GroupId == SelectedGroup.GroupId
                                                                                                         && gr.TimeRange.CheckIntersectionTimeRanges(SelectedGroup.TimeRange)).Count() > 0)
                                                                                    .ToList());
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetSiblingsGroupsSignalOnFail(GetSiblingsGroupsSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        #endregion

        #region GetMonthScheduleSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetMonthScheduleSignalBefore(GetMonthScheduleSignal signal)
        {
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetMonthScheduleSignalSuccess(GetMonthScheduleSignal signal)
        {
            // Copies each day status's Description onto the event with the same parsed date, the
            // same DayPart and a RouteId equal to the status's TrajectId.
            foreach (var groupSchedule in signal.Month.DateStatuses)
            {
                foreach (ScheduleDayStatusModel date in groupSchedule)
                {
                    ScheduleEvent existedEvent = signal.Month.Groups.FirstOrDefault(gr => DateTime.Parse(gr.Date, CultureInfo.InvariantCulture) == DateTime.Parse(date.Date, CultureInfo.InvariantCulture)
                                                                                          && gr.DayPart == date.DayPart
                                                                                          && gr.RouteId == date.TrajectId);
                    if (existedEvent != null && existedEvent.RouteId == date.TrajectId)
                    {
                        existedEvent.DateDescription = date.Description;
                    }
                }
            }

            // A selected date that is now disabled is cleared.
            if(SelectedDate != null && DisabledDates.Contains(SelectedDate.Value))
            {
                SelectedDate = null;
            }

            // The response brings new event objects, so the ticks of already-selected events are
            // copied onto their matches by date, DayPart and RouteId.
            foreach (ScheduleEvent selectedEvent in SelectedEvents)
            {
                ScheduleEvent existedEvent = signal.Month.Groups.FirstOrDefault(gr =>
                                                                                 DateTime.Parse(gr.Date, CultureInfo.InvariantCulture)
                                                                                 == DateTime.Parse(selectedEvent.Date, CultureInfo.InvariantCulture)
                                                                                 && gr.DayPart == selectedEvent.DayPart
                                                                                 && gr.RouteId == selectedEvent.RouteId);
                if (existedEvent != null && existedEvent.RouteId == selectedEvent.RouteId)
                {
                    existedEvent.IsSelected = selectedEvent.IsSelected;
                }
            }
            
            // Settings of other months are kept and merged with the new month by the service. Only
            // the Month number is compared, so a setting from the same month number in another
            // year is replaced as well.
            IEnumerable<IDayModel> notChoosedDates = DatesSettings.Where(d => d.Date.Month != signal.MonthDate.Month);
            DatesSettings = ScheduleDatesSettingsService.GetInstance().GetDatesSettings(signal.Month.DateStatuses, notChoosedDates);

            // Marks events as management unavailable for slots whose status is
            // AdministrationNotFree or ManagementUnavailable. Each event is matched to its setting
            // by date and by half of the day, 1 for morning and 2 otherwise.
            foreach (IDayModel DateSetting in DatesSettings)
            {
                if (DateSetting is ScheduleDaySettingsModel model)
                {
                    foreach (ScheduleEvent ev in signal.Month.Groups.Where(gr =>
                        gr.Day == DateSetting.Date
                        && ((int) gr.PartDay == (DateSetting.DayPart == DayPart.Morning.ToString().ToLowerInvariant()
                                ? 1
                                : 2))))
                    {
                        if (model.Status == ScheduleDayStatus.AdministrationNotFree ||
                            model.Status == ScheduleDayStatus.ManagementUnavailable)
                        {
                            ev.IsManagementUnavailable = true;
                        }
                    }
                }
            }

            // The Where is bound to the current collection before Events is replaced, so AddRange
            // reads the old entries of the other months. When Events is empty it is kept and
            // filled in place, and no Events change is raised.
            IEnumerable<KeyValuePair<DateTime, ICollection>> otherMonthEvents = Events.Where(e => e.Key.Month != signal.MonthDate.Month);
            if (Events.Count > 0)
            {
                Events = new EventCollection();
                Events.AddRange<ScheduleEvent>(otherMonthEvents);
            }

            // The second OrderBy sets the final order, by date. It is stable, so events sharing a
            // date keep the start-time order from the first sort; a 13:00 and an 08:00 event on
            // one day end up with 08:00 first. Each event is added under its parsed date.
            foreach (var e in signal.Month.Groups.OrderBy(gr => TimeSpan.Parse(gr.TimeStart, CultureInfo.InvariantCulture)).OrderBy(gr => DateTime.Parse(gr.Date, CultureInfo.InvariantCulture)))
            {
                Events.Add(DateTime.Parse(e.Date, CultureInfo.InvariantCulture), new List<ScheduleEvent>() { e });
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetMonthScheduleSignalOnFail(GetMonthScheduleSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetMonthScheduleSignalFinalizer(GetMonthScheduleSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region GetPeriodScheduleSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetPeriodScheduleSignalBefore(GetPeriodScheduleSignal signal)
        {
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetPeriodScheduleSignalSuccess(GetPeriodScheduleSignal signal)
        {
            // For each event in the period response, looks up the loaded day with the same date
            // and, within it, the event with the same Id. Days that are not loaded are skipped,
            // and each match is ticked and added to SelectedEvents once.
            foreach (var item in signal.PeriodData.Data.Groups)
            {
                var p = Events.FirstOrDefault(e => e.Key == item.Day).Value;
                if (p == null)
                {
                    continue;
                }
                ScheduleEvent group = new List<ScheduleEvent>((IEnumerable<ScheduleEvent>)p).FirstOrDefault(gr => gr.Id == item.Id);
                if (group != null)
                {
                    group.IsSelected = true;
                    if (group.IsSelected && !SelectedEvents.Contains(group))
                    {
                        SelectedEvents.Add(group);
                    }
                }
            }

            // Rebuilds SelectedDates once all matches are ticked.
            SelectedEventsOnPropertyChanged();

        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetPeriodScheduleSignalFinalizer(GetPeriodScheduleSignal signal)
        {
        }

        #endregion


        #region UpdateSheduleStatusSignal

        [SignalListener(ExecutionStage.Success)]
        private void UpdateSheduleStatusSignalSuccess(UpdateScheduleStatusSignal signal)
        {
            // Responses for another child are ignored. For this child, the month containing the
            // changed day is fetched again and a success alert is shown.
            if (signal.ChildId == Child.Id)
            {
                GetScheduleHelper.GetSchedule(Child.Id, DateTime.Parse(signal.ScheduleDay.Date, CultureInfo.InvariantCulture));
                ViewManager.ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("SheduleStatusChangeSuccess"), AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void UpdateSheduleStatusOnFail(UpdateScheduleStatusSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void UpdateSheduleStatusFinalizer(UpdateScheduleStatusSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region UpdateSheduleDayStatusSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void UpdateDaySheduleStatusBeforeSignal(UpdateDayScheduleStatusSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void UpdateDaySheduleStatusSignalSuccess(UpdateDayScheduleStatusSignal signal)
        {
            // Same as the single status change: only for this child, it reloads the month of the
            // group's date and shows the success alert.
            if (signal.ChildId == Child.Id)
            {
                GetScheduleHelper.GetSchedule(Child.Id, DateTime.Parse(signal.GroupSchedule.Date, CultureInfo.InvariantCulture));
                ViewManager.ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("SheduleStatusChangeSuccess"), AppResourcesService.Instance.GetValue("Ok"));
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void UpdateDaySheduleStatusOnFail(UpdateDayScheduleStatusSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void UpdateDaySheduleStatusFinalizer(UpdateDayScheduleStatusSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region UpdateScheduleEventsSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void UpdateScheduleEventsSignalBeforeSignal(UpdateScheduleEventsSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private async Task UpdateScheduleEventsSignalSuccess(UpdateScheduleEventsSignal signal)
        {
            // Reloads the displayed month and drops the submitted events from the selection before
            // looking at the outcome.
            GetScheduleHelper.GetSchedule(Child.Id, ChoosedMonth);
            foreach(ScheduleEvent e in signal.Events)
            {
                SelectedEvents.Remove(e);
            }

            SelectedEventsOnPropertyChanged();

            // If no remaining selected event lies in the period, the period is cleared too.
            if (!IsPeriodContainSelectedEvents())
            {
                SelectedPeriod = new Period();
            }

            if (!signal.Response.Success)
            {
                // Error texts are joined with no separator, so "A" and "B" give "AB".
                string errText = string.Empty;
                foreach (var err in signal.Response.Errors)
                {
                    errText += err.Text;
                }

                ViewManager.ShowAlert(string.Empty, errText, AppResourcesService.Instance.GetValue("Ok"));
            }

            // Once the selection is empty, the siblings popup opens with every child from
            // ChildManager, after any error alert.
            if (SelectedEvents.Count == 0)
            {
                await new ManageSiblingsPopup(ChildManager.Children.ToList()).ShowAsync(true);
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void UpdateScheduleEventsSignalBeforeOnFail(UpdateScheduleEventsSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void UpdateScheduleEventsSignalFinalizer(UpdateScheduleEventsSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region RemoveScheduleEventsSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void RemoveScheduleEventsSignalBeforeSignal(RemoveScheduleEventsSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private async Task RemoveScheduleEventsSignalSuccess(RemoveScheduleEventsSignal signal)
        {
            // Same flow as the update handler: reload, drop the removed events, clear a period
            // with nothing selected in it, show the joined errors, then open the siblings popup
            // when nothing is left selected.
            GetScheduleHelper.GetSchedule(Child.Id, ChoosedMonth);
            foreach (ScheduleEvent e in signal.Events)
            {
                SelectedEvents.Remove(e);
            }

            SelectedEventsOnPropertyChanged();

            if (!IsPeriodContainSelectedEvents())
            {
                SelectedPeriod = new Period();
            }

            if(!signal.Response.Success)
            {
                string errText = string.Empty;
                foreach(var err in signal.Response.Errors)
                {
                    errText += err.Text;
                }

                ViewManager.ShowAlert(string.Empty, errText, AppResourcesService.Instance.GetValue("Ok"));
            }
            
            if (SelectedEvents.Count == 0)
            {
                await new ManageSiblingsPopup(ChildManager.Children.ToList()).ShowAsync(true);
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void RemoveScheduleEventsSignalOnFail(RemoveScheduleEventsSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void RemoveScheduleEventsSignalFinalizer(RemoveScheduleEventsSignal signal)
        {
            IsBusy = false;
        }

        #endregion


        #region INFINITE SCROLL AND GetPictures

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetChildPhotosBeforeSignal(GetChildPhotosSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetChildPhotosSignalOnFail(GetChildPhotosSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetChildPhotosSignal(GetChildPhotosSignal signal)
        {
            // Appends only the items past the count already shown; with 20 shown and 30 in
            // GalleryManager, the last 10 are added. This relies on GalleryManager keeping the
            // earlier items at the front in the same order.
            foreach (GalleryItemViewModel item in GalleryManager.Items.Skip(Items.Count))
            {
                Items.Add(item);
            }

            // Stops the infinite-scroll spinner once the page is in.
            AllItemsCount = GalleryManager.AllItemsCount;
            IsLoadingInfinite = false;
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetChildPhotosFinalizer(GetChildPhotosSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region GetGroupInfoSingnal and GetBudgetsSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetGroupInfoBeforeSignal(GetGroupInfoSingnal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetGroupInfoOnSuccess(GetGroupInfoSingnal signal)
        {
            // A response flagged unsuccessful shows its message and opens no popup.
            if (signal.Response.Success is false)
            {
                ViewManager.ShowAlert(string.Empty, signal.Response.Message,
                    AppResourcesService.Instance.GetValue("Ok"));
                return;
            }

            CurrentGroupName = signal.Response.Data.GroupName;
            CurrentDateTime = signal.Date;
            CurrentDaypart = signal.DayPart;
            GroupInfo = $"{signal.Date}, {signal.DayPart}";
            // TimeSpan.Parse here uses the current culture, and a value it cannot parse throws out
            // of the handler.
            From = TimeSpan.Parse(signal.Response.Data.From);
            To = TimeSpan.Parse(signal.Response.Data.To);
            // The title uses EditRequest for an Offer and RequestPlacement for any other status.
            var requestTitle = SelectedGroup.Status == SheduleStatus.Offer
                ? AppResourcesService.Instance.GetValue("EditRequest")
                : AppResourcesService.Instance.GetValue("RequestPlacement");

            // Uses the budgets that OnGetBudgets stored just before this request; the popup is
            // shown without awaiting.
            RequestPopup = new RequestPopup(requestTitle, CurrentGroupName, GroupInfo, From, To, signal.Response.Data.Comment,
                AbsenceBudget, FlexBudget, VacationBudget, SelectedGroup, Child.Id);

            RequestPopup.ShowAsync(true);
            
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetBudgetsOnFail(GetBudgetsSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.Success)]
        private void OnGetBudgets(GetBudgetsSignal signal)
        {
            // The budgets are stored before the group info request goes out, because the group
            // info handler passes them into RequestPopup. The day part is sent as the localized
            // Morning or Afternoon text.
            FlexBudget = signal.FlexBudget;
            AbsenceBudget = signal.AbsenceBudget;
            VacationBudget = signal.VacationBudget;
            SignalDispatcher.SendSignal(new GetGroupInfoSingnal(SelectedGroup.Date,
              SelectedGroup.DayPart == DayPart.Morning.ToString().ToLowerInvariant()
                  ? AppResourcesService.Instance.GetValue("Morning")
                  : AppResourcesService.Instance.GetValue("Afternoon"),
              SelectedGroup.GroupId, SelectedGroup.RouteId));
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetGroupInfoOnFail(GetGroupInfoSingnal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetGroupInfoFinalizer(GetGroupInfoSingnal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region SendRequestSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void SendRequestBeforeSignal(SendRequestSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private async void SendRequestOnSuccess(SendRequestSignal signal)
        {
            // An unsuccessful response shows its first error message, if there is one, and stops.
            if (signal.Response.Success is false)
            {
                ViewManager.ShowAlert(string.Empty, signal.Response.Errors.FirstOrDefault()?.Message,
                    AppResourcesService.Instance.GetValue("Ok"));
                return;
            }
            else
            {
                // When the server returns an Info message, the parent is asked to confirm. When
                // the alert returns true, AllowE is set to 1 and the same signal is sent again,
                // leaving the reload to that second round. Otherwise, or with no Info at all, the
                // month of the request date is reloaded.
                if (signal.Response.Info != null)
                {
                    if (await ViewManager.ShowAlert(string.Empty, signal.Response.Info,
                            AppResourcesService.Instance.GetValue("Ok"),
                            AppResourcesService.Instance.GetValue("Cancel")))
                    {
                        signal.AllowE = 1;
                        SignalDispatcher.SendSignal(signal);
                        return;
                    }
                }
                GetScheduleHelper.GetSchedule(Child.Id, DateTime.Parse(signal.Date, CultureInfo.InvariantCulture));
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void SendRequestOnFail(SendRequestSignal signal)
        {
            // Failure shows the response message directly instead of going through ShowErrorAsync.
            ViewManager.ShowAlert(string.Empty, signal.Response.Message, AppResourcesService.Instance.GetValue("Ok"));
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void SendRequestOnFinalizer(SendRequestSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region SendWholeDayRequestSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void SendWholeDayRequestBeforeSignal(SendWholeDayRequestSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private async void SendWholeDayRequestOnSuccess(SendWholeDayRequestSignal signal)
        {
            // Same flow as SendRequestOnSuccess, for a whole-day request.
            if (signal.Response.Success is false)
            {
                ViewManager.ShowAlert(string.Empty, signal.Response.Errors.FirstOrDefault()?.Message,
                    AppResourcesService.Instance.GetValue("Ok"));
                return;
            }
            else
            {
                if (signal.Response.Info != null)
                {
                    if (await ViewManager.ShowAlert(string.Empty, signal.Response.Info,
                            AppResourcesService.Instance.GetValue("Ok"),
                            AppResourcesService.Instance.GetValue("Cancel")))
                    {
                        signal.AllowE = 1;
                        SignalDispatcher.SendSignal(signal);
                        return;
                    }
                }
                GetScheduleHelper.GetSchedule(Child.Id, DateTime.Parse(signal.Date, CultureInfo.InvariantCulture));
            }
        }

        [SignalListener(ExecutionStage.Failure)]
        private void SendWholeDayRequestOnFail(SendWholeDayRequestSignal signal)
        {
            ViewManager.ShowAlert(string.Empty, signal.Response.Message, AppResourcesService.Instance.GetValue("Ok"));
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void SendWholeDayRequestOnFinalizer(SendWholeDayRequestSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region RemovePlacementRequestSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void RemovePlacementRequestBeforeSignal(RemovePlacementRequestSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Failure)]
        private void RemovePlacementRequestSignalOnFail(RemovePlacementRequestSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.Success)]
        private void RemovePlacementRequestOnSuccess(RemovePlacementRequestSignal signal)
        {
            // A failed removal shows the first error; a successful one reloads the month of the
            // removed request's date.
            if (signal.Response.Success is false)
            {
                ViewManager.ShowAlert(string.Empty, signal.Response.Errors.FirstOrDefault()?.Message,
                    AppResourcesService.Instance.GetValue("Ok"));
                return;
            }

            GetScheduleHelper.GetSchedule(Child.Id, DateTime.Parse(signal.Date, CultureInfo.InvariantCulture));
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void RemovePlacementRequestSignalOnFinalizer(RemovePlacementRequestSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region GetAdditionalInfoSignal

        [SignalListener(ExecutionStage.BeforeEverything)]
        private void GetAdditionalInfoBeforeSignal(GetAdditionalInfoSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetAdditionalInfoOnFail(GetAdditionalInfoSignal signal)
        {
            this.ShowErrorAsync(signal, null, null);
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetAdditionalInfoSuccess(GetAdditionalInfoSignal signal)
        {
            AdditionalInfo = signal.AdditionalInformation;
        }

        [SignalListener(ExecutionStage.AfterEverything)]
        private void GetAdditionalInfoFinalizer(GetAdditionalInfoSignal signal)
        {
            IsBusy = false;
        }

        #endregion

        #region GetAnotherChildSignal

        [SignalListener(ExecutionStage.Success)]
        private void GetAnotherChildSignalSuccess(GetAnotherChildSignal signal)
        {
            // Closes every open popup without awaiting, makes the new child current, and opens the
            // profile page only if it is not already set up. The signal is then pushed to the page
            // that implements IChildProfilePage.
            PopupNavigation.Instance.PopAllAsync();
            ChildManager.CurrentChild = signal.Child;

            NavigationService.GetInstance().GoToIfNotInitAsync(typeof(ChildProfileView), "/ChildProfileView");

            RefreshDataService.Instance.Refresh<IChildProfilePage>(null, signal);
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Failure)]
        private void GetAnotherChildSignalFail(GetAnotherChildSignal signal)
        {
            // A failure only clears the busy flag; no alert is shown here.
            IsBusy = false;
        }

        #endregion

        #endregion
    }
}

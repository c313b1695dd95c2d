using Common.SoldeDex.Extensions;
using Common.SoldeDex.Interfaces;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
#if OTHER_APP
using Parents.SoldeDex.Abstractions;
#endif
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Models;
using Parents.SoldeDex.Signals;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Parents.SoldeDex.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ExecutionStage = SelviLia.Framework.Mobile.Signaling.ExecutionStage;
using Group = Parents.SoldeDex.Communication.Models.Group;
using Parents.SoldeDex.Services;
using SelviLia.Framework.Mobile.UI.ViewModels;
using Parents.SoldeDex.Views.Popups;

namespace Parents.SoldeDex.ViewModels
{
	public class ManageChildrenViewModel : BaseViewModel
	{
		#region Properties

		public const int _pageSize = 10;

		private int _loadedPages;
		private bool _isChildTypeOfCareSelection;
		private bool _isTypeOfCareSelection;

		private DateTime _firstDate;
		private DateTime _lastDate;
		private ObservableCollection<ScheduleEventsStatus> _statusEvents;
		private ObservableCollection<ScheduleEventsStatus> _visibleStatusEvents;
		private ObservableCollection<ScheduleEventWithSiblings> _allEvents;
		private ObservableCollection<TypeOfCare<SiblingDayPartModel>> _typesOfCare;
		private EventType _currentEventsType;
		private bool _isLoading = true;

		public DateTime FirstDate
		{
			get
			{
				return _firstDate;
			}
			set
			{

				if (DateTime.Equals(_firstDate, value))
					return;

				_firstDate = value;

				OnPropertyChanged("FirstDate");

				GetParentsPeriodSchedule();
			}
		}

		public DateTime LastDate
		{
			get
			{
				return _lastDate;
			}
			set
			{
				if (DateTime.Equals(_lastDate, value))
					return;

				_lastDate = value;

				OnPropertyChanged("LastDate");

				GetParentsPeriodSchedule();
			}
		}

		public ObservableCollection<ScheduleEventsStatus> StatusEvents
		{
			get
			{
				return _statusEvents;
			}
			set
			{
				if (Equals(StatusEvents, value))
					return;

				_statusEvents = value;

				OnPropertyChanged("StatusEvents");
			}
		}

		public ObservableCollection<ScheduleEventsStatus> VisibleStatusEvents
		{
			get
			{
				return _visibleStatusEvents;
			}
			set
			{
				if (Equals(VisibleStatusEvents, value))
					return;

				_visibleStatusEvents = value;

				OnPropertyChanged("VisibleStatusEvents");
			}
		}

		public ObservableCollection<ScheduleEventWithSiblings> AllEvents
		{
			get
			{
				return _allEvents;
			}
			set
			{
				if (Equals(AllEvents, value))
					return;

				_allEvents = value;

				OnPropertyChanged("AllEvents");
			}
		}

		public ObservableCollection<TypeOfCare<SiblingDayPartModel>> TypesOfCare
		{
			get
			{
				return _typesOfCare;
			}
			set
			{
				if (Equals(TypesOfCare, value))
					return;

				_typesOfCare = value;

				OnPropertyChanged("TypesOfCare");
			}
		}

		public EventType CurrentEventsType
		{
			get
			{
				return _currentEventsType;
			}
			set
			{
				if (_currentEventsType == value)
					return;

				_currentEventsType = value;

				OnPropertyChanged("CurrentEventsType");
			}
		}

		public bool IsLoading
		{
			get
			{
				return _isLoading;
			}
			set
			{
				if (_isLoading == value)
					return;

				_isLoading = value;

				OnPropertyChanged("IsLoading");
			}
		}

		public DateTime Today => DateTime.Today;

		public DateTime NextYear => Today.AddYears(1);

		public Managers.ParentManager ParentManager => ServiceContainerManager.Default.Resolve<Managers.ParentManager>();

		#endregion

		#region Commands

		public ICommand ManageEventsGroupCommand
		{
			// Each get returns a new command instance.
			get => new DelegateCommand(async o => await ManageEventsGroupAsync(o));
		}
		public ICommand RemoveEventCommand
		{
			get => new DelegateCommand(async o => await RemoveEventAsync(o));
		}
		public ICommand EditEventCommand
		{
			get => new DelegateCommand(async o => await EditEventAsync(o));
		}
		public ICommand SelectChildCommand
		{
			get => new DelegateCommand(async o => await SelectChildAsync(o), false);
		}
		public ICommand GoBackCommand
		{
			get => new DelegateCommand(async o => await GoBackAsync(o));
		}
		public ICommand ReloadCommand
		{
			get => new DelegateCommand(async o => await ReloadAsync(o), false);
		}
		public ICommand SelectTypeOfCareCommand
		{
			get => new DelegateCommand(async o => await SelectTypeOfCareAsync(o), false);
		}

		#endregion

		#region Constructors

		public ManageChildrenViewModel() : base(string.Empty)
		{
			// Each setter calls GetParentsPeriodSchedule. With both dates equal to Today, that
			// call only clears the lists and sends no request.
			FirstDate = Today;
			LastDate  = Today;

			VisibleStatusEvents = new ObservableCollection<ScheduleEventsStatus>();
			AllEvents   = new ObservableCollection<ScheduleEventWithSiblings>();
			TypesOfCare = new ObservableCollection<TypeOfCare<SiblingDayPartModel>>();

			OnInitialize();
		}

		#endregion

		#region Methods

		#region Overrides

		public void OnInitialize()
		{
			InitializeListeners();

			IsBusy = false;

			// Side menus are closed on init so that rows do not open still swiped.
			VisibleStatusEvents?.ForEach(e =>
			{
				e.Events.ForEach(se =>
				{
					se.SideMenuState = Xamarin.CommunityToolkit.UI.Views.SideMenuState.MenuHidden;
				});
			});
		}

		/// <summary>
		/// Back to the previous page; the view model lets its listeners go first.
		/// </summary>
		private async Task GoBackAsync(object obj)
		{
			Dispose();
			await NavigationService.GetInstance().PopAsync();
		}

		public override void Dispose()
		{
			base.Dispose();

			ClearListeners();
		}

		#endregion


		#region Private

		private void GetParentsPeriodSchedule()
		{
			// The request is sent only for a real range whose dates differ and are not default.
			// Otherwise every list is cleared so that no stale events stay on screen.
			if (FirstDate != LastDate && FirstDate != default(DateTime) && LastDate != default(DateTime))
			{
				SignalDispatcher.SendSignal(new GetParentsScheduleSignal(ParentManager.ParentProfile.Id, FirstDate, LastDate));
			}
			else
			{
				VisibleStatusEvents?.Clear();
				AllEvents?.Clear();
				StatusEvents?.Clear();

				OnPropertyChanged("VisibleStatusEvents");
				OnPropertyChanged("StatusEvents");
			}
		}

		private void LoadMoreVisibleStatusEvents(int page)
		{
			IsLoading = true;

			// A page is 1-based: page 2 covers AllEvents indices 10 through 19 with _pageSize 10.
			// IndexOf finds the first equal item, so it is called for every element and the whole
			// filter costs quadratic time in AllEvents.
			foreach (var scheduleEvent in AllEvents.Where(se => AllEvents.IndexOf(se) >= _pageSize * (page - 1) && AllEvents.IndexOf(se) < _pageSize * page))
			{
				var visibleStatusEvent = VisibleStatusEvents.SingleOrDefault(vse => vse.Type == scheduleEvent.Type);

				if (visibleStatusEvent != null && !visibleStatusEvent.Events.Contains(scheduleEvent))
				{
					visibleStatusEvent.Events.Add(scheduleEvent);
				}
				else if (visibleStatusEvent == null)
				{
					VisibleStatusEvents.Add(new ScheduleEventsStatus
					{
						Type   = scheduleEvent.Type,
						Events = new ObservableCollection<ScheduleEventWithSiblings>
						{
							scheduleEvent
						}
					});
				}
			}

			IsLoading = false;
		}

		private ObservableCollection<TypeOfCare<SiblingDayPartModel>> BuildTypesOfCare(EventType type)
		{
			var types = new ObservableCollection<TypeOfCare<SiblingDayPartModel>>();

			// FirstOrDefault returns null when no status group has this type, and .Events then
			// throws. Callers must only pass a type that is present in StatusEvents.
			foreach (var statusEvent in StatusEvents.FirstOrDefault(se => se.Type == type).Events)
			{
				if (!types.Any(tc => tc.Name == statusEvent.TypeOfCare))
				{
					var typeOfCare = new TypeOfCare<SiblingDayPartModel>
					{
						Name = statusEvent.TypeOfCare
					};
					
					typeOfCare.PropertyChanged += TypeOfCarePropertyChanged;

					foreach (var child in statusEvent.Siblings)
					{
						// Handlers are attached to the sibling models on every rebuild and are
						// never detached here. A sibling kept across rebuilds collects another
						// subscription each time.
						child.PropertyChanged += ChildTypeOfCarePropertyChanged;
						typeOfCare.Add(child);
					}

					types.Add(typeOfCare);
				}
				else
				{
					var typeOfCare = types.First(tc => tc.Name == statusEvent.TypeOfCare);

					foreach (var child in statusEvent.Siblings)
					{
						if (!typeOfCare.Any(ch => ch.Id == child.Id))
						{
							child.PropertyChanged += ChildTypeOfCarePropertyChanged;
							typeOfCare.Add(child);
						}
					}
				}
			}

			TypesOfCare = types;

			types.ForEach(toc => toc.Init());

			// A selection made on a type of care sets _isTypeOfCareSelection. While it is set, the
			// parent flags are not recomputed from the children, so the two PropertyChanged
			// handlers do not keep setting each other.
			if (!_isTypeOfCareSelection)
			{
				foreach (var tc in types)
				{
					if (tc.Any(ch => ch.IsSelected))
					{
						// This flag is raised before tc.IsSelected is set.
						// TypeOfCarePropertyChanged then skips copying the parent value down to
						// its children, which would otherwise overwrite a partial child selection.
						_isChildTypeOfCareSelection = true;
						tc.IsSelected = true;
					}
					else if (tc.All(ch => !ch.IsSelected))
					{
						tc.IsSelected = false;
					}
				}
			}

			_isChildTypeOfCareSelection = false;

			return types;
		}

		private void TypeOfCarePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			_isTypeOfCareSelection = true;

			if (sender is TypeOfCare<SiblingDayPartModel> typeOfCare && !_isChildTypeOfCareSelection)
			{
				typeOfCare.ForEach(ch => ch.IsSelected = typeOfCare.IsSelected);
			}

			_isTypeOfCareSelection = false;

			// Each child's DayPart.IsSelected is copied from the matching entry in TypesOfCare. It
			// relies on every event's type of care and sibling being present there, because both
			// FirstOrDefault lookups are dereferenced without a null check.
			foreach (var scheduleEvent in StatusEvents.FirstOrDefault(se => se.Type == CurrentEventsType).Events)
			{
				foreach (var child in scheduleEvent.Siblings)
				{
					child.DayPart.IsSelected = TypesOfCare.FirstOrDefault(toc => toc.Name == scheduleEvent.TypeOfCare)
					                                      .FirstOrDefault(ch => ch.Id == child.Id).IsSelected;
				}
			}
		}

		private void ChildTypeOfCarePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!_isTypeOfCareSelection)
			{
				foreach (var tc in TypesOfCare)
				{
					if (tc.Any(ch => ch.IsSelected))
					{
						_isChildTypeOfCareSelection = true;
						tc.IsSelected = true;
					}
					else if (tc.All(ch => !ch.IsSelected))
					{
						tc.IsSelected = false;
					}
				}
			}

			_isChildTypeOfCareSelection = false;

			foreach (var scheduleEvent in StatusEvents.FirstOrDefault(se => se.Type == CurrentEventsType).Events)
			{
				foreach (var child in scheduleEvent.Siblings)
				{
					child.DayPart.IsSelected = TypesOfCare.FirstOrDefault(toc => toc.Name == scheduleEvent.TypeOfCare)
					                                      .FirstOrDefault(ch => ch.Id == child.Id).IsSelected;
				}
			}
		}

		private async Task ManageEventsGroupAsync(object parameter)
		{
			if(parameter is EventType eventType)
			{
				var eventsByStatus = StatusEvents.Single(eg => eg.Type == eventType);

				var changedEvents = new List<ScheduleEventWithSiblings>();

				foreach (var scheduleEvent in eventsByStatus.Events.Where(se => se.Action != Actions.None))
				{
					foreach (var siblingModel in scheduleEvent.Siblings.Where(s => s.DayPart.IsSelected))
					{
						// A copy per sibling, so each list entry keeps its own sibling's Id, times and SiblingsIds.
						var selectedScheduleEvent = Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduleEventWithSiblings>(Newtonsoft.Json.JsonConvert.SerializeObject(scheduleEvent));

						selectedScheduleEvent.Id = siblingModel.DayPart.Id;

						switch (selectedScheduleEvent.PartDay)
						{
							case DayPart.Morning:
								selectedScheduleEvent.TimeStart = selectedScheduleEvent.MorningTime?.StartTime.ToString();
								selectedScheduleEvent.TimeEnd   = selectedScheduleEvent.MorningTime?.EndTime.ToString();
								break;
							case DayPart.Afternoon:
								selectedScheduleEvent.TimeStart = selectedScheduleEvent.AfternoonTime?.StartTime.ToString();
								selectedScheduleEvent.TimeEnd   = selectedScheduleEvent.AfternoonTime?.EndTime.ToString();
								break;
						}

						selectedScheduleEvent.SiblingsIds = new List<int> { siblingModel.Id };
						changedEvents.Add(selectedScheduleEvent);
					}
				}

				// For changes other than sickness, a manage request goes out. Sickness changes
				// open the unavailability popup instead. An empty selection only shows a warning.
				if (eventType != EventType.Sickness)
				{
					if (changedEvents.Count > 0)
					{
						SignalDispatcher.SendSignal(new ManageScheduleEventsSignal(changedEvents, 0, ParentManager.ParentProfile.Id));
					}
				}
				else if(eventType == EventType.Sickness && changedEvents.Count > 0)
				{
					await new SetEventsUnavailabilityPopup(changedEvents, ParentManager.ParentProfile.Id).ShowAsync(true);
				}

				if (changedEvents.Count == 0)
				{
					ViewManager.ShowAlert(string.Empty,
					                      AppResourcesService.Instance.GetValue("WarningManageChildrenSchedule"),
					                      AppResourcesService.Instance.GetValue("Ok"));
				}
			}
		}

		private async Task RemoveEventAsync(object parameter)
		{
			if (parameter is ScheduleEventWithSiblings scheduleEvent)
			{
				scheduleEvent.IsSelected = false;

				// Single throws when there is no group of the event's type or more than one, so
				// the null-conditional does not guard against that case.
				StatusEvents.Single(se => se.Type == scheduleEvent.Type)?.Events.Remove(scheduleEvent);

				// Groups left empty are removed so that no empty status headers remain. The same
				// is done for the visible list below.
				StatusEvents.RemoveAll(se => se.Events.Count == 0);

				AllEvents.Remove(scheduleEvent);

				VisibleStatusEvents.Single(se => se.Type == scheduleEvent.Type)?.Events.Remove(scheduleEvent);

				VisibleStatusEvents.RemoveAll(se => se.Events.Count == 0);
			}
		}

		private async Task EditEventAsync(object parameter)
		{
			if (parameter is ScheduleEventWithSiblings scheduleEvent)
			{
				// Navigation happens first, and the event is then handed to the edit page through
				// the refresh service.
				await NavigationService.GetInstance().GoToAsync("/EditSiblingsPlacementView");

				await RefreshDataService.Instance.RefreshAsync<IEditSiblingsPlacementPage>(null, scheduleEvent);
			}
		}

		private async Task SelectChildAsync(object parameter)
		{
			if (parameter is SiblingDayPartModel child)
			{
				child.DayPart.IsSelected = !child.DayPart.IsSelected;
			}
		}

		private async Task ReloadAsync(object parameter)
		{
			GetParentsPeriodSchedule();
		}

		private async Task SelectTypeOfCareAsync(object parameter)
		{
			if (parameter is ValueTuple<VisualElement, EventType> popupParameters)
			{
				DependencyService.Get<IViewPositionFetcher>().GetCoordinates(popupParameters.Item1);
				CurrentEventsType = popupParameters.Item2;
				TypesOfCare = BuildTypesOfCare(CurrentEventsType);

				await new SelectionTypeOfCarePopup(TypesOfCare, popupParameters.Item1).ShowAsync(true);
			}
		}

		public void LoadMore()
		{
			var page = 0;

			if (VisibleStatusEvents?.Count() > 0)
			{
				// The index of the last shown event drives the next page. With 10 shown, the last
				// index is 9, so (9 + 1) / 10 + 1 gives page 2. When the count is not a multiple
				// of the page size, the same page is built again, and events already present are
				// skipped by the Contains check in LoadMoreVisibleStatusEvents.
				page = AllEvents.IndexOf(VisibleStatusEvents.Last().Events.Last());

				LoadMoreVisibleStatusEvents((page + 1) / _pageSize + 1);
			}
		}

		#endregion

		#region Signals

		#region GetParentsScheduleSignal

		[SignalListener(ExecutionStage.Before)]
		void GetParentsScheduleSignalBefore(GetParentsScheduleSignal signal)
		{
			IsBusy = true;

			// A fresh load always restarts paging from the first page.
			_loadedPages = 1;
		}

		[SignalListener(ExecutionStage.Success)]
		void GetParentsScheduleSignalSuccess(GetParentsScheduleSignal signal)
		{
			AllEvents.Clear();
			VisibleStatusEvents.Clear();

			// Events are sorted by Day within each status group before they are copied into
			// AllEvents. This keeps paging in day order inside each group.
			signal.PeriodData.Data.EventsStatuses.ForEach(es => es.Events = new ObservableCollection<ScheduleEventWithSiblings>(es.Events.OrderBy(e => e.Day)));

			var sicknessEvents = signal.PeriodData.Data.EventsStatuses.SingleOrDefault(es => es.Type == EventType.Sickness);

			// Sickness events are forced to Actions.View. ManageEventsGroupAsync only collects
			// events whose Action is not None.
			sicknessEvents?.Events.ForEach(e => e.Action = Actions.View);

			StatusEvents = new ObservableCollection<ScheduleEventsStatus>(signal.PeriodData.Data.EventsStatuses);

			foreach (var eventsStatus in StatusEvents)
			{
				foreach (var scheduleEvent in eventsStatus.Events)
				{
					AllEvents.Add(scheduleEvent);
				}
			}

			LoadMoreVisibleStatusEvents(_loadedPages);

			OnPropertyChanged("VisibleStatusEvents");
		}

		[SignalListener(ExecutionStage.OnError)]
		void GetParentsScheduleSignalOnFail(GetParentsScheduleSignal signal)
		{
			this.ShowErrorAsync(signal);
		}

		[SignalListener(ExecutionStage.Finalize)]
		void GetParentsScheduleSignalFinalizer(GetParentsScheduleSignal signal)
		{
			IsBusy = false;
		}

		#endregion


		#region ManageScheduleEventsSignal

		[SignalListener(ExecutionStage.Before)]
		void ManageScheduleEventsSignalBeforeSignal(ManageScheduleEventsSignal signal)
		{
			IsBusy = true;
		}

		[SignalListener(ExecutionStage.Success)]
		async Task ManageScheduleEventsSignalSuccess(ManageScheduleEventsSignal signal)
		{
			if (signal.Response.Success && signal.Response.Info == null)
			{
				// A clean success reloads the range so the lists show the server state.
				GetParentsPeriodSchedule();
			}
			else
			{
				if (signal.Response.Info != null)
				{
					var allow = await ViewManager.ShowAlert(string.Empty,
					                                        signal.Response.Info,
					                                        AppResourcesService.Instance.GetValue("Ok"),
					                                        AppResourcesService.Instance.GetValue("Cancel"));

					if (allow)
					{
						// The server returned Info, which the user confirmed. The same signal is
						// sent again with AllowExtraPlacement set to 1.
						signal.AllowExtraPlacement = 1;
						SignalDispatcher.SendSignal(signal);
					}
				}
			}
		}

		[SignalListener(ExecutionStage.OnError)]
		void ManageScheduleEventsSignalOnFail(ManageScheduleEventsSignal signal)
		{
			this.ShowErrorAsync(signal);
		}

		[SignalListener(ExecutionStage.Finalize)]
		void ManageScheduleEventsSignalFinalizer(ManageScheduleEventsSignal signal)
		{
			IsBusy = false;
		}

		#endregion

		#endregion

		#endregion
	}
}

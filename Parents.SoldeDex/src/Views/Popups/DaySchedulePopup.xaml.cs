/*
 * Lets the user pick a schedule status for one day of a child and sends that choice through the
 * signal dispatcher. The constructor stores the day, child id and morning flag before the XAML
 * loads. OK sends a signal for the child, then one for each Work-status day of each selected
 * sibling, and closes the popup. Cancel only closes it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace Parents.SoldeDex.Views.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DaySchedulePopup : BasePopup
	{
		bool _isMorning;
		int _childId;
		Group _scheduleDay;
		ObservableCollection<EmployeeModel> _takenCareEmployees;
		SheduleStatus _scheduleStatusSelection;
		ObservableCollection<SiblingModel> _siblings;

		public bool IsMorning
		{
			get => _isMorning;
			set
			{
				if (_isMorning == value)
					return;

				_isMorning = value;
				OnPropertyChanged();
			}
		}

		public int ChildId
		{
			get => _childId;
			set
			{
				if (_childId == value)
					return;

				_childId = value;
				OnPropertyChanged();
			}
		}

		public Group ScheduleDay
		{
			get => _scheduleDay;
			set
			{
				if (Equals(_scheduleDay, value))
					return;

				_scheduleDay = value;
				OnPropertyChanged();
			}
		}

		public ObservableCollection<EmployeeModel> TakenCareEmployees
		{
			get => _takenCareEmployees;
			set
			{
				// An equal collection returns early. A null value is not stored, yet a change is
				// still raised for this property.
				if (Equals(TakenCareEmployees, value))
					return;

				if (value != null)
				{
					_takenCareEmployees = value;
					// A null property name tells bindings that every property changed.
					OnPropertyChanged(null);
				}

				OnPropertyChanged();
			}
		}

		public SheduleStatus ScheduleStatusSelection
		{
			get => _scheduleStatusSelection;
			set
			{
				if (_scheduleStatusSelection == value)
					return;

				_scheduleStatusSelection = value;
				OnPropertyChanged();
				OnPropertyChanged(null);
			}
		}

		public ObservableCollection<SiblingModel> Siblings
		{
			get => _siblings;
			set
			{
				if (Equals(Siblings, value))
					return;

				_siblings = value;
				OnPropertyChanged(null);
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Resolved from the container on each access, not cached.
		/// </summary>
		public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

		public DaySchedulePopup(Group scheduleDay, int childId, bool isMorning)
		{
			ScheduleDay = scheduleDay;
			IsMorning = isMorning;
			ChildId = childId;
			Siblings = new ObservableCollection<SiblingModel>();

			// The collection was just created empty, so Siblings is null after this check and
			// OnOkButtonClicked skips the sibling loop unless Siblings is assigned later.
			if (Siblings.Count == 0)
				Siblings = null;

			// This, together with clearing system padding on iOS below, lets the popup content use
			// the full screen.
			this.On<iOS>().SetUseSafeArea(false);
			InitializeComponent();

			if (Device.RuntimePlatform == "iOS")
				Popup.HasSystemPadding = false;
		}

		void OnCancelButtonClicked(object sender, EventArgs e)
		{
			PopupNavigation.Instance.PopAsync(true);
		}

		void OnOkButtonClicked(object sender, EventArgs e)
		{
			// The current child's day is updated first, whatever the siblings hold.
			SignalDispatcher.SendSignal(new UpdateScheduleStatusSignal(ScheduleDay, ScheduleStatusSelection, ChildId, IsMorning));


			if (Siblings != null)
				foreach (var sibling in Siblings)
					if (sibling.IsSelected)
					{
						// Only sibling days whose status is Work get the new status. Other days of
						// that sibling keep theirs.
						foreach (var siblingScheduleDay in sibling.Groups)
							if (siblingScheduleDay.Status == SheduleStatus.Work)
							{
								SignalDispatcher.SendSignal(new UpdateDayScheduleStatusSignal(siblingScheduleDay, ScheduleStatusSelection, sibling.Id, IsMorning));
							}
					}

			// The popup closes only after all signals are sent.
			PopupNavigation.Instance.PopAsync(true);
		}
	}
}

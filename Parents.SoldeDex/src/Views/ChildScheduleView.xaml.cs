/*
 * A Xamarin.Forms calendar view for a child's schedule. Its properties (events, selected and
 * disabled dates, per-day settings, period and commands) are backed by bindable properties that
 * the XAML and a host page bind to. Previous and next month commands move ChoosedMonth and switch
 * on the shared busy indicator, while the swipe commands only switch on the indicator. The
 * constructor fixes the thread culture and the starting month before the XAML loads. Tap handlers
 * toggle a description label's line limit and pass an event's context and label to the bound
 * EventMenuCommand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.SoldeDex.Abstractions;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Common.SoldeDex.Controls.Calendar.Models;
using Common.SoldeDex.Interfaces;
using Common.SoldeDex.Services;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Views.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PopupTransition = Common.SoldeDex.Enums.PopupTransition;
using ToolTipPosition = Common.SoldeDex.Enums.ToolTipPosition;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildScheduleView : ContentView
    {
        #region Properties

        /// <summary>
        /// The setter returns early on an equal value. After storing a new month it raises change
        /// notices for the two month commands as well, because their getters build a fresh command
        /// on every read and bindings must fetch them again.
        /// </summary>
        public DateTime ChoosedMonth
        {
            get => (DateTime)GetValue(ChoosedMonthProperty);
            set
            {
                // DateTime.Equals compares ticks, so two dates in the same month but at different
                // times still count as a change.
                if (DateTime.Equals(ChoosedMonth, value))
                    return;
                SetValue(ChoosedMonthProperty, value);

                OnPropertyChanged(nameof(NextMonthCommand));
                OnPropertyChanged(nameof(PreviousMonthCommand));
                OnPropertyChanged(nameof(ChoosedMonth));
            }
        }

        private static void EventsChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public EventCollection Events
        {
            get => (EventCollection)GetValue(EventsProperty);
            set
            {
                if (Equals(Events, value))
                    return;
                SetValue(EventsProperty, value);
                OnPropertyChanged(nameof(Events));
            }
        }

        private static void SelectedDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Nullable.Equals treats two nulls as equal, so clearing an already empty selection raises
        /// nothing.
        /// </summary>
        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set
            {
                if (Nullable.Equals(SelectedDate, value))
                    return;
                SetValue(SelectedDateProperty, value);
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        private static void SelectedDatesChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Equals on a List compares references, so adding to the same list in place raises no
        /// notice; a new list must be assigned for bindings to update.
        /// </summary>
        public List<DateTime> SelectedDates
        {
            get => (List<DateTime>)GetValue(SelectedDatesProperty);
            set
            {
                if (Equals(SelectedDates, value))
                    return;
                SetValue(SelectedDatesProperty, value);
                OnPropertyChanged(nameof(SelectedDates));
            }
        }

        public List<DateTime> DisabledDates
        {
            get => (List<DateTime>)GetValue(DisabledDatesProperty);
            set
            {
                if (Equals(DisabledDates, value))
                    return;
                SetValue(DisabledDatesProperty, value);
                OnPropertyChanged(nameof(DisabledDates));
            }
        }

        private static void DatesSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public List<IDayModel> DatesSettings
        {
            get => (List<IDayModel>)GetValue(DatesSettingsProperty);
            set
            {
                if (Equals(DatesSettings, value))
                    return;
                SetValue(DatesSettingsProperty, value);
                OnPropertyChanged(nameof(DatesSettings));
            }
        }

        public Period SelectedPeriod
        {
            get => (Period)GetValue(SelectedPeriodProperty);
            set
            {
                // EqualityComparer<Period>.Default uses Period's own Equals if it overrides it,
                // and reference equality otherwise.
                if (EqualityComparer<Period>.Default.Equals(SelectedPeriod, value))
                    return;
                SetValue(SelectedPeriodProperty, value);
                OnPropertyChanged(nameof(SelectedPeriod));
            }
        }

        public ICommand OpenDayScheduleCommand
        {
            get => (ICommand)GetValue(OpenDayScheduleCommandProperty);
            set
            {
                if (Equals(OpenDayScheduleCommand, value))
                    return;
                SetValue(OpenDayScheduleCommandProperty, value);
                OnPropertyChanged(nameof(OpenDayScheduleCommand));
            }
        }

        public ICommand EventMenuCommand
        {
            get => (ICommand)GetValue(EventMenuCommandProperty);
            set
            {
                if (Equals(EventMenuCommand, value))
                    return;
                SetValue(EventMenuCommandProperty, value);
                OnPropertyChanged(nameof(EventMenuCommand));
            }
        }

        public ICommand LongPressEventCommand
        {
            get => (ICommand)GetValue(LongPressEventCommandProperty);
            set
            {
                if (Equals(LongPressEventCommand, value))
                    return;
                SetValue(LongPressEventCommandProperty, value);
                OnPropertyChanged(nameof(LongPressEventCommand));
            }
        }

        /// <summary>
        /// Every read builds a new nl-NL CultureInfo, whatever the device culture is.
        /// </summary>
        public CultureInfo Culture => new CultureInfo("nl-NL");

        public DateTime Today => DateTime.Today;

        /// <summary>
        /// Each read returns a new DelegateCommand instance, so the command holds no state between
        /// reads.
        /// </summary>
        public ICommand NextMonthCommand => new DelegateCommand(NextMonth);

        public ICommand PreviousMonthCommand => new DelegateCommand(PreviousMonth);

        public ICommand NextMonthSwipeCommand => new DelegateCommand(NextMonthSwipe);

        public ICommand PreviousMonthSwipeCommand => new DelegateCommand(PreviousMonthSwipe);

        public ICommand ScheduleInfoCommand => new DelegateCommand(async (o) => await ScheduleInfo(o));
        /// <summary>
        /// This one uses Xamarin's Command, unlike the DelegateCommand used by the others.
        /// </summary>
        public ICommand ToCurrentDateCommand => new Command(async (o) => await ToCurrentDateAsync(o));

        #endregion Properties

        #region Constructor

        public ChildScheduleView()
        {
            // When the thread culture uses the Um Al-Qura calendar, the invariant culture replaces
            // it on this thread so that date arithmetic and formatting follow the Gregorian
            // calendar.
            if (Thread.CurrentThread.CurrentCulture.Calendar.GetType() == typeof(UmAlQuraCalendar))
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }

            // Setting the month before InitializeComponent lets the XAML bindings read the current
            // date as soon as they attach. DateTime.Now includes the time of day.
            ChoosedMonth = DateTime.Now;
            InitializeComponent();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// AddMonths clamps the day to the length of the target month. For example, 31 January plus
        /// one month gives 28 or 29 February.
        /// </summary>
        private void NextMonth(object o)
        {
            ChoosedMonth = ChoosedMonth.AddMonths(1);
            ActivityIndicatorService.Instance.IsBusy = true;
        }

        private void PreviousMonth(object o)
        {
            ChoosedMonth = ChoosedMonth.AddMonths(-1);
            ActivityIndicatorService.Instance.IsBusy = true;
        }

        /// <summary>
        /// The swipe handlers leave ChoosedMonth unchanged and only switch on the busy indicator.
        /// </summary>
        private void NextMonthSwipe(object o)
        {
            ActivityIndicatorService.Instance.IsBusy = true;
        }

        private void PreviousMonthSwipe(object o)
        {
            ActivityIndicatorService.Instance.IsBusy = true;
        }

        private async Task ScheduleInfo(object o)
        {
            // The popup is shown only when the command parameter is a View, and it is anchored
            // above that view.
            if (o is View view)
            {
                var popup = new ScheduleInfoPopup(view, ToolTipPosition.Top);
                await popup.ShowAsync(true);
            }
        }

        async Task ToCurrentDateAsync(object parameter)
        {
            // The Contains check matches by exact DateTime value, so only an entry at today's
            // midnight counts. DisabledDates has to be set before this command runs.
            if (DisabledDates.Contains(DateTime.Today))
            {
                // Shows an alert with an empty title and localized message and button text, then
                // leaves the selection and month unchanged.
                ServiceContainerManager.Default.Resolve<ViewManager>()
                    .ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("TodayIsClosed"), AppResourcesService.Instance.GetValue("Ok"));
                return;
            }            
            // The date is selected first, and then the visible month moves to today so the
            // selection is on screen.
            SelectedDate = DateTime.Today;
            ChoosedMonth = DateTime.Today;
        }

        private void DescriptionLabel_Tapped(object sender, EventArgs e)
        {
            var label = sender as Label;
            if (label != null)
            {
                // A MaxLines of -1 means no limit, so a tap switches between full word-wrapped
                // text and one tail-truncated line.
                if (label.MaxLines == -1)
                {
                    label.LineBreakMode = LineBreakMode.TailTruncation;
                    label.MaxLines = 1;
                }
                else
                {
                    label.LineBreakMode = LineBreakMode.WordWrap;
                    label.MaxLines = -1;
                }

            }

        }

        void ThreeDotsMenuTapped(object sender, EventArgs e)
        {
            var label = sender as Label;
            if (label != null)
            {
                // Asks the platform IViewPositionFetcher for the label's coordinates before the
                // menu command runs.
                DependencyService.Get<IViewPositionFetcher>().GetCoordinates(label);

                // The parameter is a value tuple of the label's binding context (the tapped event
                // item) and the label as a VisualElement. EventMenuCommand must be bound, because
                // it is invoked without a null check.
                var parameter = (label.BindingContext, (VisualElement)label);
                EventMenuCommand.Execute(parameter);
            }
        }


        #endregion Methods
    }
}

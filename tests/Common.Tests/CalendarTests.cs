/*
 * Exercises the calendar control without a device. The tests check the shown month grid, event
 * dots, day borders, disabled dates, tap and long-tap commands, header and event templates,
 * selected-period outlines, swiping and EventCollection merging. CreateCalendar builds the same
 * March 2031 calendar for each test. DayViews and DayViewOf reach into the control's content
 * layout to find the view and DayModel of a date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.SoldeDex.Controls.Calendar.Controls;
using Common.SoldeDex.Controls.Calendar.Enums;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Common.SoldeDex.Controls.Calendar.Models;
using Framework.Tests;
using Xamarin.Forms;
using Xunit;
using CalendarControl = Common.SoldeDex.Controls.Calendar.Controls.Calendar;

namespace Common.Tests
{
    public class CalendarTests
    {
        /// <summary>
        /// A minimal event item; the tests only need it to carry an indicator color.
        /// </summary>
        private class Dot : IColoredIndicator
        {
            public Color IndicatorColor { get; set; }
        }

        /// <summary>
        /// A date setting passed through DatesSettings; only Date and BorderColors are set here.
        /// </summary>
        private class DaySetting : IDayModel
        {
            public DateTime Date { get; set; }
            public string DayPart { get; set; }
            public List<Color> BorderColors { get; set; } = new List<Color>();
            public Color TextColor { get; set; }
            public bool IsEventsAvailable { get; set; } = true;
            public bool IsInsideSelection { get; set; }
        }

        /// <summary>
        /// 10 March 2031 is a Monday; March 1 of that year falls on a Saturday.
        /// </summary>
        private static readonly DateTime March10 = new DateTime(2031, 3, 10);

        private static CalendarControl CreateCalendar()
        {
            // Must run before any Forms element is created.
            HeadlessForms.Init();
            var events = new EventCollection();
            events.Add(March10, new List<Dot> { new Dot { IndicatorColor = Color.Red } });
            // The fixed setup: a red event dot and a green border on March 10, March 11 disabled,
            // and weeks laid out in the nl-NL culture.
            return new CalendarControl
            {
                Culture = new CultureInfo("nl-NL"),
                ShownDate = new DateTime(2031, 3, 1),
                Events = events,
                DatesSettings = new List<IDayModel> { new DaySetting { Date = March10, BorderColors = { Color.Green } } },
                DisabledDates = new List<DateTime> { new DateTime(2031, 3, 11) }
            };
        }

        /// <summary>
        /// The control's content is a StackLayout whose child 1 is the day grid. The grid also
        /// holds day views for dates outside the shown month, which callers filter on IsVisible.
        /// </summary>
        private static List<DayView> DayViews(CalendarControl calendar) =>
            ((Grid)((StackLayout)calendar.Content).Children[1]).Children.OfType<DayView>().ToList();

        /// <summary>
        /// Throws if the date has no cell in the grid.
        /// </summary>
        private static DayView DayViewOf(CalendarControl calendar, DateTime date) =>
            DayViews(calendar).First(v => ((DayModel)v.BindingContext).Date == date);

        [Fact]
        public void BuildsTheShownMonthWithEventsAndBorders()
        {
            var calendar = CreateCalendar();

            var shown = DayViews(calendar).Select(v => (DayModel)v.BindingContext).Where(d => d.IsVisible).ToList();
            Assert.Equal(Enumerable.Range(1, 31), shown.Select(d => d.Date.Day));
            // March 2031 starts on a Saturday, so the grid opens on Monday 24 February, the first
            // weekday in nl-NL.
            Assert.Equal(DayOfWeek.Monday, DayViews(calendar).Select(v => ((DayModel)v.BindingContext).Date).First().DayOfWeek);

            var dayView = DayViewOf(calendar, March10);
            var day = (DayModel)dayView.BindingContext;
            Assert.Equal(Color.Red, Assert.Single(day.Events).IndicatorColor);
            // A border on one day only both starts and finishes there.
            Assert.Equal(DayBorderType.StartedAndFinished, day.BorderTypes[Color.Green].BorderType);
            var borderView = ((Grid)dayView.Content).Children.OfType<DayBorderView>().Single();
            // Each child of the border view is bound to a color and border pair, and its key
            // identifies which border it draws.
            Assert.Equal(Color.Green, ((KeyValuePair<Color, Border>)Assert.Single(((Grid)borderView.Content).Children).BindingContext).Key);
            Assert.True(((DayModel)DayViewOf(calendar, March10.AddDays(1)).BindingContext).IsDisabled);
        }

        [Fact]
        public void TapSelectsTheDayAndLongPressPassesTheDay()
        {
            var calendar = CreateCalendar();
            var tapped = new List<object>();
            var longTapped = new List<object>();
            // Each command records the parameter it receives, so the test can check what the
            // calendar passes to it.
            calendar.DayTappedCommand = new Command(tapped.Add);
            calendar.DayLongTappedCommand = new Command(longTapped.Add);

            var dayView = DayViewOf(calendar, March10);
            // Executed with null; the day view supplies its own day when it calls the calendar's
            // commands.
            dayView.OnTappedCommand.Execute(null);
            dayView.OnLongTappedCommand.Execute(null);

            Assert.Equal(March10, calendar.SelectedDate);
            Assert.True(((DayModel)dayView.BindingContext).IsSelected);
            Assert.Equal(new object[] { March10 }, tapped);
            // A tap passes the bare date, while a long press passes the whole day model.
            Assert.Equal(March10, Assert.IsAssignableFrom<IDayModel>(Assert.Single(longTapped)).Date);
        }

        [Fact]
        public void TemplatesShowTheMonthAndTheSelectedDaysEvents()
        {
            var calendar = CreateCalendar();
            // The header binds to the calendar's MonthName, so the assert below reads the name
            // that the nl-NL culture produces.
            calendar.HeaderSectionTemplate = new DataTemplate(() =>
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding(nameof(CalendarControl.MonthName), source: calendar));
                return label;
            });
            calendar.EventTemplate = new DataTemplate(() => new BoxView());

            // Selecting March 10 fills the events section through EventTemplate, one BoxView for
            // its single dot.
            calendar.SelectedDate = March10;

            var sections = ((StackLayout)calendar.Content).Children;
            // Section 0 is the header and section 3 the selected day's events; "Maart" is the
            // capitalized Dutch name of March.
            Assert.Equal("Maart", ((Label)((ContentView)sections[0]).Content).Text);
            Assert.IsType<BoxView>(Assert.Single(((StackLayout)sections[3]).Children));
        }

        [Fact]
        public void DisabledDayIgnoresTaps()
        {
            var calendar = CreateCalendar();
            var tapped = new List<object>();
            calendar.DayTappedCommand = new Command(tapped.Add);

            // March 11 is in DisabledDates, so the tap must neither select it nor reach the
            // command.
            DayViewOf(calendar, March10.AddDays(1)).OnTappedCommand.Execute(null);

            Assert.Null(calendar.SelectedDate);
            Assert.Empty(tapped);
        }

        [Fact]
        public void SelectedPeriodIsOutlinedFromStartToEnd()
        {
            var calendar = CreateCalendar();
            calendar.SelectedPeriodOutlineColor = Color.Blue;
            // FirstDate lies after LastDate on purpose, and the outline is still expected to run
            // from March 3 to March 5.
            calendar.SelectedPeriod = new Period { FirstDate = new DateTime(2031, 3, 5), LastDate = new DateTime(2031, 3, 3) };

            // Returns null for a day without a blue outline entry.
            DayBorderType? BorderOn(int day) =>
                ((DayModel)DayViewOf(calendar, new DateTime(2031, 3, day)).BindingContext).BorderTypes.TryGetValue(Color.Blue, out var border)
                    ? border.BorderType
                    : (DayBorderType?)null;

            // Days 2 through 6: day 3 starts the outline, 4 continues it, 5 finishes it, and days
            // 2 and 6 stay outside it.
            Assert.Equal(new DayBorderType?[] { null, DayBorderType.Started, DayBorderType.Continued, DayBorderType.Finished, null },
                Enumerable.Range(2, 5).Select(BorderOn));
        }

        [Fact]
        public void SwipeLeftShowsTheNextMonthAndRunsTheCommand()
        {
            var calendar = CreateCalendar();
            var swiped = 0;
            calendar.SwipeLeftCommand = new Command(() => swiped++);
            var grid = (Grid)((StackLayout)calendar.Content).Children[1];

            // Raises the grid's left-swipe recognizer directly, as a finger swipe would.
            grid.GestureRecognizers.OfType<SwipeGestureRecognizer>().First(g => g.Direction == SwipeDirection.Left).SendSwiped(grid, SwipeDirection.Left);

            Assert.Equal(1, swiped);
            Assert.Equal(4, calendar.ShownDate.Month);
            // April has 30 days, so 30 cells are visible after moving on from March.
            Assert.Equal(30, DayViews(calendar).Count(v => ((DayModel)v.BindingContext).IsVisible));
        }

        [Fact]
        public void EventsAddedToTheSameDayAreKeptTogether()
        {
            var events = new EventCollection();
            events.Add(March10, new List<Dot> { new Dot() });
            events.Add(March10, new List<Dot> { new Dot() });

            // A second Add for the same date adds to that date's list instead of replacing it, so
            // one key holds two items.
            Assert.Equal(2, events[March10].Count);
        }
    }
}

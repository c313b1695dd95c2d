/*
 * A month calendar that builds its cells once and then only rewrites them. The constructor creates
 * a fixed grid of 42 DayModel/DayView cells and reuses them for every month, so later changes only
 * rewrite the models. Every bindable property except Events goes through the Create helper to
 * OnCalendarPropertyChanged, which either swaps a template or a visibility, or calls Refresh.
 * Events has its own handler, which also follows the collection's changes. Refresh finds the first
 * shown date from ShownDate and the culture's first week day, then fills the titles, the week
 * numbers and each day through UpdateDay. UpdateDay merges DatesSettings, selection, today and
 * SelectedPeriod into colours and outlines. Day taps come back through an internal command to
 * OnDayTapped, which sets SelectedDate before the page's DayTappedCommand runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Common.SoldeDex.Controls.Calendar.Enums;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Common.SoldeDex.Controls.Calendar.Models;
using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Controls
{
    /// <summary>
    /// A month calendar: the header template, a row of week day titles (with the description
    /// template over the week numbers), six weeks of DayViews for the shown month, the footer
    /// template and, under them, the events of the selected day drawn with EventTemplate.
    /// Swiping left or right shows the next or previous month; CalendarSectionShown shows or
    /// hides the weeks.
    /// </summary>
    public class Calendar : ContentView
    {
        /// <summary>
        /// Six weeks give 42 cells, enough for any month. A 31-day month starting six cells into
        /// its first week ends at cell 37.
        /// </summary>
        private const int WeeksShown = 6;
        private static readonly Color DayTextColor = Color.Black;
        private static readonly Color DisabledDayTextColor = Color.FromRgb(190, 190, 190);
        /// <summary>
        /// Dash pattern for outlines of days inside a selection: 4 units drawn, then 4 left blank.
        /// </summary>
        private static readonly float[] InsideSelectionDash = { 4, 4 };
        private static readonly Style DaysLabelStyle = new Style(typeof(Label))
        {
            Setters = { new Setter { Property = Label.FontSizeProperty, Value = 14d } }
        };

        #region Bindable properties

        public static readonly BindableProperty ShownDateProperty = Create(nameof(ShownDate), typeof(DateTime), DateTime.Today, BindingMode.TwoWay);
        public static readonly BindableProperty CalendarSectionShownProperty = Create(nameof(CalendarSectionShown), typeof(bool), true);
        public static readonly BindableProperty AnimateCalendarProperty = Create(nameof(AnimateCalendar), typeof(bool), false);
        public static readonly BindableProperty CultureProperty = Create(nameof(Culture), typeof(CultureInfo), CultureInfo.CurrentCulture);
        public static readonly BindableProperty PrimaryColorProperty = Create(nameof(PrimaryColor), typeof(Color), Color.FromRgb(90, 50, 121));
        public static readonly BindableProperty OnPrimaryColorProperty = Create(nameof(OnPrimaryColor), typeof(Color), Color.White);
        public static readonly BindableProperty TodayTextColorProperty = Create(nameof(TodayTextColor), typeof(Color), Color.White);
        public static readonly BindableProperty TodayFillColorProperty = Create(nameof(TodayFillColor), typeof(Color), Color.FromRgb(90, 50, 121));
        public static readonly BindableProperty SelectedTodayTextColorProperty = Create(nameof(SelectedTodayTextColor), typeof(Color), Color.White);
        public static readonly BindableProperty TodayOutlineColorProperty = Create(nameof(TodayOutlineColor), typeof(Color), Color.Transparent);
        public static readonly BindableProperty DaysTitleMaximumLengthProperty = Create(nameof(DaysTitleMaximumLength), typeof(DaysTitleMaxLength), DaysTitleMaxLength.Three);
        public static readonly BindableProperty SelectedDateProperty = Create(nameof(SelectedDate), typeof(DateTime?), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedDatesProperty = Create(nameof(SelectedDates), typeof(List<DateTime>), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedDayTextColorProperty = Create(nameof(SelectedDayTextColor), typeof(Color), Color.White);
        public static readonly BindableProperty SelectedDayBackgroundColorProperty = Create(nameof(SelectedDayBackgroundColor), typeof(Color), Color.FromRgb(90, 50, 121));
        public static readonly BindableProperty SelectedDayOutlineColorProperty = Create(nameof(SelectedDayOutlineColor), typeof(Color), Color.Transparent);
        public static readonly BindableProperty EventsProperty = Create(nameof(Events), typeof(EventCollection), null, propertyChanged: OnEventsChanged);
        public static readonly BindableProperty DisabledDatesProperty = Create(nameof(DisabledDates), typeof(List<DateTime>), null);
        public static readonly BindableProperty DatesSettingsProperty = Create(nameof(DatesSettings), typeof(List<IDayModel>), null);
        public static readonly BindableProperty SelectedPeriodProperty = Create(nameof(SelectedPeriod), typeof(Period), default(Period));
        public static readonly BindableProperty SelectedPeriodOutlineColorProperty = Create(nameof(SelectedPeriodOutlineColor), typeof(Color), Color.FromRgb(90, 50, 121));
        public static readonly BindableProperty WeekNumberColorProperty = Create(nameof(WeekNumberColor), typeof(Color), Color.Gray);
        public static readonly BindableProperty DayTappedCommandProperty = Create(nameof(DayTappedCommand), typeof(ICommand), null);
        public static readonly BindableProperty DayLongTappedCommandProperty = Create(nameof(DayLongTappedCommand), typeof(ICommand), null);
        public static readonly BindableProperty SwipeUpCommandProperty = Create(nameof(SwipeUpCommand), typeof(ICommand), null);
        public static readonly BindableProperty SwipeDownCommandProperty = Create(nameof(SwipeDownCommand), typeof(ICommand), null);
        public static readonly BindableProperty SwipeLeftCommandProperty = Create(nameof(SwipeLeftCommand), typeof(ICommand), null);
        public static readonly BindableProperty SwipeRightCommandProperty = Create(nameof(SwipeRightCommand), typeof(ICommand), null);
        public static readonly BindableProperty HeaderSectionTemplateProperty = Create(nameof(HeaderSectionTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty FooterSectionTemplateProperty = Create(nameof(FooterSectionTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty DescriptionSectionTemplateProperty = Create(nameof(DescriptionSectionTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty EventTemplateProperty = Create(nameof(EventTemplate), typeof(DataTemplate), null);

        private static BindableProperty Create(string name, Type type, object defaultValue, BindingMode mode = BindingMode.OneWay,
            BindableProperty.BindingPropertyChangedDelegate propertyChanged = null)
        {
            // With no handler given, the change is routed by property name to
            // OnCalendarPropertyChanged together with the old value, which the month fade needs.
            return BindableProperty.Create(name, type, typeof(Calendar), defaultValue, mode,
                propertyChanged: propertyChanged ?? ((bindable, oldValue, newValue) => ((Calendar)bindable).OnCalendarPropertyChanged(name, oldValue)));
        }

        public DateTime ShownDate { get => (DateTime)GetValue(ShownDateProperty); set => SetValue(ShownDateProperty, value); }
        public bool CalendarSectionShown { get => (bool)GetValue(CalendarSectionShownProperty); set => SetValue(CalendarSectionShownProperty, value); }
        public bool AnimateCalendar { get => (bool)GetValue(AnimateCalendarProperty); set => SetValue(AnimateCalendarProperty, value); }
        public CultureInfo Culture { get => (CultureInfo)GetValue(CultureProperty); set => SetValue(CultureProperty, value); }
        public Color PrimaryColor { get => (Color)GetValue(PrimaryColorProperty); set => SetValue(PrimaryColorProperty, value); }
        public Color OnPrimaryColor { get => (Color)GetValue(OnPrimaryColorProperty); set => SetValue(OnPrimaryColorProperty, value); }
        public Color TodayTextColor { get => (Color)GetValue(TodayTextColorProperty); set => SetValue(TodayTextColorProperty, value); }
        public Color TodayFillColor { get => (Color)GetValue(TodayFillColorProperty); set => SetValue(TodayFillColorProperty, value); }
        public Color SelectedTodayTextColor { get => (Color)GetValue(SelectedTodayTextColorProperty); set => SetValue(SelectedTodayTextColorProperty, value); }
        public Color TodayOutlineColor { get => (Color)GetValue(TodayOutlineColorProperty); set => SetValue(TodayOutlineColorProperty, value); }
        public DaysTitleMaxLength DaysTitleMaximumLength { get => (DaysTitleMaxLength)GetValue(DaysTitleMaximumLengthProperty); set => SetValue(DaysTitleMaximumLengthProperty, value); }
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public List<DateTime> SelectedDates { get => (List<DateTime>)GetValue(SelectedDatesProperty); set => SetValue(SelectedDatesProperty, value); }
        public Color SelectedDayTextColor { get => (Color)GetValue(SelectedDayTextColorProperty); set => SetValue(SelectedDayTextColorProperty, value); }
        public Color SelectedDayBackgroundColor { get => (Color)GetValue(SelectedDayBackgroundColorProperty); set => SetValue(SelectedDayBackgroundColorProperty, value); }
        public Color SelectedDayOutlineColor { get => (Color)GetValue(SelectedDayOutlineColorProperty); set => SetValue(SelectedDayOutlineColorProperty, value); }
        public EventCollection Events { get => (EventCollection)GetValue(EventsProperty); set => SetValue(EventsProperty, value); }
        public List<DateTime> DisabledDates { get => (List<DateTime>)GetValue(DisabledDatesProperty); set => SetValue(DisabledDatesProperty, value); }
        public List<IDayModel> DatesSettings { get => (List<IDayModel>)GetValue(DatesSettingsProperty); set => SetValue(DatesSettingsProperty, value); }
        public Period SelectedPeriod { get => (Period)GetValue(SelectedPeriodProperty); set => SetValue(SelectedPeriodProperty, value); }
        public Color SelectedPeriodOutlineColor { get => (Color)GetValue(SelectedPeriodOutlineColorProperty); set => SetValue(SelectedPeriodOutlineColorProperty, value); }
        public Color WeekNumberColor { get => (Color)GetValue(WeekNumberColorProperty); set => SetValue(WeekNumberColorProperty, value); }
        public ICommand DayTappedCommand { get => (ICommand)GetValue(DayTappedCommandProperty); set => SetValue(DayTappedCommandProperty, value); }
        public ICommand DayLongTappedCommand { get => (ICommand)GetValue(DayLongTappedCommandProperty); set => SetValue(DayLongTappedCommandProperty, value); }
        public ICommand SwipeUpCommand { get => (ICommand)GetValue(SwipeUpCommandProperty); set => SetValue(SwipeUpCommandProperty, value); }
        public ICommand SwipeDownCommand { get => (ICommand)GetValue(SwipeDownCommandProperty); set => SetValue(SwipeDownCommandProperty, value); }
        public ICommand SwipeLeftCommand { get => (ICommand)GetValue(SwipeLeftCommandProperty); set => SetValue(SwipeLeftCommandProperty, value); }
        public ICommand SwipeRightCommand { get => (ICommand)GetValue(SwipeRightCommandProperty); set => SetValue(SwipeRightCommandProperty, value); }
        public DataTemplate HeaderSectionTemplate { get => (DataTemplate)GetValue(HeaderSectionTemplateProperty); set => SetValue(HeaderSectionTemplateProperty, value); }
        public DataTemplate FooterSectionTemplate { get => (DataTemplate)GetValue(FooterSectionTemplateProperty); set => SetValue(FooterSectionTemplateProperty, value); }
        public DataTemplate DescriptionSectionTemplate { get => (DataTemplate)GetValue(DescriptionSectionTemplateProperty); set => SetValue(DescriptionSectionTemplateProperty, value); }
        public DataTemplate EventTemplate { get => (DataTemplate)GetValue(EventTemplateProperty); set => SetValue(EventTemplateProperty, value); }

        /// <summary>
        /// Name of the shown month in Culture, for the header template.
        /// </summary>
        public string MonthName => (Culture ?? CultureInfo.CurrentCulture).TextInfo.ToTitleCase((Culture ?? CultureInfo.CurrentCulture).DateTimeFormat.GetMonthName(ShownDate.Month));

        public int Year => ShownDate.Year;

        #endregion

        private readonly List<DayModel> _days = new List<DayModel>();
        private readonly List<Label> _dayTitles = new List<Label>();
        private readonly List<Label> _weekNumbers = new List<Label>();
        private readonly DataTemplateView _header;
        private readonly DataTemplateView _footer;
        private readonly DataTemplateView _description;
        private readonly Grid _monthGrid;
        private readonly StackLayout _selectedDayEvents;
        private readonly ICommand _dayTappedCommand;

        public Calendar()
        {
            // The parameter is cast to DateTime, so whatever raises this command from a day must
            // pass that day's date.
            _dayTappedCommand = new Command(parameter => OnDayTapped((DateTime)parameter));
            // The header is bound to the calendar itself, so its template's bindings resolve
            // against properties such as MonthName and Year.
            _header = new DataTemplateView { BindingContext = this };
            // The footer inherits the calendar's binding context, so its template reaches the page's commands.
            _footer = new DataTemplateView();
            _description = new DataTemplateView { BindingContext = this, VerticalOptions = LayoutOptions.End };
            _selectedDayEvents = new StackLayout { Spacing = 5, Padding = new Thickness(15, 0) };

            _monthGrid = new Grid { ColumnSpacing = 0, RowSpacing = 2 };
            // Column 0 holds the week numbers and the description; the seven star columns share
            // the remaining width equally.
            _monthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (var column = 0; column < 7; column++)
                _monthGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The loop uses <= to make seven rows: row 0 for the day titles, rows 1 to 6 for the
            // weeks.
            for (var row = 0; row <= WeeksShown; row++)
                _monthGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            _monthGrid.Children.Add(_description, 0, 0);
            for (var column = 0; column < 7; column++)
            {
                var title = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.End };
                _dayTitles.Add(title);
                _monthGrid.Children.Add(title, column + 1, 0);
            }

            for (var week = 0; week < WeeksShown; week++)
            {
                var weekNumber = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10, 0) };
                weekNumber.SetBinding(Label.TextColorProperty, new Binding(nameof(WeekNumberColor), source: this));
                _weekNumbers.Add(weekNumber);
                _monthGrid.Children.Add(weekNumber, 0, week + 1);

                for (var column = 0; column < 7; column++)
                {
                    // Every model shares the static label style and the calendar's internal tap
                    // command.
                    var day = new DayModel { DaysLabelStyle = DaysLabelStyle, DayTappedCommand = _dayTappedCommand };
                    var dayView = new DayView { BindingContext = day };
                    // Days outside the shown month are hidden through this binding, not removed.
                    dayView.SetBinding(IsVisibleProperty, nameof(DayModel.IsVisible));
                    _days.Add(day);
                    // Models are added in row order, so _days[week * 7 + column] is the cell that
                    // Refresh gives the date start + (week * 7 + column) days.
                    _monthGrid.Children.Add(dayView, column + 1, week + 1);
                }
            }

            // The page's command runs before ShownDate moves, so it still sees the month being
            // left.
            AddSwipe(SwipeDirection.Left, () => { SwipeLeftCommand?.Execute(null); ShownDate = ShownDate.AddMonths(1); });
            AddSwipe(SwipeDirection.Right, () => { SwipeRightCommand?.Execute(null); ShownDate = ShownDate.AddMonths(-1); });
            AddSwipe(SwipeDirection.Up, () => SwipeUpCommand?.Execute(null));
            AddSwipe(SwipeDirection.Down, () => SwipeDownCommand?.Execute(null));

            Content = new StackLayout { Spacing = 0, Children = { _header, _monthGrid, _footer, _selectedDayEvents } };
            // Bindable defaults raise no change callback, so this first Refresh is what fills the
            // titles and days for today's month.
            Refresh();
        }

        private void AddSwipe(SwipeDirection direction, Action action)
        {
            _monthGrid.GestureRecognizers.Add(new SwipeGestureRecognizer { Direction = direction, Command = new Command(action) });
        }

        private static void OnEventsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (Calendar)bindable;
            // Unhooks the old collection so its later changes no longer refresh this calendar.
            if (oldValue is EventCollection oldEvents)
                oldEvents.CollectionChanged -= calendar.OnEventCollectionChanged;
            if (newValue is EventCollection newEvents)
                newEvents.CollectionChanged += calendar.OnEventCollectionChanged;
            calendar.Refresh();
        }

        private void OnEventCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Receives the property name with the old value.
        /// </summary>
        private void OnCalendarPropertyChanged(string propertyName, object oldValue)
        {
            switch (propertyName)
            {
                // Template and visibility changes return early because they do not affect the
                // days, so they skip Refresh.
                case nameof(HeaderSectionTemplate):
                    _header.ItemTemplate = HeaderSectionTemplate;
                    return;
                case nameof(FooterSectionTemplate):
                    _footer.ItemTemplate = FooterSectionTemplate;
                    return;
                case nameof(DescriptionSectionTemplate):
                    _description.ItemTemplate = DescriptionSectionTemplate;
                    return;
                case nameof(CalendarSectionShown):
                    _monthGrid.IsVisible = CalendarSectionShown;
                    return;
                case nameof(EventTemplate):
                    BindableLayout.SetItemTemplate(_selectedDayEvents, EventTemplate);
                    return;
                // A new month or culture changes the header text, so MonthName and Year are raised
                // before the redraw.
                case nameof(ShownDate):
                case nameof(Culture):
                    OnPropertyChanged(nameof(MonthName));
                    OnPropertyChanged(nameof(Year));
                    break;
            }

            // Reached by every other property, so any colour, date list, period or command change
            // redraws all 42 days.
            Refresh();

            // A new month fades in.
            if (propertyName == nameof(ShownDate) && AnimateCalendar && oldValue is DateTime oldDate
                && (oldDate.Year != ShownDate.Year || oldDate.Month != ShownDate.Month))
            {
                _monthGrid.Opacity = 0.3;
                _monthGrid.FadeTo(1, 250);
            }
        }

        /// <summary>
        /// A tap has already flipped the day's IsSelected: a selected day becomes SelectedDate, and
        /// tapping SelectedDate again clears it. DayTappedCommand then gets the date.
        /// </summary>
        private void OnDayTapped(DateTime date)
        {
            var day = _days.First(d => d.Date == date);
            // Example: SelectedDate is the 5th and the 5th is tapped. The tap has made IsSelected
            // false and the dates match, so the selection clears. Tapping the 6th instead sets it
            // to the 6th.
            SelectedDate = !day.IsSelected && SelectedDate?.Date == date ? (DateTime?)null : date;
            // Redraws before the page's command runs, so the command sees the updated day states.
            Refresh();
            DayTappedCommand?.Execute(date);
        }

        private void Refresh()
        {
            // _days is empty only before the constructor has filled the grid, and there is nothing
            // to update then.
            if (_days.Count == 0)
                return;

            var culture = Culture ?? CultureInfo.CurrentCulture;
            var firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
            var firstOfMonth = new DateTime(ShownDate.Year, ShownDate.Month, 1);
            // Steps back to the culture's first week day. Example: Monday first (1) and the 1st on
            // a Wednesday (3) gives (3 - 1 + 7) % 7 = 2 days back. With the 1st on a Sunday (0) it
            // gives 6.
            var start = firstOfMonth.AddDays(-(((int)firstOfMonth.DayOfWeek - (int)firstDayOfWeek + 7) % 7));

            for (var column = 0; column < 7; column++)
            {
                // AbbreviatedDayNames starts at Sunday, so the index is rotated by the first week
                // day and wrapped with % 7.
                var name = culture.DateTimeFormat.AbbreviatedDayNames[((int)firstDayOfWeek + column) % 7];
                // The enum value is the letter count, capped by the name's length. Example: "Wed"
                // with One gives "W".
                _dayTitles[column].Text = name.Substring(0, Math.Min(name.Length, (int)DaysTitleMaximumLength));
            }

            for (var week = 0; week < WeeksShown; week++)
            {
                var weekStart = start.AddDays(7 * week);
                // The number follows the culture's own week rule, so the same week can be numbered
                // differently in different cultures.
                _weekNumbers[week].Text = culture.Calendar.GetWeekOfYear(weekStart, culture.DateTimeFormat.CalendarWeekRule, firstDayOfWeek).ToString(culture);
                // A week shows its number if it starts or ends in the shown month. A sixth row
                // made only of next-month days is hidden, just as its days are.
                _weekNumbers[week].IsVisible = weekStart.Month == firstOfMonth.Month || weekStart.AddDays(6).Month == firstOfMonth.Month;
            }

            for (var i = 0; i < _days.Count; i++)
                UpdateDay(_days[i], start.AddDays(i), start.AddDays(i).Month == firstOfMonth.Month);

            ICollection selectedDayEvents = null;
            if (SelectedDate.HasValue)
                Events?.TryGetValue(SelectedDate.Value.Date, out selectedDayEvents);
            BindableLayout.SetItemsSource(_selectedDayEvents, selectedDayEvents?.Cast<object>().ToList());
        }

        private void UpdateDay(DayModel day, DateTime date, bool isInShownMonth)
        {
            // Several settings can target one date; they are combined below, not chosen between.
            var settings = DatesSettings?.Where(s => s != null && s.Date.Date == date).ToList() ?? new List<IDayModel>();
            var isToday = date == DateTime.Today;
            // A selected date falling in a hidden neighbouring-month cell is not marked selected
            // there.
            var isSelected = isInShownMonth && (SelectedDate?.Date == date || SelectedDates?.Contains(date) == true);
            // Takes the first non-default text colour among the day's settings; with none, the
            // result stays default.
            var settingsTextColor = settings.Select(s => s.TextColor).FirstOrDefault(c => !c.IsDefault);

            day.Date = date;
            day.IsVisible = isInShownMonth;
            day.IsDisabled = DisabledDates?.Contains(date) == true;
            day.IsSelected = isSelected;
            // All on an empty list is true, so a day with no settings is treated as having events,
            // and its events are looked up.
            day.IsEventsAvailable = settings.All(s => s.IsEventsAvailable);
            day.IsInsideSelection = settings.Any(s => s.IsInsideSelection);
            day.BackgroundColor = isSelected ? SelectedDayBackgroundColor : isToday ? TodayFillColor : Color.Transparent;
            // Text colour priority: selected (with a separate colour for today), then today, then
            // disabled, then a colour from the settings, then black.
            day.TextColor = isSelected ? (isToday ? SelectedTodayTextColor : SelectedDayTextColor)
                : isToday ? TodayTextColor
                : day.IsDisabled ? DisabledDayTextColor
                : !settingsTextColor.IsDefault ? settingsTextColor
                : DayTextColor;
            day.DayLongTappedCommand = DayLongTappedCommand;

            ICollection events = null;
            if (day.IsEventsAvailable)
                Events?.TryGetValue(date, out events);
            // Only entries that implement IColoredIndicator become day indicators; others are
            // dropped.
            day.Events = events?.OfType<IColoredIndicator>().ToList() ?? new List<IColoredIndicator>();

            day.BorderColors = settings.Where(s => s.BorderColors != null).SelectMany(s => s.BorderColors).Distinct().ToList();
            // Outlines are keyed by colour, so a later entry with the same colour replaces an
            // earlier one.
            var borders = day.BorderColors.ToDictionary(c => c, c => new Border { BorderType = DayBorderType.StartedAndFinished });
            // The default Transparent outline colours have alpha 0 and add no ring.
            if (isToday && TodayOutlineColor.A > 0)
                borders[TodayOutlineColor] = new Border { BorderType = DayBorderType.StartedAndFinished };
            if (isSelected && SelectedDayOutlineColor.A > 0)
                borders[SelectedDayOutlineColor] = new Border { BorderType = DayBorderType.StartedAndFinished };
            // An inside-selection ring and the period outline share SelectedPeriodOutlineColor, so
            // a period piece set next replaces the dashed ring on that day.
            if (day.IsInsideSelection)
                borders[SelectedPeriodOutlineColor] = new Border { BorderType = DayBorderType.StartedAndFinished, Dash = InsideSelectionDash };
            var periodBorder = GetPeriodBorderType(date);
            if (periodBorder.HasValue)
                borders[SelectedPeriodOutlineColor] = new Border { BorderType = periodBorder.Value };

            // A new dictionary makes DayBorderView rebuild its canvases, so it is only handed over
            // when the outlines differ.
            if (borders.Count != day.BorderTypes.Count || borders.Any(b => !day.BorderTypes.TryGetValue(b.Key, out var border) || !border.Equals(b.Value)))
                day.BorderTypes = borders;
        }

        /// <summary>
        /// The outline piece of the selected period on a day: a ring for a one-day period (or one
        /// with only its first date), otherwise its start, middle or end.
        /// </summary>
        private DayBorderType? GetPeriodBorderType(DateTime date)
        {
            var period = SelectedPeriod;
            // A default FirstDate means no period is selected.
            if (period.FirstDate == default)
                return null;
            // A missing LastDate, or one on the same day as FirstDate, gives a single ring on
            // FirstDate only.
            if (period.LastDate == default || period.LastDate.Date == period.FirstDate.Date)
                return date == period.FirstDate.Date ? DayBorderType.StartedAndFinished : (DayBorderType?)null;

            // Accepts a period given in either order. Example: First the 12th and Last the 10th
            // give Started on the 10th, Continued on the 11th and Finished on the 12th.
            var first = period.FirstDate < period.LastDate ? period.FirstDate.Date : period.LastDate.Date;
            var last = period.FirstDate < period.LastDate ? period.LastDate.Date : period.FirstDate.Date;
            if (date == first)
                return DayBorderType.Started;
            if (date == last)
                return DayBorderType.Finished;
            // Cell dates are at midnight and first and last are reduced to their dates, so times
            // of day in the period do not shift these comparisons.
            return date > first && date < last ? DayBorderType.Continued : (DayBorderType?)null;
        }
    }
}

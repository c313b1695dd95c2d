/*
 * Runs the app's schedule screens against a fixed server data set (ScheduleData.Json) and checks
 * the results both on the rendered screen and in the server's store (app.Store). The helpers reach
 * a tap target by reading the rendered text for "[n] Kind" entries and tapping the number n. Some
 * gestures have no screen equivalent: the long press, the swipe that opens an event's menu, and
 * the date and time pickers. For these, the tests set the view or view-model state on the main
 * thread. Server answers arrive asynchronously, so each change is followed by RunningApp.WaitWhile
 * on the view model or the store before the assertions run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regex = System.Text.RegularExpressions.Regex;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The child's schedule, reached from the child's profile: the month calendar, the day
    /// schedule and requests.
    /// </summary>
    public class ScheduleTests
    {
        /// <summary>
        /// Reads the top page's binding context on every call, so it is only valid while the
        /// child's profile is the current page; on any other page the cast throws
        /// InvalidCastException.
        /// </summary>
        private static ChildProfileViewModel Schedule => (ChildProfileViewModel)Shell.Current.CurrentPage.BindingContext;

        private static RunningApp OpenSchedule()
        {
            // Every test except the last starts here: it logs in, taps the child on the home
            // screen and waits for the profile's calendar.
            var app = new RunningApp(ScheduleData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Lotte");
            // The calendar title is the current month in the current culture's "MMMM yyyy" form;
            // it appears before the month's events have loaded.
            app.WaitFor(DateTime.Today.ToString("MMMM yyyy"));
            // The profile fills itself after it shows; the month's events come last, and more
            // than once.
            RunningApp.WaitWhile(() => Schedule.Events.Count == 0);
            // Waiting until the server is idle keeps a late repeat of the month's answer from
            // rebuilding the lists in the middle of a test.
            RunningApp.WaitWhileTheServerIsBusy();
            return app;
        }

        /// <summary>
        /// Taps the card of the selected day's event that shows the text.
        /// </summary>
        private static void TapEvent(RunningApp app, string text)
        {
            // WaitFor returns the rendered screen once the text shows. The card is the first "[n]
            // BoxView" after the text's first occurrence. For example, "13:00-18:00 ... [7]
            // BoxView" taps 7. If no BoxView follows, the group is empty and int.Parse throws
            // FormatException.
            var screen = app.WaitFor(text);
            var card = Regex.Match(screen.Substring(screen.IndexOf(text, StringComparison.Ordinal)), @"\[(\d+)\] BoxView");
            RunningApp.Screen.Tap(int.Parse(card.Groups[1].Value));
        }

        /// <summary>
        /// Holds a finger on the calendar's day (the screen has no long press; the device's touch does this).
        /// </summary>
        private static void LongPress(DateTime day)
        {
            // Flattens the logical tree depth-first, each element before its children, so every
            // nested view on the page is searched.
            IEnumerable<Element> All(Element element) => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));
            // Matches on the day's DayModel and on having a long-press command. DateTime equality
            // compares ticks, so the model's Date must be midnight like DateTime.Today. First
            // throws if that day is not shown.
            var dayView = All(Shell.Current.CurrentPage).OfType<View>()
                .First(v => v.BindingContext is Common.SoldeDex.Controls.Calendar.Models.DayModel d && d.Date == day && Xamarin.CommunityToolkit.Effects.TouchEffect.GetLongPressCommand(v) != null);
            // The command runs with the same parameter the touch effect would pass.
            // BeginInvokeOnMainThread returns before it runs, which is why the wait below is
            // needed.
            Device.BeginInvokeOnMainThread(() => Xamarin.CommunityToolkit.Effects.TouchEffect.GetLongPressCommand(dayView)
                .Execute(Xamarin.CommunityToolkit.Effects.TouchEffect.GetLongPressCommandParameter(dayView)));
            // A person's next press comes after the answers to this one.
            RunningApp.WaitWhileTheServerIsBusy();
        }

        /// <summary>
        /// Selects the events of the next two days and opens Manage events.
        /// </summary>
        private static void OpenManageEvents(RunningApp app)
        {
            // The two long presses mark a period's first and last day, as
            // Period_ByLongPress_SelectsItsEventsWhichCanBeCleared asserts through SelectedDates;
            // the Manage events button only appears once something is selected.
            LongPress(DateTime.Today.AddDays(1));
            LongPress(DateTime.Today.AddDays(2));
            app.WaitFor("Button: Manage events");
            app.Tap("Button: Manage events");
        }

        /// <summary>
        /// Opens EditPlacementView for the selected event from Manage events.
        /// </summary>
        private static void EditEvent(RunningApp app, int id)
        {
            OpenManageEvents(app);
            app.WaitFor("Button: Next step");
            // The current page is now Manage events. Single below throws unless exactly one
            // selected event has the id.
            var manage = (ManageEventsViewModel)Shell.Current.CurrentPage.BindingContext;
            // The swipe that shows the event's menu.
            Device.BeginInvokeOnMainThread(() => manage.SelectedEvents.Single(e => e.Id == id).SideMenuState = Xamarin.CommunityToolkit.UI.Views.SideMenuState.LeftMenuShown);
            // The edit button only exists once the side menu is shown.
            app.WaitFor("Button: \uf044");
            app.Tap("Button: \uf044");
        }

        /// <summary>
        /// Taps Next step of the Manage events group of the type.
        /// </summary>
        private static void TapNextStep(string screen, EventType type)
        {
            var manage = (ManageEventsViewModel)Shell.Current.CurrentPage.BindingContext;
            // Relies on the Next step buttons being rendered in the same order as EventsGroups. If
            // the type's group is the second, the second "[n] Button: Next step" match is tapped.
            var group = manage.EventsGroups.IndexOf(manage.EventsGroups.Single(g => g.Type == type));
            RunningApp.Screen.Tap(int.Parse(Regex.Matches(screen, @"\[(\d+)\] Button: Next step")[group].Groups[1].Value));
        }

        private static int FirstMonday(DateTime month)
        {
            // Returns the day of the month of the first Monday. For a month starting on a
            // Wednesday, the offsets 0..6 give Wednesday 1 through Tuesday 7, so the result is 6.
            // Any seven days contain a Monday, so First never throws.
            var day = new DateTime(month.Year, month.Month, 1);
            return Enumerable.Range(0, 7).Select(i => day.AddDays(i)).First(d => d.DayOfWeek == DayOfWeek.Monday).Day;
        }

        [Fact]
        public void Schedule_ShowsTheMonthsEventsAndDayStatusesFromTheServer()
        {
            using var app = OpenSchedule();

            // "Grid: " plus the day number is the calendar cell of that day of the shown month.
            app.Tap("Grid: " + DateTime.Today.AddDays(1).Day);
            var screen = app.WaitFor("13:00-18:00");
            Assert.Contains("Zonnetjes", screen);
            app.Tap("Grid: " + DateTime.Today.AddDays(7).Day);
            // A week ahead has no event card; instead the day shows the day's status message from
            // the server.
            app.WaitFor("Closed for a training day");

            // The icon moves the calendar a month on, and the title wait confirms it; the later
            // icon returns to the current month.
            app.Tap("\uf105");
            var next = DateTime.Today.AddMonths(1);
            app.WaitFor(next.ToString("MMMM yyyy"));
            app.Tap("Grid: " + FirstMonday(next));
            app.WaitFor("08:00-13:00");
            app.Tap("\uf783");
            app.WaitFor(DateTime.Today.ToString("MMMM yyyy"));

            // The strip under the weeks hides them and shows them again.
            void TapStrip() => RunningApp.Screen.Tap(int.Parse(Regex.Match(RunningApp.Screen.Render(), @"\[(\d+)\] Grid: $", System.Text.RegularExpressions.RegexOptions.Multiline).Groups[1].Value));
            // TapStrip renders the screen afresh and taps the first Grid with an empty label.
            // RegexOptions.Multiline lets $ match at each line's end.
            TapStrip();
            // "Grid: 1" is also a prefix of days 10 to 19, so its absence means all those cells
            // are hidden.
            RunningApp.WaitWhile(() => RunningApp.Screen.Render().Contains("Grid: 1"));
            Assert.DoesNotContain("Grid: 1", RunningApp.Screen.Render());
            TapStrip();
            app.WaitFor("Grid: 1");

            // The icon opens a popup explaining the day outlines. Tapping the AbsoluteLayout
            // behind it closes it and returns to the profile page.
            app.Tap("\uf05a");
            Assert.Contains("A day with this outline", app.WaitFor("== Popup"));
            app.Tap("AbsoluteLayout");
            app.WaitFor("== Lotte Jansen");
        }

        [Fact]
        public void DaySchedule_MarkingTheDaySick_ChangesItOnTheServerAndInTheCalendar()
        {
            using var app = OpenSchedule();
            var tomorrow = DateTime.Today.AddDays(1);

            app.Tap("Grid: " + tomorrow.Day);
            TapEvent(app, "13:00-18:00");
            // Staff and children's names only appear in the event's popup once it has loaded.
            Assert.Contains("Sanne de Boer", app.WaitFor("Daan"));
            RunningApp.Screen.Tap(2); // Sick
            RunningApp.Screen.Tap(4); // Daan, on the same group then
            app.Tap("Button: OK");

            // Waits until both the view model and the store hold Sick for the day's afternoon
            // entries. Any over an empty set is false, so with no afternoon entries the wait ends
            // at once.
            RunningApp.WaitWhile(() => (Schedule.Events[tomorrow].Cast<Group>().Where(e => e.DayPart == "afternoon").Any(e => e.Status != SheduleStatus.Sick)
                    || app.Store.Events.Any(e => e.Day == tomorrow && e.DayPart == "afternoon" && e.Status != SheduleStatus.Sick)));
            // A copy: the day's list is rebuilt when the month's answer comes again.
            Assert.All(Schedule.Events[tomorrow].Cast<Group>().ToArray().Where(e => e.DayPart == "afternoon"), e => Assert.Equal(SheduleStatus.Sick, e.Status));
            Assert.All(app.Store.Events.Where(e => e.Day == tomorrow && e.DayPart == "afternoon"), e => Assert.Equal(SheduleStatus.Sick, e.Status));
            // After the save, the app shows a confirmation alert that must be closed before the
            // day's list is visible again.
            app.WaitFor("The change has been saved.");
            app.Tap("Button: OK");
            // After the alert closes, both the morning and afternoon times show for the day.
            Assert.Contains("08:00-13:00", app.WaitFor("13:00-18:00"));
        }

        [Fact]
        public void Request_InAFullGroup_AsksToAllowAnExtraPlaceAndSendsItAgain()
        {
            using var app = OpenSchedule();
            var day = DateTime.Today.AddDays(2);

            app.Tap("Grid: " + day.Day);
            // An event of another group opens a request popup instead of the day schedule.
            TapEvent(app, "12:30-17:30");
            var popup = app.WaitFor("== Popup: RequestPopup");
            Assert.Contains("Maantjes", popup);
            Assert.Contains("Flex budget 10:00", popup);
            app.Type("Editor", "Grandma & Grandpa bring her");
            app.Tap("Button: OK");

            // The server rejects the request because the group is full. The alert offers to allow
            // an extra place, and OK sends the request again.
            Assert.Contains("Maantjes is full", app.WaitFor("== Alert"));
            app.Tap("Button: OK");

            // Single requires exactly one store record for the child on that day: the resent
            // request with its comment.
            var request = app.Store.Events.Single(e => e.ChildId == 101 && e.Day == day);
            RunningApp.WaitWhile(() => request.Comment != "Grandma & Grandpa bring her");
            Assert.Equal("Grandma & Grandpa bring her", request.Comment);

            app.Tap("\uf142");
            app.WaitFor("== Popup: ThreeDotsEventsMenuPopup");
            app.Tap("Button: Remove");
            app.WaitFor("== Popup: RemoveRequestConfirmationPopup");
            app.Tap("Button: OK");
            // The same record object is looked up, so the wait ends once the removal has taken it
            // out of the store.
            RunningApp.WaitWhile(() => app.Store.Events.Contains(request));
            Assert.DoesNotContain(request, app.Store.Events);
            app.WaitFor("== Lotte Jansen");
        }

        [Fact]
        public void NewPlacement_ForTheChosenDay_SendsTheRequestOfTheChosenGroupAndTime()
        {
            using var app = OpenSchedule();
            var day = DateTime.Today.AddDays(4);

            app.Tap("Grid: " + DateTime.Today.AddDays(3).Day);
            app.Tap("Button: New placement");
            app.WaitFor("== New placement");
            app.Tap("Link: Group");
            app.WaitFor("Maantjes");
            // The old Groups reference is kept so the wait can see when the view model replaces
            // the list after the date change.
            var placement = (NewPlacementViewModel)Shell.Current.CurrentPage.BindingContext;
            var groups = placement.Groups;
            // The date picker's dialog.
            Device.BeginInvokeOnMainThread(() => Shell.Current.CurrentPage.FindByName<DatePicker>("DateSelector").Date = day);
            // Compares references, not contents: a new list for the picked day ends the wait even
            // if its groups are the same.
            RunningApp.WaitWhile(() => placement.Groups == groups);
            app.Tap("Radio: ( ) Zonnetjes");
            app.Tap("Link: Time");
            app.Tap("\uf00d");
            app.WaitFor("== Popup: TimeRangeSelectionPopup");
            app.Tap("Button: OK");
            app.WaitFor("== New placement");
            app.Tap("Button: Save");

            RunningApp.WaitWhile(() => !app.Store.Events.Any(e => e.ChildId == 101 && e.Day == day));
            var request = app.Store.Events.Single(e => e.ChildId == 101 && e.Day == day);
            // One tuple comparison checks group, day part, times and status together; the values
            // follow from the chosen group and the time popup confirmed unchanged.
            Assert.Equal((1, "morning", "08:00", "13:00", SheduleStatus.Request), (request.GroupId, request.DayPart, request.TimeStart, request.TimeEnd, request.Status));
        }

        [Fact]
        public void Gestures_SwipeToTheNextMonthAndHoldTwoDays_SelectsTheEventsBetween()
        {
            using var app = OpenSchedule();

            // Command fills the target into the format, so this swipes the calendar left to the
            // next month.
            app.Command("swipe {0} left", "(swipe)");
            app.WaitFor(DateTime.Today.AddMonths(1).ToString("MMMM yyyy"));
            // The period's events are marked in the loaded months only: the next month's answer comes first.
            RunningApp.WaitWhile(() => !Schedule.Events.Keys.Any(day => day.Month == DateTime.Today.AddMonths(1).Month));
            RunningApp.WaitWhileTheServerIsBusy();
            // Days 1 and 28 exist in every month. Holding both selects the period between them,
            // and the Clear selection button appears.
            app.Command("hold {0}", "Grid: 1 (hold)");
            app.Command("hold {0}", "Grid: 28 (hold)");

            app.WaitFor("Button: Clear selection");
        }

        [Fact]
        public void Period_ByLongPress_SelectsItsEventsWhichCanBeCleared()
        {
            using var app = OpenSchedule();

            LongPress(DateTime.Today.AddDays(1));
            LongPress(DateTime.Today.AddDays(2));
            app.WaitFor("Button: Clear selection");
            // SelectedDates is ordered first because its own order is not relied on; Assert.Equal
            // compares the sequences element by element.
            Assert.Equal(new[] { DateTime.Today.AddDays(1), DateTime.Today.AddDays(2) }, Schedule.SelectedDates.OrderBy(d => d));

            app.Tap("Button: Clear selection");
            app.WaitFor("== Popup: ToolTipClearEventsPopup");
            app.Tap("Button: Clear all");
            app.WaitFor("== Lotte Jansen");
            Assert.Empty(Schedule.SelectedEvents);
        }

        [Fact]
        public void ManageEvents_OpensWithTheEventsOfTheSelectedPeriod()
        {
            using var app = OpenSchedule();

            OpenManageEvents(app);

            // Manage events lists each event as "dd-MM-yyyy | group". Waiting for the later day's
            // item means both items are on the same screen.
            var screen = app.WaitFor("Item: " + DateTime.Today.AddDays(2).ToString("dd-MM-yyyy") + " | Maantjes");
            Assert.Contains("Item: " + DateTime.Today.AddDays(1).ToString("dd-MM-yyyy") + " | Zonnetjes", screen);
        }

        [Fact]
        public void ManageEvents_NextStepOfTheSickDays_SetsTheirUnavailabilityOnTheServer()
        {
            using var app = OpenSchedule();

            OpenManageEvents(app);
            // The Sickness group's Next step opens the popup that sets the events' unavailability;
            // the fixed index picks its Holidays choice.
            TapNextStep(app.WaitFor("Button: Next step"), EventType.Sickness);
            app.WaitFor("== Popup: SetEventsUnavailabilityPopup");
            RunningApp.Screen.Tap(3); // Holidays
            app.Tap("Button: OK");

            // The store record with id 5 is the one expected to change.
            var record = app.Store.Events.Single(e => e.Id == 5);
            RunningApp.WaitWhile(() => record.Status != SheduleStatus.Holidays);
            Assert.Equal(SheduleStatus.Holidays, record.Status);
        }

        [Fact]
        public void EditPlacement_RemovingARequest_RemovesItOnTheServerAtTheGroupsNextStep()
        {
            using var app = OpenSchedule();

            EditEvent(app, 4);
            app.WaitFor("Maantjes");
            app.Tap("Toolbar"); // Remove
            app.WaitFor("== Popup: ActionRequestConfirmationPopup");
            app.Tap("Button: OK");

            // Removal is only sent to the server when the request group's Next step is tapped, so
            // the wait follows that tap.
            TapNextStep(app.WaitFor("== ManageEventsView"), EventType.PlacementRequest);
            RunningApp.WaitWhile(() => app.Store.Events.Any(e => e.Id == 4));
            Assert.DoesNotContain(app.Store.Events, e => e.Id == 4);
        }

        [Fact]
        public void EditPlacement_ChangedTime_IsSetOnTheServerAtTheGroupsNextStep()
        {
            using var app = OpenSchedule();

            EditEvent(app, 1);
            // The edit page shows the hours figure next to the event's time.
            Assert.Contains("40:00 hrs", app.WaitFor("13:00-18:00"));
            app.Tap("Grid: Afternoon");
            app.WaitFor("== Popup: TimeRangeSelectionPopup");
            // The time picker's dialog.
            var picker = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last().FindByName<TimePicker>("StartTimeSelector");
            Device.BeginInvokeOnMainThread(() => picker.Time = new TimeSpan(14, 0, 0));
            app.WaitFor("14:00");
            app.Tap("Button: OK");
            // The edit page has two toolbar entries. The first is Remove, as the request test
            // uses, so index 1 is Save.
            var toolbar = Regex.Matches(app.WaitFor("14:00-18:00"), @"\[(\d+)\] Toolbar");
            RunningApp.Screen.Tap(int.Parse(toolbar[1].Groups[1].Value)); // Save

            TapNextStep(app.WaitFor("== ManageEventsView"), EventType.CareMoments);
            var record = app.Store.Events.Single(e => e.Id == 1);
            RunningApp.WaitWhile(() => record.TimeStart != "14:00");
            Assert.Equal(("14:00", "18:00"), (record.TimeStart, record.TimeEnd));
        }

        [Fact]
        public void ManageChildren_CareRemovedInEditSiblingsPlacement_IsRemovedForEachChosenSibling()
        {
            // Starts at the home screen's Manage children instead of the child's profile.
            using var app = new RunningApp(ScheduleData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Toolbar: Manage children");
            app.WaitFor("== ManageChildrenView");
            var page = (Parents.SoldeDex.Views.ManageChildrenView)Shell.Current.CurrentPage;
            // The date pickers' dialogs.
            Device.BeginInvokeOnMainThread(() => page.FindByName<DatePicker>("LastDateSelector").Date = DateTime.Today.AddDays(2));
            app.WaitFor("Grid: Daan | 13:00-18:00");
            // Picks tomorrow's event from the care moments group so its side menu can be opened.
            var care = ((ManageChildrenViewModel)page.BindingContext).StatusEvents.Single(s => s.Type == EventType.CareMoments).Events.First(e => e.Day == DateTime.Today.AddDays(1));
            // The swipe that shows the event's menu.
            Device.BeginInvokeOnMainThread(() => care.SideMenuState = Xamarin.CommunityToolkit.UI.Views.SideMenuState.LeftMenuShown);
            app.Tap("Button: \uf044");
            app.WaitFor("10:00 hrs"); // the event is loaded
            app.Tap("Toolbar"); // Remove
            app.WaitFor("== Popup: ActionRequestConfirmationPopup");
            app.Tap("Button: OK");
            app.WaitFor("== ManageChildrenView");
            app.Tap("Button: Type of care");
            Assert.Contains("Link: Lotte", app.WaitFor("== Popup: SelectionTypeOfCarePopup"));
            // The checkbox makes the removal apply to both children, as the checked box waited for
            // below confirms.
            app.Tap("CheckBox"); // the type of care: both children
            app.Tap("AbsoluteLayout"); // closes the popup
            app.WaitFor("CheckBox: [x]");
            app.Tap("Button: Next step"); // Care moments

            // Events 1 and 2, one per sibling, must both become Absent in the store.
            RunningApp.WaitWhile(() => app.Store.Events.Where(e => e.Id == 1 || e.Id == 2).Any(e => e.Status != SheduleStatus.Absent));
            Assert.All(app.Store.Events.Where(e => e.Id == 1 || e.Id == 2), e => Assert.Equal(SheduleStatus.Absent, e.Status));
        }
    }
}
